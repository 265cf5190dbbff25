using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MOSSControls
{
    /// <summary>
    /// Reads SharePoint ULS trace logs: tab-separated lines under a header line, with the nine
    /// fields Timestamp, Process, TID, Area, Category, EventID, Level, Message and Correlation.
    /// </summary>
    public class ULSParser
    {
        const int TimestampField = 0;
        const int ProcessField = 1;
        const int ThreadField = 2;
        const int AreaField = 3;
        const int CategoryField = 4;
        const int EventIdField = 5;
        const int LevelField = 6;
        const int MessageField = 7;
        const int FieldCount = 9;
        const string TimestampFormat = "MM/dd/yyyy HH:mm:ss.ff";
        /// <summary>
        /// A message longer than a line goes on in further lines whose timestamp ends with this
        /// marker; the split ends and starts with the ellipsis.
        /// </summary>
        const string ContinuationMarker = "*";
        const string Ellipsis = "...";

        /// <summary>
        /// The entries of the parsed logs and the distinct values the viewer offers as criteria.
        /// </summary>
        public class ULSData
        {
            /// <summary>
            /// Gets the entries in time order, one column per field.
            /// </summary>
            public DataTable Entries { get; internal set; }
            /// <summary>
            /// Gets the processes found; each list starts with an empty value for no criterion.
            /// </summary>
            public List<string> Processes { get; internal set; }
            public List<string> Areas { get; internal set; }
            public List<string> Categories { get; internal set; }
            public List<string> Levels { get; internal set; }
            public List<string> EventIds { get; internal set; }
        }

        /// <summary>
        /// Reads all the given logs. Files that SharePoint still writes to are opened for reading
        /// while shared for writing.
        /// </summary>
        /// <param name="fileNames">The log files.</param>
        /// <returns>The entries of all files, merged in time order.</returns>
        public static ULSData ParseFiles(string[] fileNames)
        {
            DataTable entries = new DataTable();
            List<object[]> rows = new List<object[]>();
            foreach (string fileName in fileNames)
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader reader = new StreamReader(stream, true))
                {
                    string[] header = SplitLine(reader.ReadLine());
                    if (header == null || header.Length < FieldCount) continue;
                    if (entries.Columns.Count == 0) AddColumns(entries, header);
                    ReadEntries(reader, rows);
                }
            }

            ULSData data = new ULSData();
            data.Entries = entries;
            // OrderBy keeps the file order of entries with the same timestamp.
            foreach (object[] row in rows.OrderBy(row => (DateTime)row[TimestampField])) entries.Rows.Add(row);
            data.Processes = DistinctValues(rows, ProcessField);
            data.Areas = DistinctValues(rows, AreaField);
            data.Categories = DistinctValues(rows, CategoryField);
            data.Levels = DistinctValues(rows, LevelField);
            data.EventIds = DistinctValues(rows, EventIdField);
            return data;
        }

        /// <summary>
        /// Names the columns as the header does, except the two the viewer looks up by its own names.
        /// </summary>
        static void AddColumns(DataTable entries, string[] header)
        {
            for (int i = 0; i < FieldCount; i++)
            {
                if (i == TimestampField) entries.Columns.Add(l.ax(1842922126), typeof(DateTime));
                else if (i == MessageField) entries.Columns.Add(l.ax(1842922794), typeof(string));
                else entries.Columns.Add(header[i], typeof(string));
            }
        }

        static void ReadEntries(StreamReader reader, List<object[]> rows)
        {
            // The last entry of each process and thread in this file, which a continuation line extends.
            Dictionary<string, object[]> lastEntries = new Dictionary<string, object[]>();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] fields = SplitLine(line);
                if (fields.Length <= MessageField) continue;
                string timestamp = fields[TimestampField];
                bool continued = timestamp.EndsWith(ContinuationMarker);
                if (continued) timestamp = timestamp.Substring(0, timestamp.Length - ContinuationMarker.Length);
                DateTime time;
                if (!DateTime.TryParseExact(timestamp, TimestampFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)) continue;

                string thread = fields[ProcessField] + "\t" + fields[ThreadField];
                object[] entry;
                if (continued && lastEntries.TryGetValue(thread, out entry))
                {
                    entry[MessageField] = TrimEnd((string)entry[MessageField], Ellipsis) + TrimStart(fields[MessageField], Ellipsis);
                    continue;
                }
                entry = new object[FieldCount];
                entry[TimestampField] = time;
                for (int i = 1; i < FieldCount; i++) entry[i] = i < fields.Length ? fields[i] : string.Empty;
                lastEntries[thread] = entry;
                rows.Add(entry);
            }
        }

        /// <summary>
        /// Splits a line at its tabs and trims the padding of each value.
        /// </summary>
        static string[] SplitLine(string line)
        {
            if (line == null) return null;
            string[] fields = line.Split('\t');
            for (int i = 0; i < fields.Length; i++) fields[i] = fields[i].Trim();
            return fields;
        }

        static string TrimEnd(string text, string suffix)
        {
            return text.EndsWith(suffix) ? text.Substring(0, text.Length - suffix.Length) : text;
        }

        static string TrimStart(string text, string prefix)
        {
            return text.StartsWith(prefix) ? text.Substring(prefix.Length) : text;
        }

        /// <summary>
        /// Gets the sorted distinct values of a field, after an empty value: bound to a drop-down
        /// list, the first value is selected, and an empty one filters nothing.
        /// </summary>
        static List<string> DistinctValues(List<object[]> rows, int field)
        {
            List<string> values = rows.Select(row => (string)row[field]).Where(value => value.Length > 0).Distinct().OrderBy(value => value, StringComparer.OrdinalIgnoreCase).ToList();
            values.Insert(0, string.Empty);
            return values;
        }
    }
}
