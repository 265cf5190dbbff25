/*
 * Parses the log files named in FileNames with ULSParser.ParseFiles, binds the parsed entries to a
 * read-only grid through a DataView, and fills five drop-down filters from the lists the parser
 * returns. Filter builds a RowFilter expression from every non-empty filter control, Clear empties
 * them and reapplies, and Next searches one named column from the row after the current one.
 * entriesView is shared by loading and filtering, and Refresh replaces it with a new, unfiltered
 * view. Entering a row copies that same column's cell into the details box, which Next also
 * requires to be non-empty.
 */
using System;
using System.Globalization;
using System.Data;
using System.Windows.Forms;

namespace MOSSControls
{
    /// <summary>
    /// Wrapper around the ULSParser class for MOSSControls.
    /// </summary>
    public class DialogULSViewerForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Must be set before the form loads; LoadData, run by Load and Refresh, is its only
        /// reader.
        /// </summary>
        string[] fileNames;
        ULSParser.ULSData ulsData = null;
        DataView entriesView = null;
        /// <summary>
        /// Limits the grid focus step in Activated to the first activation, so returning to the
        /// window later does not pull focus from the filter controls.
        /// </summary>
        bool focused = false;

        Panel toolsPanel;
        DataGridView dataGridView;
        Label processLabel;
        ComboBox processesComboBox;
        Label traceAreaLabel;
        ComboBox traceAreaComboBox;
        Label categoryLabel;
        ComboBox categoryComboBox;
        Label levelLabel;
        ComboBox levelComboBox;
        TextBox messageDetailsTextBox;
        TextBox messageTextBox;

        Label messageLabel;
        Button filterButton;
        TextBox threadTextBox;
        Label threadLabel;
        Button clearButton;
        Label eventIdLabel;
        ComboBox eventIdComboBox;
        Button closeButton;
        Button refreshButton;
        Button nextButton;


        private System.ComponentModel.IContainer components = null;

        public DialogULSViewerForm()
        {
            InitializeComponent();
        }

        #region public properties
        /// <summary>
        /// Gets or sets the filename for the log
        /// </summary>
        /// <value>The filename string array</value>
        public string[] FileNames { get { return fileNames; } set { fileNames = value; } }
        #endregion
        
        #region form events

