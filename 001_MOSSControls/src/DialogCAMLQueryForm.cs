/*
 * Provides a WinForms dialog that composes a SharePoint CAML query for one list or one web and can
 * also run it and show the rows. The caller fills SPLists or SPWebs and sets ExecuteQuery, plus
 * the LinkedQuery properties for a linked run, before showing the form. HandleLoad then configures
 * the combos from whichever collection has entries. HandlebtOKClick turns the edited text into
 * _Query, _ViewFields, _Lists and _Webs, and then either hides with OK or runs ExecuteSimpleQuery
 * or ExecuteLinkedQuery. The shared queryStarted and cancelQuery flags turn an OK press during a
 * run into a stop request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Text;
using Microsoft.SharePoint;

namespace MOSSControls
{
    /// <summary>
    /// Form state lives in the private fields below. The public properties expose that state so a
    /// caller can configure the dialog before Show and read the composed CAML after the dialog
    /// hides.
    /// </summary>
    public class DialogCAMLQueryForm : System.Windows.Forms.Form
    {
        #region Private Data Members

        /// <summary>
        /// Chooses between two modes. In compose-only mode, OK hides the dialog with
        /// DialogResult.OK; in run mode, OK executes the query and keeps the dialog open.
        /// HandleLoad reads this flag, so it has to be set before the form loads.
        /// </summary>
        private bool _ExecuteQuery;
        /// <summary>
        /// Where-clause CAML taken from tbQuery at the last OK press, with literal Query tags
        /// removed; null until the first press.
        /// </summary>
        private string _Query;
        /// <summary>
        /// ViewFields CAML taken from tbViewFields, with the outer ViewFields tags stripped.
        /// </summary>
        private string _ViewFields;
        /// <summary>
        /// Lists element for a site-data query. It is an ID-based element for a chosen list, a
        /// ServerTemplate element for a recognised list-type name, or the raw combo text.
        /// </summary>
        private string _Lists;
        /// <summary>
        /// Copied from the cbWebScope text, and only when an item is selected in cbWeb.
        /// </summary>
        private string _Webs;
        /// <summary>
        /// Set to the RecursiveAll scope only by a list query run with cbRecursive checked;
        /// LogQueryInfo reports it.
        /// </summary>
        private string _ViewAttributes;
        private bool _IsRecursiveQuery;
        /// <summary>
        /// Lists offered in cbLists. When this has any entries, HandleLoad uses it and ignores
        /// _SPWebs.
        /// </summary>
        private List<SPList> _SPLists = new List<SPList>();
        /// <summary>
        /// Webs offered in cbWeb, used only when _SPLists is empty.
        /// </summary>
        private List<SPWeb> _SPWebs = new List<SPWeb>();
        /// <summary>
        /// Read only in HandleLoad to preset cbSiteDataQuery; at run time the checkbox decides the
        /// query type, not this field.
        /// </summary>
        private QueryTypeEnum _QueryType = QueryTypeEnum.SPSiteDataQuery;
        /// <summary>
        /// Result table of the parent dialog that a linked run joins against. If it is null or has
        /// no rows, ExecuteLinkedQuery does nothing.
        /// </summary>
        private DataTable _LinkedQueryDataSource;
        /// <summary>
        /// Column names of the linked source whose values are copied into the joined rows under the
        /// alias prefix.
        /// </summary>
        private List<String> _LinkedQueryFields = new List<string>();
        private bool _LinkedQuery;
        /// <summary>
        /// Prefix for the columns added to the query table. For example, title "P_" with field
        /// "Title" gives a column named "P_Title".
        /// </summary>
        private string _LinkedQueryTitle;
        /// <summary>
        /// Sets the relation direction in ExecuteLinkedQuery: true makes the linked table the
        /// parent side.
        /// </summary>
        private bool _LinkedQueryIsParentTable;
        private bool _LinkedQueryIsJoin;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Protected Data Members

        /// <summary>
        /// Set when OK is pressed while a run is in progress. The join loop in ExecuteLinkedQuery
        /// checks it and stops early, and the finally blocks in HandlebtOKClick clear it.
        /// </summary>
        protected bool cancelQuery = false;
        /// <summary>
        /// True while a query runs. A bindGrid run clears it itself and a linked run clears it at
        /// its end; HandlebtOKClick also clears it in finally either way.
        /// </summary>
        protected bool queryStarted = false;
        /// <summary>
        /// Last XML document parsed from the query text in HandlebtOKClick.
        /// </summary>
        protected System.Xml.XmlDocument doc = null;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent creates the controls and wires every handler, including HandleLoad,
        /// so the properties can be set between construction and Show.
        /// </summary>
        public DialogCAMLQueryForm()
        {
            InitializeComponent();
        }

        #endregion 

        #region Properties

        /// <summary>
        /// Gets the SPLists available for selection in the dialog window.
        /// </summary>
        /// <value>The SP lists.</value>
        public List<SPList> SPLists
        {
            // Returns the live list with no setter, so callers fill it with Add or AddRange, as
            // HandlebtLinkedQueryClick does.
            get { return _SPLists; }
        }

        /// <summary>
        /// Gets the SPWebs available for selection in the dialog window.
        /// </summary>
        /// <value>The SP webs.</value>
        public List<SPWeb> SPWebs
        {
            get { return _SPWebs; }
        }

        /// <summary>
        /// Has to be set before the form loads, because HandleLoad hides the results tabs when it
        /// is false.
        /// </summary>
        public bool ExecuteQuery
        {
            get { return _ExecuteQuery; }
            set { _ExecuteQuery = value; }
        }

        /// <summary>
        /// Meant to be read after the dialog hides with DialogResult.OK; it holds the value from
        /// the last OK press.
        /// </summary>
        public string Query
        {
            get { return _Query; }
        }

        public string ViewFields
        {
            get { return _ViewFields; }
        }

        public string Lists
        {
            get { return _Lists; }
        }

        public string Webs
        {
            get { return _Webs; }
        }

        public string ViewAttributes
        {
            get { return _ViewAttributes; }
        }

        /// <summary>
        /// Reflects cbRecursive as it stood at the last OK press.
        /// </summary>
        public bool IsRecursiveQuery
        {
            get { return _IsRecursiveQuery; }
        }

        /// <summary>
        /// Consulted only when the form loads, so setting it later has no effect on the checkbox.
        /// </summary>
        public QueryTypeEnum QueryType
        {
            get { return _QueryType; }
            set { _QueryType = value; }
        }

        /// <summary>
        /// Gets or sets the linked query data source.
        /// </summary>
        /// <value>The linked query data source.</value>
        public DataTable LinkedQueryDataSource
        {
            get { return _LinkedQueryDataSource; }
            set { _LinkedQueryDataSource = value; }
        }

        /// <summary>
        /// Gets or sets the list of linked query fields to merge.
        /// </summary>
        /// <value>The query fields to merge.</value>
        public List<String> LinkedQueryFields
        {
            get { return _LinkedQueryFields; }
            set { _LinkedQueryFields = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [linked query].
        /// </summary>
        /// <value><c>true</c> if [linked query]; otherwise, <c>false</c>.</value>
        public bool LinkedQuery
        {
            // When true, HandleLoad fills the mapping controls from LinkedQueryFields, and OK runs
            // ExecuteLinkedQuery instead of a plain list query.
            get { return _LinkedQuery; }
            set { _LinkedQuery = value; }
        }

        /// <summary>
        /// Gets or sets the linked query title.
        /// </summary>
        /// <value>The linked query title.</value>
        public string LinkedQueryTitle
        {
            get { return _LinkedQueryTitle; }
            set { _LinkedQueryTitle = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is linked query parent].
        /// </summary>
        /// <value><c>true</c> if [is linked query parent]; otherwise, <c>false</c>.</value>
        public bool LinkedQueryIsParentTable
        {
            get { return _LinkedQueryIsParentTable; }
            set { _LinkedQueryIsParentTable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is linked query join].
        /// </summary>
        /// <value><c>true</c> if [is linked query join]; otherwise, <c>false</c>.</value>
        public bool LinkedQueryIsJoin
        {
            get { return _LinkedQueryIsJoin; }
            set { _LinkedQueryIsJoin = value; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Click event of the btCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandlebtCancelClick(object sender, EventArgs e)
        {
            // Setting DialogResult ends a ShowDialog call with Cancel. Hide also covers a form
            // shown modeless, and the form object keeps its properties for the caller.
            DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        /// <summary>
        /// Handles the Click event of the btOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandlebtOKClick(object sender, EventArgs e)
        {
            // A second press during a run only requests a stop. Such a press can be processed
            // because of the Application.DoEvents calls in the join.
            if (this.queryStarted)
            {
                this.cancelQuery = true;
            }
            else
            {
                // Get Query
                this._Query = this.tbQuery.Text.Replace("<Query>", string.Empty).Replace("</Query>", string.Empty).Trim();

                // The text may hold sibling elements, such as Where followed by OrderBy, which do
                // not form a single-root document, so LoadXml throws. The text is then wrapped in
                // a neutron root, and the XPath is prefixed to match. Text that is not well-formed
                // even when wrapped makes the second LoadXml throw out of this handler.
                doc = new System.Xml.XmlDocument();
                string xml = string.Empty;
                try
                {
                    doc.LoadXml(this._Query);
                }
                catch (Exception)
                {
                    doc.LoadXml("<neutron>" + this._Query + "</neutron>");
                    xml = "neutron/";
                }

                // Only a Query element with a Where child narrows _Query to the Where's inner XML.
                // For plain "<Where><Eq>…</Eq></Where>" the root is Where, so nothing matches and
                // the stripped text is kept whole.
                System.Xml.XmlNode node = doc.SelectSingleNode(xml + "Query/Where");

                if (node != null)
                {
                    this._Query = node.InnerXml;
                }

                // Get View Fields
                this._ViewFields = this.tbViewFields.Text.Replace("<ViewFields>", string.Empty).Replace("</ViewFields>", string.Empty).Trim();

                // The scope text is copied only when a web is selected; otherwise _Webs keeps its
                // earlier value, or null.
                if (this.cbWeb.SelectedItem != null)
                    this._Webs = this.cbWebScope.Text;

                this._IsRecursiveQuery = this.cbRecursive.Checked;

                if (this.cbLists.SelectedItem != null && this.cbLists.SelectedItem is SPList)
                {
                    // When a concrete list is chosen, the Lists element names that list by its ID.
                    // When only a web is chosen, a list-type name such as "Tasks" names that list
                    // template, and any other combo text is passed through as-is.
                    this._Lists = "<Lists><List ID=\"" + ((SPList)this.cbLists.SelectedItem).ID + "\" /></Lists>";
                }
                else if (this.cbWeb.SelectedItem != null && this.cbWeb.SelectedItem is SPWeb)
                {
                    SPListTemplateType template;
                    // Enum.TryParse matches the combo text against SPListTemplateType member
                    // names, so "Tasks" becomes a ServerTemplate attribute holding that member's
                    // integer value. Text that does not parse, including an empty combo, is passed
                    // through verbatim.
                    this._Lists = Enum.TryParse(this.cbLists.Text, out template) ? "<Lists ServerTemplate=\"" + (int)template + "\" />" : this.cbLists.Text;
                }

                // In run mode the dialog stays open. A selected list takes precedence over a web,
                // and with neither selected nothing runs.
                if (this._ExecuteQuery)
                {
                    if (this.cbLists.SelectedItem != null && this.cbLists.SelectedItem is SPList)
                    {
                        try
                        {
                            this.Cursor = Cursors.WaitCursor;
                            // The OK caption switches to the stop text for the length of the run.
                            // The finally block restores it and both flags even when the query
                            // throws.
                            this.btOK.Text = Resource.btKeyBoardTextEscape;

                            if (this.LinkedQuery)
                                this.ExecuteLinkedQuery((SPList)this.cbLists.SelectedItem);
                            else
                                this.ExecuteSimpleQuery((SPList)this.cbLists.SelectedItem, true);
                        }
                        catch (Exception ex)
                        {
                            // Any SharePoint or join failure is shown in full, and the dialog
                            // stays open for another attempt.
                            MessageBox.Show(ex.ToString());
                        }
                        finally
                        {
                            this.btOK.Text = Resource.btKeyBoardText;
                            this.Cursor = Cursors.Default;
                            this.queryStarted = false;
                            this.cancelQuery = false;
                        }
                    }
                    else if (this.cbWeb.SelectedItem != null && this.cbWeb.SelectedItem is SPWeb)
                    {
                        try
                        {
                            this.Cursor = Cursors.WaitCursor;
                            this.btOK.Text = Resource.btKeyBoardTextEscape;
                            // A web run passes a null list, so ExecuteSimpleQuery takes its
                            // site-data branch when cbSiteDataQuery is checked.
                            this.ExecuteSimpleQuery((SPWeb)this.cbWeb.SelectedItem, true);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }
                        finally
                        {
                            this.btOK.Text = Resource.btKeyBoardText;
                            this.Cursor = Cursors.Default;
                            this.queryStarted = false;
                            this.cancelQuery = false;
                        }
                    }
                }
                else
                {
                    // Compose-only mode: after this the caller reads Query, ViewFields, Lists,
                    // Webs and IsRecursiveQuery.
                    DialogResult = DialogResult.OK;
                    this.Hide();
                }
            }
        }

        /// <summary>
        /// Handles the Load event of the DialogCAMLQueryForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleLoad(object sender, EventArgs e)
        {
            // Presets the query-type checkbox from QueryType. In compose-only mode the checkbox is
            // then disabled, so the preset stays.
            this.cbSiteDataQuery.Checked = this._QueryType == QueryTypeEnum.SPSiteDataQuery;

            if (!this._ExecuteQuery)
            {
                // Shrinking the form by the tab control's height removes the blank area the hidden
                // tabs would leave.
                this.Height -= this.tabControl.Height;
                this.tabControl.Visible = false;
                this.cbSiteDataQuery.Enabled = false;
            }

            // Lists take precedence over webs. The web and scope combos are disabled because the
            // chosen list fixes the query target.
            if (this._SPLists != null && this._SPLists.Count > 0)
            {
                cbLists.DisplayMember = "Title";
                cbLists.DataSource = this._SPLists;
                cbWeb.Enabled = false;
                cbWebScope.Enabled = false;
            }
            else if (this._SPWebs != null && this._SPWebs.Count > 0)
            {
                cbWeb.DisplayMember = "Title";
                cbWeb.DataSource = this._SPWebs;
                // The list combo becomes a list-type picker whose names HandlebtOKClick turns into
                // a ServerTemplate. Recursion, query-type choice and linking are disabled, which
                // leaves the site-data query as the only path for a web.
                cbWebScope.SelectedIndex = 0;
                cbLists.Items.Add("DocumentLibrary");
                cbLists.Items.Add("MeetingSeries");
                cbLists.Items.Add("PictureLibrary");
                cbLists.Items.Add("Survey");
                cbLists.Items.Add("Tasks");
                cbRecursive.Enabled = false;
                cbSiteDataQuery.Enabled = false;
                groupBoxLinkedQuery.Enabled = false;
            }

            // Selects the first comparison so that HandlebtClauseClick always has text to parse.
            cbComparison.SelectedIndex = 0;

            if (this._LinkedQuery)
            {
                // A linked form offers each incoming field in two places: as a clause value,
                // formatted by the resource pattern, and as a join column in listDataSource.
                this.Text += Resource.Message_DialogCAMLQueryForm_LinkedQueryWarning;

                foreach (string fieldName in this._LinkedQueryFields)
                {
                    this.cbValue.Items.Add(string.Format(Resource.Message_DialogCAMLQueryForm_LinkedFieldFormat, fieldName));
                    this.listDataSource.Items.Add(fieldName);
                }

                // Copies the SharePoint fields already in cbFieldsQuery into the left mapping
                // list, so they can be paired with linked columns.
                foreach (WrapperClasses.FieldWrapper field in this.cbFieldsQuery.Items)
                {
                    this.listMappedDataSourceField.Items.Add(field);
                }

                // Opens the tab by the name that InitializeComponent gives MappingTab.
                this.tabControl.SelectedTab = this.tabControl.TabPages[Resource.MappingTabNameJoin];
            }
            else
            {
                // The mapping controls are used only by a linked query, so they stay disabled
                // otherwise.
                this.groupBoxJoinedControls.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the cbLists control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandlecbListsSelectedIndexChanged(object sender, EventArgs e)
        {
            // Both pickers are rebuilt from the selected list's fields. Other selections, such as
            // list-type names in web mode, leave the pickers unchanged.
            if (this.cbLists.SelectedItem != null && this.cbLists.SelectedItem is SPList)
            {
                SPList spList = (SPList)this.cbLists.SelectedItem;
                this.cbFieldsQuery.Items.Clear();
                this.listMappedDataSourceField.Items.Clear();

                foreach (SPField field in spList.Fields)
                {
                    this.cbFieldsQuery.Items.Add(new WrapperClasses.FieldWrapper(field, cbDisplayName.Checked));
                    this.listMappedDataSourceField.Items.Add(new WrapperClasses.FieldWrapper(field, cbDisplayName.Checked));
                }

                // Setting Sorted after filling makes the combo sort the items it already holds.
                this.cbFieldsQuery.Sorted = true;
            }
        }

        /// <summary>
        /// Handles cbWeb SelectedIndexChanged event
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
        private void HandleCbWebSelectedIndexChanged(object sender, EventArgs e)
        {
            // Fields come from the web's AvailableFields rather than from a single list.
            if (this.cbWeb.SelectedItem != null)
            {
                SPWeb spWeb = (SPWeb)this.cbWeb.SelectedItem;
                this.cbFieldsQuery.Items.Clear();
                this.listMappedDataSourceField.Items.Clear();

                foreach (SPField field in spWeb.AvailableFields)
                {
                    this.cbFieldsQuery.Items.Add(new WrapperClasses.FieldWrapper(field, cbDisplayName.Checked));
                    this.listMappedDataSourceField.Items.Add(new WrapperClasses.FieldWrapper(field, cbDisplayName.Checked));
                }

                this.cbFieldsQuery.Sorted = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the btViewField control.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
        private void HandlebtViewFieldClick(object sender, EventArgs e)
        {
            // The duplicate check is a plain substring search over the whole text. A name
            // contained in one already listed, such as Title inside LinkTitle, therefore counts as
            // present.
            if (this.cbFieldsQuery.SelectedItem != null &&
                this.tbViewFields.Text.IndexOf(((WrapperClasses.FieldWrapper)this.cbFieldsQuery.SelectedItem).Field.InternalName) == -1)
            {
                // Each FieldRef is appended on its own line after the existing text, so the first
                // one added to an empty box starts with a blank line.
                this.tbViewFields.Text = string.Format("{0}{1}<FieldRef Name=\"{2}\" />", this.tbViewFields.Text, Environment.NewLine, ((WrapperClasses.FieldWrapper)this.cbFieldsQuery.SelectedItem).Field.InternalName);
            }
        }

        /// <summary>
        /// Handles the Click event of the btClause control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandlebtClauseClick(object sender, EventArgs e)
        {
            if (this.cbFieldsQuery.SelectedItem != null)
            {
                // The operator is the text between the first ":" and the first "]". For an item
                // "a:Eq]", start is 2, end is 4 and the modifier is "Eq". A missing "]" makes the
                // length negative, and Substring throws.
                int start = this.cbComparison.Text.IndexOf(":") + 1;
                int end = this.cbComparison.Text.IndexOf("]");
                string modifier = this.cbComparison.Text.Substring(start, end - start);
                string newClause = null;
                string valueType = string.Empty;
                string queryValue = this.cbValue.Text;

                // Only DateTime fields get special handling. IncludeTimeValue is added, and a
                // parseable value becomes ISO 8601 text; an unparseable value is used as typed.
                string fieldType = ((WrapperClasses.FieldWrapper)this.cbFieldsQuery.SelectedItem).Field.TypeAsString;
                switch (fieldType)
                {
                    case "DateTime":
                        valueType = "IncludeTimeValue=\"TRUE\"";
                        DateTime dateTime;
                        if (DateTime.TryParse(queryValue, out dateTime))
                        {
                            queryValue = Microsoft.SharePoint.Utilities.SPUtility.CreateISO8601DateTimeFromSystemDateTime(dateTime);
                        }

                        break;
                    default:
                        break;
                }

                // Value comparisons carry a typed Value element, while IsNull and IsNotNull need
                // only the FieldRef. For example, Eq on a Text field Title with value x gives
                // "<Eq><FieldRef Name=\"Title\" /><Value Type=\"Text\" >x</Value></Eq>". Any other
                // modifier leaves newClause null.
                switch (modifier)
                {
                    case "Eq":
                    case "Neq":
                    case "Gt":
                    case "Geq":
                    case "Lt":
                    case "Leq":
                    case "BeginsWith":
                    case "Contains":
                        newClause = string.Format("<{0}><FieldRef Name=\"{1}\" /><Value Type=\"{2}\" {4}>{3}</Value></{0}>", modifier, ((WrapperClasses.FieldWrapper)this.cbFieldsQuery.SelectedItem).Field.InternalName, ((WrapperClasses.FieldWrapper)this.cbFieldsQuery.SelectedItem).Field.TypeAsString, queryValue, valueType);
                        break;
                    case "IsNull":
                    case "IsNotNull":
                        newClause = string.Format("<{0}><FieldRef Name=\"{1}\" /></{0}>", modifier, ((WrapperClasses.FieldWrapper)this.cbFieldsQuery.SelectedItem).Field.InternalName);
                        break;
                    default:
                        break;
                }

                // The clause is spliced in on its own line just before the first </Where>. If
                // tbQuery has no </Where>, nothing is inserted.
                if (this.tbQuery.Text.IndexOf("</Where>") > -1)
                {
                    this.tbQuery.Text = string.Format("{0}{2}{3}{2}{1}", this.tbQuery.Text.Substring(0, this.tbQuery.Text.IndexOf("</Where>")), this.tbQuery.Text.Substring(this.tbQuery.Text.IndexOf("</Where>")), Environment.NewLine, newClause);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btLinkedQuery control.
        /// Opens a new query dialog that is linked to the current results.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandlebtLinkedQueryClick(object sender, EventArgs e)
        {
            // The child dialog reuses this dialog's lists and receives the current result table,
            // the alias text, both join options and each checked column name.
            DialogCAMLQueryForm linkedForm = new DialogCAMLQueryForm();
            linkedForm.SPLists.AddRange(this._SPLists);
            linkedForm.ExecuteQuery = true;
            linkedForm.LinkedQueryDataSource = this.gridResults.DataSource as DataTable;
            linkedForm.LinkedQuery = true;
            linkedForm.LinkedQueryTitle = this.tbAliasTable.Text;
            linkedForm.LinkedQueryIsJoin = this.cbCalcOuterJoin.Checked;
            linkedForm.LinkedQueryIsParentTable = this.cbParentTable.Checked;

            foreach (object checkedItem in this.checkedlbColumns.CheckedItems)
            {
                // Checked items are the column names added when results were bound; any item that
                // is not a non-empty string is skipped.
                if (!string.IsNullOrEmpty(checkedItem as string))
                    linkedForm.LinkedQueryFields.Add(checkedItem as string);
            }

            // Shown modeless with this form as owner, so both forms stay open and the child can be
            // run repeatedly against the same parent table.
            linkedForm.Show(this);
        }

        /// <summary>
        /// Handles the KeyDown event of the tbQuery control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void HandleTbQueryKeyDown(object sender, KeyEventArgs e)
        {
            // F5 and Ctrl+R run the OK logic directly; the null sender and arguments are not read
            // by that handler.
            if ((e.KeyCode == Keys.F5) || (e.Control && e.KeyCode == Keys.R))
            {
                this.HandlebtOKClick(null, null);
            }
            else if (e.Control && e.KeyCode == Keys.A)
            {
                (sender as TextBox).SelectAll();
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the form.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void HandleFormKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so this handler sees these keys before the
            // focused control. Marking them handled keeps the control's own KeyDown from running
            // the query a second time.
            if ((e.KeyCode == Keys.F5) || (e.Control && e.KeyCode == Keys.R))
            {
                e.Handled = true;
                this.HandlebtOKClick(null, null);
            }
        }

        /// <summary>
        /// Handles KeyDown event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void HandleTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Wired to tbViewFields, giving it the same Ctrl+A behaviour that tbQuery has.
            if (e.Control && e.KeyCode == Keys.A)
            {
                (sender as TextBox).SelectAll();
            }
        }

        #endregion

        #region Execute Query Methods

        /// <summary>
        /// Executes the simple query.
        /// </summary>
        /// <param name="spList">The sp list.</param>
        /// <param name="bindGrid">if set to <c>true</c> [bind grid].</param>
        protected DataTable ExecuteSimpleQuery(SPList spList, bool bindGrid)
        {
            // Passes a null web, so only the list path of the three-argument overload applies.
            return this.ExecuteSimpleQuery(null, spList, bindGrid);
        }

        /// <summary>
        /// Executes the simple query.
        /// </summary>
        /// <param name="spWeb">The sp web.</param>
        /// <param name="bindGrid">if set to <c>true</c> [bind grid].</param>
        protected DataTable ExecuteSimpleQuery(SPWeb spWeb, bool bindGrid)
        {
            return this.ExecuteSimpleQuery(spWeb, null, bindGrid);
        }

        /// <summary>
        /// Executes the simple query.
        /// </summary>
        /// <param name="spWeb">The sp web.</param>
        /// <param name="spList">The sp list.</param>
        /// <param name="bindGrid">if set to <c>true</c> [bind grid].</param>
        protected DataTable ExecuteSimpleQuery(SPWeb spWeb, SPList spList, bool bindGrid)
        {
            // queryTable stays null when the site-data branch receives neither a list nor a web.
            DataTable queryTable=null;
            ExecutionData execData = new ExecutionData();
            this.queryStarted = true;

            // The checkbox picks the API. SPSiteDataQuery returns a DataTable directly for the
            // scope given by Webs and Lists, while SPQuery reads one list and converts its items.
            if (this.cbSiteDataQuery.Checked)
            {
                SPSiteDataQuery sqDataQuery = new SPSiteDataQuery();
                sqDataQuery.Query = this._Query;
                sqDataQuery.Lists = this._Lists;
                sqDataQuery.Webs = this._Webs;
                sqDataQuery.ViewFields = this._ViewFields;

                if (spList != null)
                {
                    // ParentWeb is the list's own web, shared with the list, so it is left open like
                    // the web passed in directly, which the caller supplied.
                    SPWeb web = spList.ParentWeb;
                    // Grab the start time.
                    execData.StartTime = DateTime.Now;
                    queryTable = web.GetSiteData(sqDataQuery);
                    // Grab end time.
                    execData.EndTime = DateTime.Now;
                }
                else if (spWeb != null)
                {
                    // Grab the start time.
                    execData.StartTime = DateTime.Now;
                    queryTable = spWeb.GetSiteData(sqDataQuery);
                    // Grab end time.
                    execData.EndTime = DateTime.Now;
                }

                // Query Report
                this.LogQueryInfo(true);
            }
            else
            {
                SPQuery spQuery = new SPQuery();
                spQuery.Query = this._Query;
                spQuery.ViewFields = this._ViewFields;

                // RecursiveAll makes SPQuery return items inside folders as well as top-level
                // items.
                if (this.cbRecursive.Checked)
                {
                    this._ViewAttributes = "Scope=\"RecursiveAll\"";
                    spQuery.ViewAttributes = this._ViewAttributes;
                }

                execData.StartTime = DateTime.Now;
                SPListItemCollection spListItemCollection = spList.GetItems(spQuery);
                // The null-or-empty check further down covers this path as well as the site-data
                // one.
                queryTable = spListItemCollection.GetDataTable();
                execData.EndTime = DateTime.Now;

                // Query Report
                this.LogQueryInfo(false);
            }

            if (bindGrid)
            {
                // A null or empty table only triggers the no-results message; the grid and the
                // column list keep the previous run's contents.
                if (queryTable != null && queryTable.Rows.Count > 0)
                {
                    gridResults.DataSource = queryTable;
                    lbResults.Text = string.Format(Resource.Message_SearchResults, queryTable.Rows.Count.ToString(), execData.DurationString);
                    checkedlbColumns.Items.Clear();
                    foreach (DataColumn dataColumn in queryTable.Columns)
                    {
                        // The column names listed here become the checkable fields that a linked
                        // child dialog receives.
                        checkedlbColumns.Items.Add(dataColumn.ColumnName);
                    }
                    tabControl.SelectedTab = tpResults;
                }
                else
                    MessageBox.Show(Resource.Message_NoQueryResults);
            }

            // A linked query joins this table after the call, so its run stays started until it ends.
            if (bindGrid)
                this.queryStarted = false;

            // The table is returned even when bound, so ExecuteLinkedQuery can reuse this method
            // unbound.
            return queryTable;
        }

        /// <summary>
        /// Executes the linked query.
        /// </summary>
        /// <param name="spList">The sp list.</param>
        protected void ExecuteLinkedQuery(SPList spList)
        {
            // Without rows in the parent table there is nothing to join, so the call returns
            // without any message.
            if (this._LinkedQueryDataSource != null && this._LinkedQueryDataSource.Rows.Count > 0)
            {
                this.queryStarted = true;
                DataSet tempDataSet = new DataSet();
                DataTable queryTable = new DataTable();
                DataTable resultsTable = new DataTable();
                ExecutionData execData = new ExecutionData();
                // The title is saved here and put back after the join.
                string tempTitle = this.Text;

                // Runs the SharePoint query unbound, so queryStarted stays set for the whole join.
                queryTable = this.ExecuteSimpleQuery(spList, false);

                if (queryTable != null)
                {
                    // Distinct table names keep the two tables apart inside tempDataSet and let
                    // them be looked up by name below.
                    queryTable.TableName = "SharePointDataTable";

                    execData.StartTime = DateTime.Now;
                    // DoEvents lets the form repaint, and lets an OK press set cancelQuery while
                    // the join runs.
                    Application.DoEvents();

                    foreach (string field in this._LinkedQueryFields)
                    {
                        if (this._LinkedQueryDataSource.Columns.Contains(field))
                        {
                            // Adds an alias column only for fields that exist in the linked
                            // source, using the title as a prefix.
                            queryTable.Columns.Add(this._LinkedQueryTitle + field);
                            Application.DoEvents();
                        }
                    }

                    tempDataSet.Tables.Add(queryTable);
                    this._LinkedQueryDataSource.TableName = "LinkedDataTable";
                    // Merge copies the parent's rows into tempDataSet under the name
                    // LinkedDataTable, so the relation is built on that copy. Renaming the source
                    // table first gives the copy this name.
                    tempDataSet.Merge(this._LinkedQueryDataSource);

                    // Each mapping has to name a column present in both tables. The first mapping
                    // with a missing column is reported and ends the loop.
                    foreach (WrapperClasses.MappedFieldWrapper mappedField in listboxMappedFields.Items)
                    {
                        if (queryTable.Columns.Contains(mappedField.DataSourceField) && tempDataSet.Tables["LinkedDataTable"].Columns.Contains(mappedField.LinkedDataSourceField))
                        {
                            // The parent-table option sets the relation's direction. The loop
                            // below walks LinkedDataTable rows, so it reads their child rows or,
                            // when the query table is the parent, their parent rows.
                            if (this._LinkedQueryIsParentTable)
                                tempDataSet.Relations.Add("LinkedRelation", tempDataSet.Tables["LinkedDataTable"].Columns[mappedField.LinkedDataSourceField], queryTable.Columns[mappedField.DataSourceField], false);
                            else
                                tempDataSet.Relations.Add("LinkedRelation", queryTable.Columns[mappedField.DataSourceField], tempDataSet.Tables["LinkedDataTable"].Columns[mappedField.LinkedDataSourceField], false);
                        }
                        else
                        {
                            if (!queryTable.Columns.Contains(mappedField.DataSourceField))
                                MessageBox.Show(string.Format(Resource.Message_ColumnNotFoundInPrimaryDataSource, mappedField.DataSourceField));

                            if (!tempDataSet.Tables["LinkedDataTable"].Columns.Contains(mappedField.LinkedDataSourceField))
                                MessageBox.Show(string.Format(Resource.Message_ColumnNotFoundInLinkedDataSource, mappedField.LinkedDataSourceField));

                            break;
                        }
                    }

                    DataSet mergedDataTable = new DataSet();

                    // Each row of the linked copy is matched to query rows through LinkedRelation.
                    // In both directions, foundRow holds rows of the SharePoint table.
                    foreach (DataRow masterRow in tempDataSet.Tables["LinkedDataTable"].Rows)
                    {
                        Application.DoEvents();

                        // A stop pressed meanwhile ends the join with the rows found so far.
                        if (this.cancelQuery)
                            break;

                        DataRow [] foundRow = this._LinkedQueryIsParentTable ? masterRow.GetChildRows("LinkedRelation") : masterRow.GetParentRows("LinkedRelation");
                        if (foundRow != null && foundRow.Length > 0)
                        {
                            foreach (string field in this._LinkedQueryFields)
                            {
                                if (this._LinkedQueryDataSource.Columns.Contains(field))
                                {
                                    // Writes the linked row's value into the alias column of every
                                    // matching query row. A query row matched by several linked
                                    // rows keeps the value from the last one.
                                    foreach (DataRow row in foundRow)
                                        row[_LinkedQueryTitle + field] = masterRow[field];
                                }

                                Application.DoEvents();
                            }

                            // Only matched query rows reach the result, so unmatched SharePoint
                            // rows are left out. Merging rows into the empty DataSet creates the
                            // table schema on first use.
                            mergedDataTable.Merge(foundRow);
                        }    
                    }
                    
                    execData.EndTime = DateTime.Now;

                    // The first table of the merged set holds the joined rows. With no matches the
                    // set is empty, and resultsTable stays the empty table created above.
                    if (mergedDataTable.Tables.Count > 0)
                        resultsTable = mergedDataTable.Tables[0];

                    if (resultsTable != null && resultsTable.Rows.Count > 0)
                    {
                        gridResults.DataSource = resultsTable;

                        lbResults.Text = string.Format(Resource.Message_SearchResults, resultsTable.Rows.Count.ToString(), execData.DurationString);
                        checkedlbColumns.Items.Clear();
                        foreach (DataColumn dataColumn in resultsTable.Columns)
                        {
                            checkedlbColumns.Items.Add(dataColumn.ColumnName);
                        }
                        tabControl.SelectedTab = tpResults;
                    }
                    else
                        MessageBox.Show(Resource.Message_NoQueryResults);

                    // This cleanup runs only when the SharePoint query returned a table; otherwise
                    // the finally block in HandlebtOKClick resets the flags.
                    this.Text = tempTitle;
                    this.queryStarted = false;
                    this.cancelQuery = false;
                }
            }
        }

        /// <summary>
        /// Executes a simple query
        /// </summary>
        /// <param name="spList">The Sharepoint list to query</param>
        /// <param name="query">The query string</param>
        /// <param name="viewFields">The view field string</param>
        /// <param name="isRecursiveQuery">is this a recursive query?</param>
        /// <param name="executionData">Out param of type ExecutionData, with query execution data</param>
        /// <returns>Returns an SPListItemCollection of queried items</returns>
        public static SPListItemCollection ExecuteSimpleQuery(SPList spList, string query, string viewFields, bool isRecursiveQuery, out ExecutionData executionData)
        {
            // Standalone variant for callers without the form. It touches no UI or flags and
            // records only the timing around GetItems in executionData.
            executionData = new ExecutionData();
            SPQuery spQuery = new SPQuery();
            spQuery.Query = query;
            spQuery.ViewFields = viewFields;

            if (isRecursiveQuery)
                spQuery.ViewAttributes = "Scope=\"RecursiveAll\"";

            // Grab the start time.
            executionData.StartTime = DateTime.Now;

            // Query the list and save the results
            SPListItemCollection spListItemCollection = spList.GetItems(spQuery);

            // Grab the end time.
            executionData.EndTime = DateTime.Now;
            return spListItemCollection;
        }

        /// <summary>
        /// Creates a formatted string with the query info.
        /// </summary>
        protected void LogQueryInfo(bool isCrossSiteQuery)
        {
            // Fills the debug tab with the query parts. Each resource pattern is given the newline
            // first and then the value.
            StringBuilder builder = new StringBuilder();

            // The heading tells site-data runs apart from single-list runs.
            if (isCrossSiteQuery)
            {
                builder.AppendFormat(Resource.Message_QueryResultDebugInfoCrossSite, Environment.NewLine);
            }
            else
            {
                builder.AppendFormat(Resource.Message_QueryResultDebugInfo, Environment.NewLine);
            }

            builder.AppendFormat(Resource.Message_QueryResultDebugInfoQuery, Environment.NewLine, this._Query);
            builder.AppendFormat(Resource.Message_QueryResultDebugInfoFields, Environment.NewLine, this._ViewFields);
            builder.AppendFormat(Resource.Message_QueryResultDebugInfoScope, Environment.NewLine, this._ViewAttributes);
            builder.AppendFormat(Resource.Message_QueryResultDebugInfoWebs, Environment.NewLine, this._Webs);
            builder.AppendFormat(Resource.Message_QueryResultDebugInfoLists, Environment.NewLine, this._Lists);
            tbQueryDebug.Text = builder.ToString();
        }

        #endregion

        #region Linked Query Methods

        /// <summary>
        /// Handles the CheckedChanged event of the cbCalcOuterJoin control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void HandlecbCBJoneCalcOuterJoinCheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the click event for mapping the source query field to the primary query field
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="T:System.EventArgs">EventArgs</see> instance containing the event data</param>
        private void HandleButtonMapFieldClick(object sender, EventArgs e)
        {
            // Needs both a SharePoint field and a linked column selected. The pairing also adds
            // the field to tbViewFields, so the join column comes back in the query results.
            if (this.listMappedDataSourceField.SelectedItem != null && this.listDataSource.SelectedItem != null)
            {
                string internalName = ((WrapperClasses.FieldWrapper)this.listMappedDataSourceField.SelectedItem).Field.InternalName;            
                this.listboxMappedFields.Items.Add(new WrapperClasses.MappedFieldWrapper(internalName, this.listDataSource.Text));
                
                if (tbViewFields.Text.IndexOf(internalName) == -1)
                    this.tbViewFields.Text += string.Format("<FieldRef Name=\"{0}\" />{1}", internalName, Environment.NewLine);
            }
        }

        /// <summary>
        /// Handles the click for removing a field mapping from being included during a linked query execution
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="T:System.EventArgs">EventArgs</see> instance containing the event data</param>
        private void HandleButtonRemoveFieldClick(object sender, EventArgs e)
        {
            // Removes only the selected pairing; the FieldRef it added to tbViewFields stays.
            if (this.listboxMappedFields.SelectedIndex > -1)
                this.listboxMappedFields.Items.RemoveAt(this.listboxMappedFields.SelectedIndex);
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the cbFieldsQuery control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandlecbFieldsSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cbFieldsQuery.SelectedIndex > -1)
            {
                WrapperClasses.FieldWrapper field = (WrapperClasses.FieldWrapper)this.cbFieldsQuery.SelectedItem;
                // Only Choice fields repopulate cbValue, and the cast relies on TypeAsString being
                // "Choice". Clearing cbValue also drops any linked-field entries added at load.
                if (field.Field.TypeAsString == "Choice")
                {
                    this.cbValue.Items.Clear();
                    foreach (string fieldChoiceValue in ((SPFieldChoice)field.Field).Choices)
                    {
                        this.cbValue.Items.Add(fieldChoiceValue);
                    }

                    if (this.cbValue.Items.Count > 0)
                        this.cbValue.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbDisplayName control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void HandlecbDisplayNameCheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds only cbFieldsQuery from the current list or web, so its entries follow the
            // display-name setting; the mapping list is left as it was.
            if (this.cbLists.SelectedItem != null && this.cbLists.SelectedItem is SPList)
            {
                SPList spList = (SPList)this.cbLists.SelectedItem;
                this.cbFieldsQuery.Items.Clear();

                foreach (SPField field in spList.Fields)
                {
                    this.cbFieldsQuery.Items.Add(new WrapperClasses.FieldWrapper(field, cbDisplayName.Checked));
                }

                this.cbFieldsQuery.Sorted = true;
            }
            else if (this.cbWeb.SelectedItem != null && this.cbWeb.SelectedItem is SPWeb)
            {
                SPWeb spWeb = (SPWeb)this.cbWeb.SelectedItem;
                this.cbFieldsQuery.Items.Clear();

                foreach (SPField field in spWeb.AvailableFields)
                {
                    this.cbFieldsQuery.Items.Add(new WrapperClasses.FieldWrapper(field, cbDisplayName.Checked));
                }

                this.cbFieldsQuery.Sorted = true;
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbRecursive control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void HandlecbRecursiveCheckedChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container; child controls are disposed by the base
            // Form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCAMLQueryForm));
            this.lbLists = new System.Windows.Forms.Label();
            this.lbWeb = new System.Windows.Forms.Label();
            this.lbViewFields = new System.Windows.Forms.Label();
            this.cbWeb = new System.Windows.Forms.ComboBox();
            this.cbLists = new System.Windows.Forms.ComboBox();
            this.tbViewFields = new System.Windows.Forms.TextBox();
            this.cbFieldsQuery = new System.Windows.Forms.ComboBox();
            this.btViewField = new System.Windows.Forms.Button();
            this.lbClause = new System.Windows.Forms.Label();
            this.tbQuery = new System.Windows.Forms.TextBox();
            this.btClause = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.gridResults = new System.Windows.Forms.DataGridView();
            this.lbResults = new System.Windows.Forms.Label();
            this.QueryResultsPanel = new System.Windows.Forms.Panel();
            this.cbCalcOuterJoin = new System.Windows.Forms.CheckBox();
            this.lbAliasTable = new System.Windows.Forms.Label();
            this.tbAliasTable = new System.Windows.Forms.TextBox();
            this.checkedlbColumns = new System.Windows.Forms.CheckedListBox();
            this.btLinkedQuery = new System.Windows.Forms.Button();
            this.cbComparison = new System.Windows.Forms.ComboBox();
            this.lbValue = new System.Windows.Forms.Label();
            this.cbSiteDataQuery = new System.Windows.Forms.CheckBox();
            this.cbValue = new System.Windows.Forms.ComboBox();
            this.groupBoxJoinedControls = new System.Windows.Forms.GroupBox();
            this.listboxMappedFields = new System.Windows.Forms.ListBox();
            this.btRemoveField = new System.Windows.Forms.Button();
            this.btAddField = new System.Windows.Forms.Button();
            this.listDataSource = new System.Windows.Forms.ListBox();
            this.listMappedDataSourceField = new System.Windows.Forms.ListBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpResults = new System.Windows.Forms.TabPage();
            this.tpLinkedQuery = new System.Windows.Forms.TabPage();
            this.groupBoxLinkedQuery = new System.Windows.Forms.GroupBox();
            this.cbParentTable = new System.Windows.Forms.CheckBox();
            this.MappingTab = new System.Windows.Forms.TabPage();
            this.QueryDebugTab = new System.Windows.Forms.TabPage();
            this.tbQueryDebug = new System.Windows.Forms.TextBox();
            this.cbDisplayName = new System.Windows.Forms.CheckBox();
            this.cbRecursive = new System.Windows.Forms.CheckBox();
            this.cbWebScope = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.gridResults)).BeginInit();
            this.QueryResultsPanel.SuspendLayout();
            this.groupBoxJoinedControls.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpResults.SuspendLayout();
            this.tpLinkedQuery.SuspendLayout();
            this.groupBoxLinkedQuery.SuspendLayout();
            this.MappingTab.SuspendLayout();
            this.QueryDebugTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbLists
            // 
            this.lbLists.AutoSize = true;
            this.lbLists.Location = new System.Drawing.Point(1, 44);
            this.lbLists.Name = "lbLists";
            this.lbLists.Size = new System.Drawing.Size(28, 13);
            this.lbLists.TabIndex = 0;
            this.lbLists.Text = resources.GetString("lbLists.Text");
            // 
            // lbWeb
            // 
            this.lbWeb.AutoSize = true;
            this.lbWeb.Location = new System.Drawing.Point(1, 17);
            this.lbWeb.Name = "lbWeb";
            this.lbWeb.Size = new System.Drawing.Size(35, 13);
            this.lbWeb.TabIndex = 2;
            this.lbWeb.Text = resources.GetString("lbWeb.Text");
            // 
            // lbViewFields
            // 
            this.lbViewFields.AutoSize = true;
            this.lbViewFields.Location = new System.Drawing.Point(1, 72);
            this.lbViewFields.Name = "lbViewFields";
            this.lbViewFields.Size = new System.Drawing.Size(60, 13);
            this.lbViewFields.TabIndex = 3;
            this.lbViewFields.Text = resources.GetString("lbViewFields.Text");
            // 
            // cbWeb
            // 
            this.cbWeb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbWeb.FormattingEnabled = true;
            this.cbWeb.Items.AddRange(new object[] {
            string.Empty,
            resources.GetString("cbWeb.Items1")});
            this.cbWeb.Location = new System.Drawing.Point(56, 9);
            this.cbWeb.Name = "cbWeb";
            this.cbWeb.Size = new System.Drawing.Size(297, 21);
            this.cbWeb.TabIndex = 0;
            this.cbWeb.SelectedIndexChanged += new System.EventHandler(this.HandleCbWebSelectedIndexChanged);
            // 
            // cbLists
            // 
            this.cbLists.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLists.FormattingEnabled = true;
            this.cbLists.Location = new System.Drawing.Point(56, 36);
            this.cbLists.Name = "cbLists";
            this.cbLists.Size = new System.Drawing.Size(465, 21);
            this.cbLists.TabIndex = 5;
            this.cbLists.SelectedIndexChanged += new System.EventHandler(this.HandlecbListsSelectedIndexChanged);
            // 
            // tbViewFields
            // 
            this.tbViewFields.AcceptsReturn = true;
            this.tbViewFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbViewFields.Location = new System.Drawing.Point(4, 88);
            this.tbViewFields.Multiline = true;
            this.tbViewFields.Name = "tbViewFields";
            this.tbViewFields.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbViewFields.Size = new System.Drawing.Size(205, 87);
            this.tbViewFields.TabIndex = 6;
            this.tbViewFields.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleTextBoxKeyDown);
            // 
            // cbFieldsQuery
            // 
            this.cbFieldsQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFieldsQuery.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFieldsQuery.FormattingEnabled = true;
            this.cbFieldsQuery.Location = new System.Drawing.Point(215, 88);
            this.cbFieldsQuery.Name = "cbFieldsQuery";
            this.cbFieldsQuery.Size = new System.Drawing.Size(306, 21);
            this.cbFieldsQuery.TabIndex = 7;
            this.cbFieldsQuery.SelectedIndexChanged += new System.EventHandler(this.HandlecbFieldsSelectedIndexChanged);
            // 
            // btViewField
            // 
            this.btViewField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btViewField.Location = new System.Drawing.Point(215, 115);
            this.btViewField.Name = "btViewField";
            this.btViewField.Size = new System.Drawing.Size(101, 23);
            this.btViewField.TabIndex = 8;
            this.btViewField.Text = resources.GetString("btViewField.Text");
            this.btViewField.UseVisualStyleBackColor = true;
            this.btViewField.Click += new System.EventHandler(this.HandlebtViewFieldClick);
            // 
            // lbClause
            // 
            this.lbClause.AutoSize = true;
            this.lbClause.Location = new System.Drawing.Point(1, 186);
            this.lbClause.Name = "lbClause";
            this.lbClause.Size = new System.Drawing.Size(35, 13);
            this.lbClause.TabIndex = 9;
            this.lbClause.Text = "Query/Where";
            // 
            // tbQuery
            // 
            this.tbQuery.AcceptsReturn = true;
            this.tbQuery.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbQuery.Location = new System.Drawing.Point(4, 202);
            this.tbQuery.Multiline = true;
            this.tbQuery.Name = "tbQuery";
            this.tbQuery.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbQuery.Size = new System.Drawing.Size(517, 128);
            this.tbQuery.TabIndex = 15;
            this.tbQuery.Text = resources.GetString("tbQuery.Text");
            this.tbQuery.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleTbQueryKeyDown);
            // 
            // btClause
            // 
            this.btClause.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btClause.Location = new System.Drawing.Point(322, 115);
            this.btClause.Name = "btClause";
            this.btClause.Size = new System.Drawing.Size(101, 23);
            this.btClause.TabIndex = 9;
            this.btClause.Text = resources.GetString("btClause.Text");
            this.btClause.UseVisualStyleBackColor = true;
            this.btClause.Click += new System.EventHandler(this.HandlebtClauseClick);
            // 
            // btOK
            // 
            this.btOK.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btOK.Location = new System.Drawing.Point(173, 336);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 16;
            this.btOK.Text = Resource.btKeyBoardText;
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.HandlebtOKClick);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(293, 335);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 17;
            this.btCancel.Text = resources.GetString("btCancel.Text");
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.HandlebtCancelClick);
            // 
            // gridResults
            // 
            this.gridResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridResults.Location = new System.Drawing.Point(1, 22);
            this.gridResults.Name = "gridResults";
            this.gridResults.Size = new System.Drawing.Size(495, 143);
            this.gridResults.TabIndex = 14;
            // 
            // lbResults
            // 
            this.lbResults.AutoSize = true;
            this.lbResults.Location = new System.Drawing.Point(3, 6);
            this.lbResults.Name = "lbResults";
            this.lbResults.Size = new System.Drawing.Size(40, 13);
            this.lbResults.TabIndex = 15;
            this.lbResults.Text = resources.GetString("lbResults.Text");
            // 
            // QueryResultsPanel
            // 
            this.QueryResultsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.QueryResultsPanel.Controls.Add(this.gridResults);
            this.QueryResultsPanel.Controls.Add(this.lbResults);
            this.QueryResultsPanel.Location = new System.Drawing.Point(5, 6);
            this.QueryResultsPanel.Name = "QueryResultsPanel";
            this.QueryResultsPanel.Size = new System.Drawing.Size(501, 168);
            this.QueryResultsPanel.TabIndex = 16;
            // 
            // cbCalcOuterJoin
            // 
            this.cbCalcOuterJoin.AutoSize = true;
            this.cbCalcOuterJoin.Checked = true;
            this.cbCalcOuterJoin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbCalcOuterJoin.Location = new System.Drawing.Point(116, 110);
            this.cbCalcOuterJoin.Name = "cbCalcOuterJoin";
            this.cbCalcOuterJoin.Size = new System.Drawing.Size(87, 17);
            this.cbCalcOuterJoin.TabIndex = 22;
            this.cbCalcOuterJoin.Text = resources.GetString("cbCalcOuterJoin.Text");
            this.cbCalcOuterJoin.UseVisualStyleBackColor = true;
            this.cbCalcOuterJoin.CheckedChanged += new System.EventHandler(this.HandlecbCBJoneCalcOuterJoinCheckedChanged);
            // 
            // lbAliasTable
            // 
            this.lbAliasTable.AutoSize = true;
            this.lbAliasTable.Location = new System.Drawing.Point(17, 87);
            this.lbAliasTable.Name = "lbAliasTable";
            this.lbAliasTable.Size = new System.Drawing.Size(93, 13);
            this.lbAliasTable.TabIndex = 21;
            this.lbAliasTable.Text = resources.GetString("lbAliasTable.Text");
            // 
            // tbAliasTable
            // 
            this.tbAliasTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAliasTable.Location = new System.Drawing.Point(116, 84);
            this.tbAliasTable.Name = "tbAliasTable";
            this.tbAliasTable.Size = new System.Drawing.Size(375, 20);
            this.tbAliasTable.TabIndex = 20;
            this.tbAliasTable.Text = resources.GetString("tbAliasTable.Text");
            // 
            // checkedlbColumns
            // 
            this.checkedlbColumns.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedlbColumns.FormattingEnabled = true;
            this.checkedlbColumns.Location = new System.Drawing.Point(116, 15);
            this.checkedlbColumns.MultiColumn = true;
            this.checkedlbColumns.Name = "checkedlbColumns";
            this.checkedlbColumns.Size = new System.Drawing.Size(375, 64);
            this.checkedlbColumns.TabIndex = 17;
            // 
            // btLinkedQuery
            // 
            this.btLinkedQuery.Location = new System.Drawing.Point(6, 19);
            this.btLinkedQuery.Name = "btLinkedQuery";
            this.btLinkedQuery.Size = new System.Drawing.Size(104, 23);
            this.btLinkedQuery.TabIndex = 16;
            this.btLinkedQuery.Text = resources.GetString("btLinkedQuery.Text");
            this.btLinkedQuery.UseVisualStyleBackColor = true;
            this.btLinkedQuery.Click += new System.EventHandler(this.HandlebtLinkedQueryClick);
            // 
            // cbComparison
            // 
            this.cbComparison.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbComparison.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbComparison.FormattingEnabled = true;
            this.cbComparison.Items.AddRange(new object[] {
            resources.GetString("cbComparison.Items"),
            resources.GetString("cbComparison.Items1"),
            resources.GetString("cbComparison.Items2"),
            resources.GetString("cbComparison.Items3"),
            resources.GetString("cbComparison.Items4"),
            resources.GetString("cbComparison.Items5"),
            resources.GetString("cbComparison.Items6"),
            resources.GetString("cbComparison.Items7"),
            resources.GetString("cbComparison.Items8"),
            resources.GetString("cbComparison.Items9"),
            resources.GetString("cbComparison.Items10")});
            this.cbComparison.Location = new System.Drawing.Point(429, 115);
            this.cbComparison.Name = "cbComparison";
            this.cbComparison.Size = new System.Drawing.Size(92, 21);
            this.cbComparison.TabIndex = 10;
            // 
            // lbValue
            // 
            this.lbValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbValue.AutoSize = true;
            this.lbValue.Location = new System.Drawing.Point(319, 145);
            this.lbValue.Name = "lbValue";
            this.lbValue.Size = new System.Drawing.Size(34, 13);
            this.lbValue.TabIndex = 19;
            this.lbValue.Text = resources.GetString("lbValue.Text");
            // 
            // cbSiteDataQuery
            // 
            this.cbSiteDataQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSiteDataQuery.AutoSize = true;
            this.cbSiteDataQuery.Checked = true;
            this.cbSiteDataQuery.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSiteDataQuery.Location = new System.Drawing.Point(395, 185);
            this.cbSiteDataQuery.Name = "cbSiteDataQuery";
            this.cbSiteDataQuery.Size = new System.Drawing.Size(126, 17);
            this.cbSiteDataQuery.TabIndex = 14;
            this.cbSiteDataQuery.Text = resources.GetString("cbSiteDataQuery.Text");
            this.cbSiteDataQuery.UseVisualStyleBackColor = true;
            // 
            // cbValue
            // 
            this.cbValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbValue.FormattingEnabled = true;
            this.cbValue.Location = new System.Drawing.Point(359, 142);
            this.cbValue.Name = "cbValue";
            this.cbValue.Size = new System.Drawing.Size(162, 21);
            this.cbValue.Sorted = true;
            this.cbValue.TabIndex = 11;
            // 
            // groupBoxJoinedControls
            // 
            this.groupBoxJoinedControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxJoinedControls.Controls.Add(this.listboxMappedFields);
            this.groupBoxJoinedControls.Controls.Add(this.btRemoveField);
            this.groupBoxJoinedControls.Controls.Add(this.btAddField);
            this.groupBoxJoinedControls.Controls.Add(this.listDataSource);
            this.groupBoxJoinedControls.Controls.Add(this.listMappedDataSourceField);
            this.groupBoxJoinedControls.Location = new System.Drawing.Point(4, 3);
            this.groupBoxJoinedControls.Name = "groupBoxJoinedControls";
            this.groupBoxJoinedControls.Size = new System.Drawing.Size(502, 172);
            this.groupBoxJoinedControls.TabIndex = 25;
            this.groupBoxJoinedControls.TabStop = false;
            this.groupBoxJoinedControls.Text = resources.GetString("groupBoxJoinedControls.Text");
            // 
            // listboxMappedFields
            // 
            this.listboxMappedFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listboxMappedFields.FormattingEnabled = true;
            this.listboxMappedFields.Location = new System.Drawing.Point(6, 109);
            this.listboxMappedFields.Name = "listboxMappedFields";
            this.listboxMappedFields.Size = new System.Drawing.Size(490, 56);
            this.listboxMappedFields.TabIndex = 4;
            // 
            // btRemoveField
            // 
            this.btRemoveField.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btRemoveField.Location = new System.Drawing.Point(242, 61);
            this.btRemoveField.Name = "btRemoveField";
            this.btRemoveField.Size = new System.Drawing.Size(26, 23);
            this.btRemoveField.TabIndex = 3;
            this.btRemoveField.Text = resources.GetString("btRemoveField.Text");
            this.btRemoveField.UseVisualStyleBackColor = true;
            this.btRemoveField.Click += new System.EventHandler(this.HandleButtonRemoveFieldClick);
            // 
            // btAddField
            // 
            this.btAddField.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btAddField.Location = new System.Drawing.Point(242, 32);
            this.btAddField.Name = "btAddField";
            this.btAddField.Size = new System.Drawing.Size(26, 23);
            this.btAddField.TabIndex = 2;
            this.btAddField.Text = resources.GetString("btAddField.Text");
            this.btAddField.UseVisualStyleBackColor = true;
            this.btAddField.Click += new System.EventHandler(this.HandleButtonMapFieldClick);
            // 
            // listDataSource
            // 
            this.listDataSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.listDataSource.FormattingEnabled = true;
            this.listDataSource.Location = new System.Drawing.Point(274, 21);
            this.listDataSource.Name = "listDataSource";
            this.listDataSource.Size = new System.Drawing.Size(222, 82);
            this.listDataSource.Sorted = true;
            this.listDataSource.TabIndex = 1;
            // 
            // listMappedDataSourceField
            // 
            this.listMappedDataSourceField.FormattingEnabled = true;
            this.listMappedDataSourceField.Location = new System.Drawing.Point(6, 19);
            this.listMappedDataSourceField.Name = "listMappedDataSourceField";
            this.listMappedDataSourceField.Size = new System.Drawing.Size(230, 82);
            this.listMappedDataSourceField.Sorted = true;
            this.listMappedDataSourceField.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tpResults);
            this.tabControl.Controls.Add(this.tpLinkedQuery);
            this.tabControl.Controls.Add(this.MappingTab);
            this.tabControl.Controls.Add(this.QueryDebugTab);
            this.tabControl.Location = new System.Drawing.Point(4, 364);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(517, 204);
            this.tabControl.TabIndex = 20;
            // 
            // tpResults
            // 
            this.tpResults.Controls.Add(this.QueryResultsPanel);
            this.tpResults.Location = new System.Drawing.Point(4, 22);
            this.tpResults.Name = "tpResults";
            this.tpResults.Padding = new System.Windows.Forms.Padding(3);
            this.tpResults.Size = new System.Drawing.Size(509, 178);
            this.tpResults.TabIndex = 0;
            this.tpResults.Text = resources.GetString("tpResults.Text");
            this.tpResults.UseVisualStyleBackColor = true;
            // 
            // tpLinkedQuery
            // 
            this.tpLinkedQuery.Controls.Add(this.groupBoxLinkedQuery);
            this.tpLinkedQuery.Location = new System.Drawing.Point(4, 22);
            this.tpLinkedQuery.Name = "tpLinkedQuery";
            this.tpLinkedQuery.Padding = new System.Windows.Forms.Padding(3);
            this.tpLinkedQuery.Size = new System.Drawing.Size(509, 178);
            this.tpLinkedQuery.TabIndex = 1;
            this.tpLinkedQuery.Text = resources.GetString("btLinkedQuery.Text");
            this.tpLinkedQuery.UseVisualStyleBackColor = true;
            // 
            // groupBoxLinkedQuery
            // 
            this.groupBoxLinkedQuery.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLinkedQuery.Controls.Add(this.btLinkedQuery);
            this.groupBoxLinkedQuery.Controls.Add(this.cbParentTable);
            this.groupBoxLinkedQuery.Controls.Add(this.tbAliasTable);
            this.groupBoxLinkedQuery.Controls.Add(this.cbCalcOuterJoin);
            this.groupBoxLinkedQuery.Controls.Add(this.checkedlbColumns);
            this.groupBoxLinkedQuery.Controls.Add(this.lbAliasTable);
            this.groupBoxLinkedQuery.Location = new System.Drawing.Point(6, 6);
            this.groupBoxLinkedQuery.Name = "groupBoxLinkedQuery";
            this.groupBoxLinkedQuery.Size = new System.Drawing.Size(497, 166);
            this.groupBoxLinkedQuery.TabIndex = 24;
            this.groupBoxLinkedQuery.TabStop = false;
            this.groupBoxLinkedQuery.Text = resources.GetString("btLinkedQuery.Text");
            // 
            // cbParentTable
            // 
            this.cbParentTable.AutoSize = true;
            this.cbParentTable.Checked = true;
            this.cbParentTable.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbParentTable.Location = new System.Drawing.Point(116, 133);
            this.cbParentTable.Name = "cbParentTable";
            this.cbParentTable.Size = new System.Drawing.Size(98, 17);
            this.cbParentTable.TabIndex = 23;
            this.cbParentTable.Text = resources.GetString("cbParentTable.Text");
            this.cbParentTable.UseVisualStyleBackColor = true;
            // 
            // MappingTab
            // 
            this.MappingTab.Controls.Add(this.groupBoxJoinedControls);
            this.MappingTab.Location = new System.Drawing.Point(4, 22);
            this.MappingTab.Name = Resource.MappingTabNameJoin;
            this.MappingTab.Size = new System.Drawing.Size(509, 178);
            this.MappingTab.TabIndex = 2;
            this.MappingTab.Text = resources.GetString("MappingTab.Text");
            this.MappingTab.UseVisualStyleBackColor = true;
            // 
            // QueryDebugTab
            // 
            this.QueryDebugTab.Controls.Add(this.tbQueryDebug);
            this.QueryDebugTab.Location = new System.Drawing.Point(4, 22);
            this.QueryDebugTab.Name = "QueryDebugTab";
            this.QueryDebugTab.Padding = new System.Windows.Forms.Padding(3);
            this.QueryDebugTab.Size = new System.Drawing.Size(509, 178);
            this.QueryDebugTab.TabIndex = 3;
            this.QueryDebugTab.Text = resources.GetString("QueryDebugTab.Text");
            this.QueryDebugTab.UseVisualStyleBackColor = true;
            // 
            // tbQueryDebug
            // 
            this.tbQueryDebug.Location = new System.Drawing.Point(6, 6);
            this.tbQueryDebug.Multiline = true;
            this.tbQueryDebug.Name = "tbQueryDebug";
            this.tbQueryDebug.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbQueryDebug.Size = new System.Drawing.Size(498, 166);
            this.tbQueryDebug.TabIndex = 0;
            // 
            // cbDisplayName
            // 
            this.cbDisplayName.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cbDisplayName.AutoSize = true;
            this.cbDisplayName.Checked = true;
            this.cbDisplayName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDisplayName.Location = new System.Drawing.Point(215, 185);
            this.cbDisplayName.Name = "cbDisplayName";
            this.cbDisplayName.Size = new System.Drawing.Size(149, 17);
            this.cbDisplayName.TabIndex = 13;
            this.cbDisplayName.Text = resources.GetString("cbDisplayName.Text");
            this.cbDisplayName.UseVisualStyleBackColor = true;
            this.cbDisplayName.CheckedChanged += new System.EventHandler(this.HandlecbDisplayNameCheckedChanged);
            // 
            // cbRecursive
            // 
            this.cbRecursive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbRecursive.AutoSize = true;
            this.cbRecursive.Location = new System.Drawing.Point(395, 168);
            this.cbRecursive.Name = "cbRecursive";
            this.cbRecursive.Size = new System.Drawing.Size(105, 17);
            this.cbRecursive.TabIndex = 12;
            this.cbRecursive.Text = resources.GetString("cbRecursive.Text");
            this.cbRecursive.UseVisualStyleBackColor = true;
            this.cbRecursive.CheckedChanged += new System.EventHandler(this.HandlecbRecursiveCheckedChanged);
            // 
            // cbWebScope
            // 
            this.cbWebScope.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbWebScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWebScope.FormattingEnabled = true;
            this.cbWebScope.Items.AddRange(new object[] {
            resources.GetString("cbWebScope.Items"),
            resources.GetString("cbWebScope.Items1"),
            resources.GetString("cbWebScope.Items2")});
            this.cbWebScope.Location = new System.Drawing.Point(359, 9);
            this.cbWebScope.Name = "cbWebScope";
            this.cbWebScope.Size = new System.Drawing.Size(162, 21);
            this.cbWebScope.TabIndex = 21;
            // 
            // DialogCAMLQueryForm
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(524, 572);
            this.Controls.Add(this.cbWebScope);
            this.Controls.Add(this.cbRecursive);
            this.Controls.Add(this.cbDisplayName);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.cbValue);
            this.Controls.Add(this.cbSiteDataQuery);
            this.Controls.Add(this.lbValue);
            this.Controls.Add(this.cbComparison);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btClause);
            this.Controls.Add(this.tbQuery);
            this.Controls.Add(this.lbClause);
            this.Controls.Add(this.btViewField);
            this.Controls.Add(this.cbFieldsQuery);
            this.Controls.Add(this.tbViewFields);
            this.Controls.Add(this.cbLists);
            this.Controls.Add(this.cbWeb);
            this.Controls.Add(this.lbViewFields);
            this.Controls.Add(this.lbWeb);
            this.Controls.Add(this.lbLists);
            this.Name = "DialogCAMLQueryForm";
            this.Text = "DialogCAMLQueryForm";
            this.Load += new System.EventHandler(this.HandleLoad);
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleFormKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.gridResults)).EndInit();
            this.QueryResultsPanel.ResumeLayout(false);
            this.QueryResultsPanel.PerformLayout();
            this.groupBoxJoinedControls.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tpResults.ResumeLayout(false);
            this.tpLinkedQuery.ResumeLayout(false);
            this.groupBoxLinkedQuery.ResumeLayout(false);
            this.groupBoxLinkedQuery.PerformLayout();
            this.MappingTab.ResumeLayout(false);
            this.QueryDebugTab.ResumeLayout(false);
            this.QueryDebugTab.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbLists;
        private System.Windows.Forms.Label lbWeb;
        private System.Windows.Forms.Label lbViewFields;
        /// <summary>
        /// In web mode this holds SPWeb items. HandlebtOKClick picks between list and web runs by
        /// the type of the selected item.
        /// </summary>
        private System.Windows.Forms.ComboBox cbWeb;
        /// <summary>
        /// Holds SPList items or, in web mode, list-type names as plain strings.
        /// </summary>
        private System.Windows.Forms.ComboBox cbLists;
        private System.Windows.Forms.TextBox tbViewFields;
        private System.Windows.Forms.ComboBox cbFieldsQuery;
        private System.Windows.Forms.Button btViewField;
        private System.Windows.Forms.Label lbClause;
        /// <summary>
        /// Editable CAML; HandlebtClauseClick inserts new clauses before its &lt;/Where&gt;.
        /// </summary>
        private System.Windows.Forms.TextBox tbQuery;
        private System.Windows.Forms.Button btClause;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.DataGridView gridResults;
        private System.Windows.Forms.Label lbResults;
        private System.Windows.Forms.Panel QueryResultsPanel;
        private System.Windows.Forms.Button btLinkedQuery;
        /// <summary>
        /// Filled with result column names; the checked ones are passed to a linked child dialog.
        /// </summary>
        private System.Windows.Forms.CheckedListBox checkedlbColumns;
        /// <summary>
        /// Each item is parsed in HandlebtClauseClick for the operator between ":" and "]".
        /// </summary>
        private System.Windows.Forms.ComboBox cbComparison;
        private System.Windows.Forms.Label lbValue;
        private System.Windows.Forms.Label lbAliasTable;
        private System.Windows.Forms.TextBox tbAliasTable;
        private System.Windows.Forms.CheckBox cbCalcOuterJoin;
        /// <summary>
        /// Its checked state selects SPSiteDataQuery over SPQuery at run time.
        /// </summary>
        private System.Windows.Forms.CheckBox cbSiteDataQuery;
        private System.Windows.Forms.ComboBox cbValue;
        private System.Windows.Forms.GroupBox groupBoxJoinedControls;
        private System.Windows.Forms.ListBox listDataSource;
        private System.Windows.Forms.ListBox listMappedDataSourceField;
        private System.Windows.Forms.Button btRemoveField;
        private System.Windows.Forms.Button btAddField;
        /// <summary>
        /// Holds the MappedFieldWrapper pairings that ExecuteLinkedQuery turns into a relation.
        /// </summary>
        private System.Windows.Forms.ListBox listboxMappedFields;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpResults;
        private System.Windows.Forms.TabPage tpLinkedQuery;
        private System.Windows.Forms.TabPage MappingTab;
        private System.Windows.Forms.CheckBox cbParentTable;
        private System.Windows.Forms.CheckBox cbDisplayName;
        private System.Windows.Forms.CheckBox cbRecursive;
        private System.Windows.Forms.GroupBox groupBoxLinkedQuery;
        /// <summary>
        /// Its text becomes the Webs value of a site-data query.
        /// </summary>
        private System.Windows.Forms.ComboBox cbWebScope;
        private System.Windows.Forms.TabPage QueryDebugTab;
        /// <summary>
        /// Shows the report written by LogQueryInfo after each run.
        /// </summary>
        private System.Windows.Forms.TextBox tbQueryDebug;

        #endregion

        #region Enums

        /// <summary>
        /// Indicates the SPQuery type
        /// </summary>
        public enum QueryTypeEnum
        {
            /// <summary>
            /// Standard SPQuery
            /// </summary>
            SPQuery = 0,

            /// <summary>
            /// SPSiteDataQuery query
            /// </summary>
            SPSiteDataQuery = 1
        }

        #endregion
    }
}
