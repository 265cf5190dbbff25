/*
 * Tests for the ULS log viewer form and ULSParser, run against two log files under data/uls. The
 * file names mark one as earlier and one as later. The form test opens the dialog on both files
 * and reads its private grid and text boxes through reflection. It then selects a row and drives
 * the find button. The parser tests call ParseFiles directly and check the returned table, its
 * column schema and the distinct-value lists.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MOSSControls;
using Xunit;

// The ULS log viewer (issue 10) on two small hand-made logs, and the parser's rules.
public class ULSViewerTests
{
    static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "uls");
    static readonly string Early = Path.Combine(Folder, "SPSERVER-20090421-1000.log");
    static readonly string Late = Path.Combine(Folder, "SPSERVER-20090421-1030.log");
    /// <summary>
    /// Shared column positions in the parsed table, used by the form test and the parser tests
    /// alike; index 8 (Correlation) is only read directly in the header test.
    /// </summary>
    const int TimestampColumn = 0, ProcessColumn = 1, MessageColumn = 7;

    /// <summary>
    /// Fetches a private designer field by name; if the field is renamed, GetField returns null and
    /// GetValue throws a NullReferenceException.
    /// </summary>
    static T Control<T>(Form form, string name)
    {
        return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
    }

    [Fact]
    public void ViewerListsEntriesInOrderShowsTheSelectedMessageAndFindsTheNext()
    {
        using (DialogULSViewerForm form = new DialogULSViewerForm { FileNames = new[] { Early, Late } })
        {
            form.Show();
            // Pumps pending window messages so handlers triggered by showing the form run before
            // the grid is read.
            Application.DoEvents();
            DataGridView grid = Control<DataGridView>(form, "dataGridView");
            DateTime[] times = grid.Rows.Cast<DataGridViewRow>().Select(row => (DateTime)row.Cells[TimestampColumn].Value).ToArray();
            // 6 rows means the earlier file's 4 entries plus the later file's 2, as the parser
            // tests below count them.
            Assert.Equal(6, times.Length);
            // Comparing with a sorted copy checks that the timestamps never decrease across both
            // merged files.
            Assert.Equal(times.OrderBy(time => time), times);

            // Selecting row 0 must fill the details box with that row's full message.
            grid.CurrentCell = grid.Rows[0].Cells[0];
            Assert.Equal("Unknown SPRequest error occurred. More information: 0x80070005", Control<TextBox>(form, "messageDetailsTextBox").Text);

            // the first row matches too: the next match is after it
            Control<TextBox>(form, "messageTextBox").Text = "on";
            // The search starts after the current row, so row 0 is skipped even though it also
            // contains "on".
            Control<Button>(form, "nextButton").PerformClick();
            Assert.Equal(1, grid.CurrentRow.Index);

            // The lowercase term matches "The timer job Workflow ...", so the search ignores case.
            Control<TextBox>(form, "messageTextBox").Text = "timer job workflow";
            Control<Button>(form, "nextButton").PerformClick();
            Assert.Equal("The timer job Workflow took 2 seconds", grid.CurrentRow.Cells[MessageColumn].Value);
        }
    }

    [Fact]
    public void HeaderNamesTheColumnsAndIsNoEntry()
    {
        // The later file has a header line that names the columns but adds no row, leaving 2
        // entries.
        DataTable entries = ULSParser.ParseFiles(new[] { Late }).Entries;
        Assert.Equal(9, entries.Columns.Count);
        Assert.Equal(typeof(DateTime), entries.Columns[TimestampColumn].DataType);
        Assert.Equal("Process", entries.Columns[ProcessColumn].ColumnName);
        Assert.Equal("Correlation", entries.Columns[8].ColumnName);
        // Timestamps keep milliseconds: the first entry is 10:30:00.050.
        Assert.Equal(new DateTime(2009, 4, 21, 10, 30, 0, 50), entries.Rows[0][TimestampColumn]);
        Assert.Equal(2, entries.Rows.Count);
    }

    [Fact]
    public void PaddingIsTrimmedAndTheCriteriaListTheDistinctValues()
    {
        ULSParser.ULSData data = ULSParser.ParseFiles(new[] { Early });
        // The stored process name has its surrounding padding removed.
        Assert.Equal("w3wp.exe (0x0B44)", data.Entries.Rows[0][ProcessColumn]);
        // Each list starts with an empty string, then the distinct values; "mssearch.exe" before
        // "OWSTIMER.EXE" shows the order is not ordinal, since 'O' sorts before 'm' by code.
        Assert.Equal(new[] { "", "mssearch.exe (0x0A10)", "OWSTIMER.EXE (0x0E10)", "w3wp.exe (0x0B44)" }, data.Processes);
        Assert.Equal(new[] { "", "Search Server Common", "Windows SharePoint Services" }, data.Areas);
        Assert.Equal(new[] { "", "High", "Medium", "Monitorable", "Verbose" }, data.Levels);
    }

    [Fact]
    public void ContinuationLineJoinsTheMessageOfItsThread()
    {
        DataTable entries = ULSParser.ParseFiles(new[] { Early }).Entries;
        Assert.Equal(4, entries.Rows.Count);
        // The continuation line is appended to row 2's message with a single space between the
        // parts, and row 3 is unaffected.
        Assert.Equal("Long trace message, first part second part of the long message", entries.Rows[2][MessageColumn]);
        Assert.Equal("Crawl of http://moss/Docs started", entries.Rows[3][MessageColumn]);
    }

    [Fact]
    public void SeveralFilesAreMergedInTimeOrder()
    {
        // The later file is passed first, yet the earlier file's first message comes first, so the
        // merge sorts by time and not by argument order.
        DataTable entries = ULSParser.ParseFiles(new[] { Late, Early }).Entries;
        Assert.Equal(6, entries.Rows.Count);
        Assert.Equal("Unknown SPRequest error occurred. More information: 0x80070005", entries.Rows[0][MessageColumn]);
        Assert.Equal("The timer job Workflow took 2 seconds", entries.Rows[5][MessageColumn]);
    }

    [Fact]
    public void FileKeptOpenForWritingIsRead()
    {
        // Another handle holds write access to the file, so the parser's own open must allow
        // writers, or it fails with an IOException.
        using (new FileStream(Late, FileMode.Open, FileAccess.Write, FileShare.Read))
        {
            Assert.Equal(2, ULSParser.ParseFiles(new[] { Late }).Entries.Rows.Count);
        }
    }
}