        void DialogULSViewerForm_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        void dataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // A null cell leaves the previous details text in place.
            if (dataGridView.Rows[e.RowIndex].Cells[l.ax(1842922794)].Value != null) messageDetailsTextBox.Text = dataGridView.Rows[e.RowIndex].Cells[l.ax(1842922794)].Value.ToString();
        }

        void filterButton_Click(object sender, EventArgs e)
        {
            System.Text.StringBuilder filter = new System.Text.StringBuilder();
            try
            {
                // Despite its name, true means a clause has already been written, so the next
                // clause gets the separator prefix; e.g. with process and level set, the process
                // clause gets an empty prefix and the level clause the separator.
                bool first = false;
                if (!string.IsNullOrEmpty(processesComboBox.Text))
                {
                    // When the marker string occurs, the process text is cut just after the first
                    // character of its first match; otherwise the whole text is used.
                    int processPosition = processesComboBox.Text.IndexOf(l.ax(1842928048));
                    string process = processesComboBox.Text;
                    if (processPosition > -1)
                    {
                        process = processesComboBox.Text.Substring(0, processPosition + 1);
                    }
                    filter.AppendFormat(l.ax(1842928061), first ? l.ax(1842928026) : string.Empty, process);

                    first = true;
                }
                if (!string.IsNullOrEmpty(traceAreaComboBox.Text))
                {
                    filter.AppendFormat(l.ax(1842927712), first ? l.ax(1842928026) : string.Empty, traceAreaComboBox.Text);

                    first = true;
                }
                if (!string.IsNullOrEmpty(categoryComboBox.Text))
                {
                    filter.AppendFormat(l.ax(1842927736), first ? l.ax(1842928026) : string.Empty, categoryComboBox.Text);
                    first = true;
                }
                if (!string.IsNullOrEmpty(levelComboBox.Text))
                {
                    filter.AppendFormat(l.ax(1842927700), first ? l.ax(1842928026) : string.Empty, levelComboBox.Text);
                    first = true;
                }
                if (!string.IsNullOrEmpty(eventIdComboBox.Text))
                {
                    filter.AppendFormat(l.ax(1842927667), first ? l.ax(1842928026) : string.Empty, eventIdComboBox.Text);
                    first = true;
                }
                if (!string.IsNullOrEmpty(messageTextBox.Text))
                {
                    // The message text has every occurrence of one substring removed before it
                    // goes into the expression.
                    filter.AppendFormat(l.ax(1842927624), first ? l.ax(1842928026) : string.Empty, messageTextBox.Text.Replace(l.ax(1842927848), string.Empty));
                    first = true;
                }
                if (!string.IsNullOrEmpty(threadTextBox.Text))
                {
                    filter.AppendFormat(l.ax(1842927856), first ? l.ax(1842928026) : string.Empty, threadTextBox.Text);
                    first = true;
                }
                // With every control empty the filter is the empty string, which shows all rows;
                // an expression the DataView rejects lands in the catch, which shows it with the
                // exception.
                if (entriesView != null) entriesView.RowFilter = filter.ToString();
                // Scrolls to the last page; e.g. 500 rows with 20 visible makes row 480 the first
                // one shown.
                if (dataGridView.Rows.Count > dataGridView.DisplayedRowCount(false))
                {
                    dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.Rows.Count - dataGridView.DisplayedRowCount(false);
                }
                dataGridView.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(l.ax(1842927825), filter.ToString(), ex.ToString()));
            }
        }

        void DialogULSViewerForm_Activated(object sender, EventArgs e)
        {
            if (!focused)
            {
                dataGridView.Focus();
                focused = true;
            }
        }

        void clearButton_Click(object sender, EventArgs e)
        {
            processesComboBox.Text = string.Empty;
            traceAreaComboBox.Text = string.Empty;
           categoryComboBox.Text = string.Empty;
            levelComboBox.Text = string.Empty;
            eventIdComboBox.Text = string.Empty;
            messageTextBox.Text = string.Empty;
            threadTextBox.Text = string.Empty;
            // Runs the filter with every control empty, which clears the row filter; the handler
            // does not read its arguments.
            filterButton_Click(null, null);
        }

        void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        void refreshButton_Click(object sender, EventArgs e)
        {
            messageDetailsTextBox.Text = l.ax(1842927787);
            // DoEvents lets the status text paint before the parse blocks the UI thread.
            System.Windows.Forms.Application.DoEvents();

            LoadData();
        }

        void LoadData()
        {

            // With no file names, or a parse that yields no rows, the grid, view and drop-downs
            // keep whatever they held before.
            if (fileNames != null && fileNames.Length > 0)
            {
                ulsData = ULSParser.ParseFiles(fileNames);

                if (ulsData.Entries != null && ulsData.Entries.Rows.Count > 0)
                {
                    entriesView = new DataView(ulsData.Entries);
                    dataGridView.DataSource = entriesView;

                    // Shows the named column's dates in the current UI culture's universal
                    // sortable pattern.
                    dataGridView.Columns[l.ax(1842922126)].DefaultCellStyle.Format = CultureInfo.CurrentUICulture.DateTimeFormat.UniversalSortableDateTimePattern;

                    dataGridView.AllowUserToResizeColumns = true;

                    // Scrolls to the last page and selects the last row, which raises RowEnter and
                    // fills the details box.
                    dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.Rows.Count - dataGridView.DisplayedRowCount(false);
                    dataGridView.CurrentCell = dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[0];

                    processesComboBox.DataSource = ulsData.Processes;
                    traceAreaComboBox.DataSource = ulsData.Areas;
                    categoryComboBox.DataSource = ulsData.Categories;
                    levelComboBox.DataSource = ulsData.Levels;
                    eventIdComboBox.DataSource = ulsData.EventIds;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first row at or after startIndex whose named cell contains
        /// searchText, ignoring case under the invariant culture, or -1; it walks the grid's rows,
        /// so an active row filter narrows the search.
        /// </summary>
        private int FindMessage(string searchText, int startIndex)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                int checkedRows = 0;

                for (int i = startIndex; i < dataGridView.Rows.Count; i++)
                {
                    string m = dataGridView.Rows[i].Cells[l.ax(1842922794)].Value as string;
                    if (!String.IsNullOrEmpty(m) && m.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) > -1) return i;

                    checkedRows++;
                    // Pumps messages every 1000 rows checked so a long scan keeps the window
                    // responsive.
                    if (checkedRows % 1000 == 0) System.Windows.Forms.Application.DoEvents();
                }

                // Reaching the end asks whether to wrap; yes moves to the first row and searches
                // again from index 0 by recursion, whose finally resets the cursor before this one
                // does.
                if (MessageBox.Show(l.ax(1842927744), l.ax(1842928498), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    dataGridView.CurrentCell = dataGridView.Rows[0].Cells[0];
                    return FindMessage(searchText, 0);
                }
                return -1;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        void nextButton_Click(object sender, EventArgs e)
        {
            int rowIndex;
            // Searches only when the details box and the search text are both non-empty; a miss
            // leaves the selection where FindMessage left it.
            if (!string.IsNullOrEmpty(messageDetailsTextBox.Text) && !string.IsNullOrEmpty(messageTextBox.Text))
            {
                // Searches from the row after the current one.
                rowIndex = FindMessage(messageTextBox.Text, dataGridView.CurrentRow.Index + 1);
                if (rowIndex > -1)
                {
                    // Puts the found row at the top of the view and makes it current, which also
                    // refreshes the details box through RowEnter.
                    dataGridView.FirstDisplayedScrollingRowIndex = rowIndex;
                    dataGridView.CurrentCell = dataGridView.Rows[rowIndex].Cells[0];
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle alternatingRowStyle = new System.Windows.Forms.DataGridViewCellStyle();
            toolsPanel = new System.Windows.Forms.Panel();
            nextButton = new System.Windows.Forms.Button();
            refreshButton = new System.Windows.Forms.Button();
            eventIdLabel = new System.Windows.Forms.Label();
            eventIdComboBox = new System.Windows.Forms.ComboBox();
            clearButton = new System.Windows.Forms.Button();
            threadTextBox = new System.Windows.Forms.TextBox();
            threadLabel = new System.Windows.Forms.Label();
            filterButton = new System.Windows.Forms.Button();
            messageTextBox = new System.Windows.Forms.TextBox();
            messageLabel = new System.Windows.Forms.Label();
            levelLabel = new System.Windows.Forms.Label();
            levelComboBox = new System.Windows.Forms.ComboBox();
            categoryLabel = new System.Windows.Forms.Label();
            categoryComboBox = new System.Windows.Forms.ComboBox();
            traceAreaLabel = new System.Windows.Forms.Label();
            traceAreaComboBox = new System.Windows.Forms.ComboBox();
            processLabel = new System.Windows.Forms.Label();
            processesComboBox = new System.Windows.Forms.ComboBox();
            closeButton = new System.Windows.Forms.Button();
            dataGridView = new System.Windows.Forms.DataGridView();
            messageDetailsTextBox = new System.Windows.Forms.TextBox();
            toolsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // toolsPanel
            // 
            toolsPanel.Controls.Add(nextButton);
            toolsPanel.Controls.Add(refreshButton);
            toolsPanel.Controls.Add(eventIdLabel);
            toolsPanel.Controls.Add(eventIdComboBox);
            toolsPanel.Controls.Add(clearButton);
            toolsPanel.Controls.Add(threadTextBox);
            toolsPanel.Controls.Add(threadLabel);
            toolsPanel.Controls.Add(filterButton);
            toolsPanel.Controls.Add(messageTextBox);
            toolsPanel.Controls.Add(messageLabel);
            toolsPanel.Controls.Add(levelLabel);
            toolsPanel.Controls.Add(levelComboBox);
            toolsPanel.Controls.Add(categoryLabel);
            toolsPanel.Controls.Add(categoryComboBox);
            toolsPanel.Controls.Add(traceAreaLabel);
            toolsPanel.Controls.Add(traceAreaComboBox);
            toolsPanel.Controls.Add(processLabel);
            toolsPanel.Controls.Add(processesComboBox);
            toolsPanel.Controls.Add(closeButton);
            toolsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            toolsPanel.Location = new System.Drawing.Point(0, 0);
            toolsPanel.Name = l.ax(1842920582);
            toolsPanel.Size = new System.Drawing.Size(744, 129);
            toolsPanel.TabIndex = 0;
            // 
            // nextButton
            // 
            nextButton.Location = new System.Drawing.Point(499, 100);
            nextButton.Name = l.ax(1842928453);
            nextButton.Size = new System.Drawing.Size(53, 23);
            nextButton.TabIndex = 18;
            nextButton.Text = l.ax(1842928469);
            nextButton.UseVisualStyleBackColor = true;
            nextButton.Click += new EventHandler(nextButton_Click);
            // 
            // refreshButton
            // 
            refreshButton.Location = new System.Drawing.Point(559, 100);
            refreshButton.Name = l.ax(1842920631);
            refreshButton.Size = new System.Drawing.Size(53, 23);
            refreshButton.TabIndex = 17;
            refreshButton.Text = l.ax(1842928416);
            refreshButton.UseVisualStyleBackColor = true;
            refreshButton.Click += new System.EventHandler(refreshButton_Click);
            // 
            // eventIdLabel
            // 
            eventIdLabel.AutoSize = true;
            eventIdLabel.Location = new System.Drawing.Point(3, 56);
            eventIdLabel.Name = l.ax(1842928434);
            eventIdLabel.Size = new System.Drawing.Size(47, 13);
            eventIdLabel.TabIndex = 15;
            eventIdLabel.Text = l.ax(1842928445);
            // 
            // eventIdComboBox
            // 
            eventIdComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            eventIdComboBox.FormattingEnabled = true;
            eventIdComboBox.Location = new System.Drawing.Point(3, 72);
            eventIdComboBox.Name = l.ax(1842928398);
            eventIdComboBox.Size = new System.Drawing.Size(98, 21);
            eventIdComboBox.TabIndex = 8;
            // 
            // clearButton
            // 
            clearButton.Location = new System.Drawing.Point(685, 100);
            clearButton.Name = l.ax(1842928412);
            clearButton.Size = new System.Drawing.Size(53, 23);
            clearButton.TabIndex = 15;
            clearButton.Text = l.ax(1842928621);
            clearButton.UseVisualStyleBackColor = true;
            clearButton.Click += new System.EventHandler(clearButton_Click);
            // 
            // threadTextBox
            // 
            threadTextBox.Location = new System.Drawing.Point(437, 72);
            threadTextBox.Name = l.ax(1842928633);
            threadTextBox.Size = new System.Drawing.Size(176, 20);
            threadTextBox.TabIndex = 12;
            // 
            // threadLabel
            // 
            threadLabel.AutoSize = true;
            threadLabel.Location = new System.Drawing.Point(434, 56);
            threadLabel.Name = l.ax(1842907320);
            threadLabel.Size = new System.Drawing.Size(69, 13);
            threadLabel.TabIndex = 11;
            threadLabel.Text = l.ax(1842928594);
            // 
            // filterButton
            // 
            filterButton.Location = new System.Drawing.Point(619, 100);
            filterButton.Name = l.ax(1842928549);
            filterButton.Size = new System.Drawing.Size(59, 23);
            filterButton.TabIndex = 14;
            filterButton.Text = l.ax(1842928565);
            filterButton.UseVisualStyleBackColor = true;
            filterButton.Click += new System.EventHandler(filterButton_Click);
            // 
            // messageTextBox
            // 
            messageTextBox.Location = new System.Drawing.Point(107, 72);
            messageTextBox.Name = l.ax(1842928512);
            messageTextBox.Size = new System.Drawing.Size(324, 20);
            messageTextBox.TabIndex = 9;
            // 
            // messageLabel
            // 
            messageLabel.AutoSize = true;
            messageLabel.Location = new System.Drawing.Point(107, 56);
            messageLabel.Name = l.ax(1842907362);
            messageLabel.Size = new System.Drawing.Size(75, 13);
            messageLabel.TabIndex = 8;
            messageLabel.Text = l.ax(1842928537);
            // 
            // levelLabel
            // 
            levelLabel.AutoSize = true;
            levelLabel.Location = new System.Drawing.Point(619, 9);
            levelLabel.Name = l.ax(1842907190);
            levelLabel.Size = new System.Drawing.Size(33, 13);
            levelLabel.TabIndex = 7;
            levelLabel.Text = l.ax(1842922846);
            // 
            // levelComboBox
            // 
            levelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            levelComboBox.FormattingEnabled = true;
            levelComboBox.Location = new System.Drawing.Point(619, 25);
            levelComboBox.Name = l.ax(1842928236);
            levelComboBox.Size = new System.Drawing.Size(121, 21);
            levelComboBox.TabIndex = 6;
            // 
            // categoryLabel
            // 
            categoryLabel.AutoSize = true;
            categoryLabel.Location = new System.Drawing.Point(434, 9);
            categoryLabel.Name = l.ax(1842907538);
            categoryLabel.Size = new System.Drawing.Size(49, 13);
            categoryLabel.TabIndex = 5;
            categoryLabel.Text = l.ax(1842922819);
            // 
            // categoryComboBox
            // 
            categoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            categoryComboBox.FormattingEnabled = true;
            categoryComboBox.Location = new System.Drawing.Point(437, 25);
            categoryComboBox.Name = l.ax(1842928253);
            categoryComboBox.Size = new System.Drawing.Size(176, 21);
            categoryComboBox.TabIndex = 4;
            // 
            // traceAreaLabel
            // 
            traceAreaLabel.AutoSize = true;
            traceAreaLabel.Location = new System.Drawing.Point(227, 9);
            traceAreaLabel.Name = l.ax(1842907394);
            traceAreaLabel.Size = new System.Drawing.Size(29, 13);
            traceAreaLabel.TabIndex = 3;
            traceAreaLabel.Text = l.ax(1842922870);
            // 
            // traceAreaComboBox
            // 
            traceAreaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            traceAreaComboBox.FormattingEnabled = true;
            traceAreaComboBox.Location = new System.Drawing.Point(227, 25);
            traceAreaComboBox.Name = l.ax(1842928209);
            traceAreaComboBox.Size = new System.Drawing.Size(204, 21);
            traceAreaComboBox.TabIndex = 2;
            // 
            // processLabel
            // 
            processLabel.AutoSize = true;
            processLabel.Location = new System.Drawing.Point(3, 9);
            processLabel.Name = l.ax(1842907513);
            processLabel.Size = new System.Drawing.Size(45, 13);
            processLabel.TabIndex = 1;
            processLabel.Text = l.ax(1842922142);
            // 
            // processesComboBox
            // 
            processesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            processesComboBox.FormattingEnabled = true;
            processesComboBox.Location = new System.Drawing.Point(3, 25);
            processesComboBox.Name = l.ax(1842928162);
            processesComboBox.Size = new System.Drawing.Size(218, 21);
            processesComboBox.TabIndex = 0;
            // 
            // closeButton
            // 
            closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            closeButton.Location = new System.Drawing.Point(448, 100);
            closeButton.Name = l.ax(1842907575);
            closeButton.Size = new System.Drawing.Size(45, 23);
            closeButton.TabIndex = 16;
            closeButton.Text = l.ax(1842907527);
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += new EventHandler(closeButton_Click);
            // 
            // dataGridView
            // 
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            alternatingRowStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            dataGridView.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
            dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridView.Location = new System.Drawing.Point(0, 129);
            dataGridView.Name = l.ax(1842908126);
            dataGridView.ReadOnly = true;
            dataGridView.Size = new System.Drawing.Size(744, 219);
            dataGridView.TabIndex = 20;
            dataGridView.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView_RowEnter);
            // 
            // messageDetailsTextBox
            // 
            messageDetailsTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            messageDetailsTextBox.Location = new System.Drawing.Point(0, 348);
            messageDetailsTextBox.Multiline = true;
            messageDetailsTextBox.Name = l.ax(1842928183);
            messageDetailsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            messageDetailsTextBox.Size = new System.Drawing.Size(744, 71);
            messageDetailsTextBox.TabIndex = 21;
            // 
            // ULSViewerForm
            // 
            this.AcceptButton = filterButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = closeButton;
            this.ClientSize = new System.Drawing.Size(744, 419);
            this.Controls.Add(dataGridView);
            this.Controls.Add(messageDetailsTextBox);
            this.Controls.Add(toolsPanel);
            this.Name = l.ax(1842928134);
            this.Text = l.ax(1842928134);
            this.Activated += new System.EventHandler(DialogULSViewerForm_Activated);
            this.Load += new System.EventHandler(DialogULSViewerForm_Load);
            toolsPanel.ResumeLayout(false);
            toolsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
