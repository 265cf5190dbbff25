/*
 * Collects field and value pairs in a table and writes them to one SharePoint list item, to many
 * existing items of a list, or to a number of new items. The Load handler chooses the mode from
 * the properties the caller set. In batch update without ids it first asks the query dialog for a
 * CAML query. btnAdd_Click fills the table, and btnCommit_Click passes it to SaveItem, UpdateItems
 * or CreateItems. SaveItem converts each row by its hidden type column, then checks out, saves,
 * checks in and approves as the controls say; UpdateItems either calls SaveItem per item or sends
 * one CAML batch per page through CommandChangeClause and ProcessBatchData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using WrapperClasses;

namespace MOSSControls
{
    /// <summary>
    /// Callers set Item for a single edit, or List with IsBatchUpdate or IsBatchCreate (and
    /// optionally Ids) before showing the form, because the Load handler reads them once to build
    /// the field list and enable controls.
    /// </summary>
    public class DialogEditItemForm : Form
    {
        /// <summary>
        /// Copied from the query dialog; when true UpdateItems sets the RecursiveAll scope so the
        /// query also reaches items inside folders.
        /// </summary>
        protected bool isRecursiveQuery = false;
        private SPListItem _Item;
        public SPListItem Item
        {
            get { return _Item; }
            set { _Item = value; }
        }
        private SPList list;
        public SPList List
        {
            get { return list; }
            set { list = value; }
        }
        private bool bUpdate;
        public bool IsBatchUpdate
        {
            get { return bUpdate; }
            set { bUpdate = value; }
        }
        /// <summary>
        /// If both batch flags are set, Load runs the update query prompt and the create setup, but
        /// btnCommit_Click checks update first and so runs UpdateItems.
        /// </summary>
        private bool bCreate;
        public bool IsBatchCreate
        {
            get { return bCreate; }
            set { bCreate = value; }
        }

        /// <summary>
        /// In batch update a non-empty array is processed directly, the query dialog is skipped and
        /// query stays null.
        /// </summary>
        private int[] _Ids;
        public int[] Ids
        {
            get { return _Ids; }
            set { _Ids = value; }
        }

        private List<FieldValueWrapper> wrapperList = new List<FieldValueWrapper>();
        /// <summary>
        /// Pending edits, one row per field with name, value and hidden type columns; SaveItem and
        /// CommandChangeClause read only these rows, so nothing is written until btnAdd_Click has
        /// added at least one.
        /// </summary>
        private DataTable dTable = new DataTable();
        /// <summary>
        /// CAML text from the query dialog, used as the SPQuery in UpdateItems when no ids are
        /// given.
        /// </summary>
        private string query = null;
        /// <summary>
        /// Flag toggled by hadnleSelection so that select-all happens on alternate calls.
        /// </summary>
        protected bool isTextSelected = false;

        private IContainer components = null;
        private ComboBox cmbFields;
        private Label lblField;
        private Label lblType;
        private TextBox txtValue;
        private Button btnCommit;
        private Button btnCancel;
        private CheckBox chbInvisibleFields;
        private RadioButton rbOverwriteLatestVersion;
        private Panel pnlBatchMode;
        private RadioButton rbUpdateOverwriteVersion;
        private RadioButton rbUpdateVersion;
        private RadioButton rbIncrementMinor;
        private Button btnAdd;
        private DataGridView gridView;
        private CheckBox chbLimitValue;
        private TextBox numRowLimit;
        private Label lblUpdPartition;
        private CheckBox chbUpdByPartionsCondition;
        private CheckBox chbApproveAll;
        private TextBox txtApproveComment;
        private Label lblApproveComment;
        private GroupBox progPnlWrapper;
        private Label lblProgress;
        private ProgressBar progressBar;
        private CheckBox chbCheckOut;
        private Label lblCheckInComment;
        private TextBox txtCheckInComment;
        private ComboBox cmbCheckInType;

        public DialogEditItemForm()
        {
            InitializeComponent();
        }

        private void DialogEditItemForm_Load(object sender, EventArgs e)
        {
            // Batch modes need List; otherwise the form falls back to the single Item, and with
            // neither the field list stays empty.
            if ((IsBatchUpdate || IsBatchCreate) && list != null)
            {
                if (IsBatchUpdate)
                {
                    // With no ids the user builds a query that is not executed here and is limited
                    // to this list; cancelling that dialog closes this form.
                    if (Ids == null || Ids.Length <= 0)
                    {
                        DialogCAMLQueryForm dlg = new DialogCAMLQueryForm();
                        dlg.ExecuteQuery = false;
                        dlg.SPLists.Add(list);
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                        {
                            query = dlg.Query;
                            isRecursiveQuery = dlg.IsRecursiveQuery;
                            dlg.Close();
                        }
                        else
                            this.Close();
                    }
                }
                // The wrapper gets the current state of chbInvisibleFields, which the designer
                // starts checked.
                foreach (SPField field in list.Fields)
                    cmbFields.Items.Add(new FieldWrapper(field, chbInvisibleFields.Checked));
                cmbFields.Sorted = true;
                chbLimitValue.Checked = true;
                // Approval is preselected only when the list uses content approval.
                chbApproveAll.Checked = list.EnableModeration;
                cmbCheckInType.SelectedIndex = 0; 

                // Create mode forces rbUpdateVersion inside the disabled panel so SaveItem calls
                // Update on every new item, and reuses numRowLimit as the number of items to
                // create, with its label changed to match.
                if (IsBatchCreate)
                {
                    pnlBatchMode.Enabled = false;
                    chbApproveAll.Enabled = false;
                    txtApproveComment.Enabled = false;
                    rbUpdateVersion.Checked = true;
                    chbLimitValue.Checked = true;
                    chbLimitValue.Enabled = false;
                    chbCheckOut.Checked = false;
                    chbCheckOut.Enabled = false;
                    numRowLimit.Enabled = true;
                    lblUpdPartition.Text = Resources.Resources.FormField_Multiplers;
                    txtValue.Text = String.Format("{0}", Environment.NewLine);
                }
                else
                {
                    // Check-out uses item.File in SaveItem, so it is offered only for document
                    // libraries.
                    chbCheckOut.Checked = false;
                    chbCheckOut.Enabled = false;
                    if (list.BaseType == SPBaseType.DocumentLibrary)
                    {
                        chbCheckOut.Enabled = true;
                    }
                }
            }
            else
            {
                if (Item != null)
                {
                    foreach (SPField field in Item.ParentList.Fields)
                        cmbFields.Items.Add(new FieldWrapper(field, chbInvisibleFields.Checked));
                    cmbFields.Sorted = true;
                    chbApproveAll.Checked = Item.ParentList.EnableModeration;
                    chbCheckOut.Enabled = Item.ParentList.BaseType == SPBaseType.DocumentLibrary;
                }
            }
            // The type column is hidden from the user but decides how SaveItem and
            // CommandChangeClause convert the value text.
            dTable.Columns.Add(Resources.Resources.GridView_FieldName, typeof(string));
            dTable.Columns.Add(Resources.Resources.GridView_Value, typeof(string));
            dTable.Columns.Add(Resources.Resources.GridView_Type, typeof(string));
            gridView.DataSource = dTable;

            // The name and value columns each get half the client width less 20 pixels; for a
            // client width of 500 each column is 230 wide.
            gridView.Columns[Resources.Resources.GridView_FieldName].Width =
                Convert.ToInt32(gridView.ClientSize.Width / 2) - 20;
            gridView.Columns[Resources.Resources.GridView_Value].Width =
                gridView.Columns[Resources.Resources.GridView_FieldName].Width;
            gridView.Columns[Resources.Resources.GridView_Type].Visible = false;

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// An empty table saves nothing but still closes the form. Any exception is shown and
        /// leaves the form open with its table intact; CreateItems shows its own errors, so the
        /// form closes after a failed create.
        /// </summary>
        private void btnCommit_Click(object sender, EventArgs e)
        {
            try
            {
                if (dTable != null && dTable.Rows.Count > 0)
                {
                    if (IsBatchUpdate && list != null)
                    {
                        UpdateItems();
                    }
                    else if (IsBatchCreate && list != null)
                    {
                        CreateItems();
                    }
                    else if (Item != null)
                    {
                        if (SaveItem(Item))
                            MessageBox.Show(Resources.Resources.Action_ItemSaveSuccess);
                    }
                }
                Close();
            }
            catch (Exception excep)
            {
                MessageBox.Show(excep.ToString());
            }
        }

        /// <summary>
        /// In single-item mode the current value is read by field title and shown for editing; in
        /// batch modes only the field type is shown and the value box is cleared. A failing read
        /// clears both and shows the not-wrapper label.
        /// </summary>
        private void cmbFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbFields.SelectedItem != null)
            {
                try
                {
                    object field_val = null;
                    if (Item != null)
                        field_val = Item[((WrapperClasses.FieldWrapper)cmbFields.SelectedItem).Field.Title];
                    else
                        lblType.Text = String.Format(Resources.Resources.Type_ValueWrapper, ((WrapperClasses.FieldWrapper)cmbFields.SelectedItem).Field.TypeAsString);

                    if (field_val != null)
                    {
                        txtValue.Text = field_val.ToString();
                        lblType.Text = String.Format(Resources.Resources.Type_ValueWrapper, ((WrapperClasses.FieldWrapper)cmbFields.SelectedItem).Field.TypeAsString);
                    }
                    else
                    {
                        txtValue.Text = String.Empty;
                        // With a single item and an empty value the type label is cleared, while
                        // batch modes keep the type label set above.
                        if (Item != null)
                            lblType.Text = String.Empty;
                    }
                }
                catch (Exception)
                {
                    txtValue.Text = String.Empty;
                    lblType.Text = Resources.Resources.Type_NotWrapper;
                }
            }
            else
            {
                txtValue.Text = String.Empty;
                lblType.Text = Resources.Resources.Type_NotWrapper;
            }
        }
        #region Handlers
        /// <summary>
        /// Rebuilds the field list with the same mode rules as Load, so the new visibility setting
        /// reaches every wrapper.
        /// </summary>
        private void chbInvisibleFields_CheckedChanged(object sender, EventArgs e)
        {
            cmbFields.Items.Clear();

            if ((IsBatchUpdate || IsBatchCreate) && list != null)
                foreach (SPField field in list.Fields)
                    cmbFields.Items.Add(new FieldWrapper(field, chbInvisibleFields.Checked));
            else if (Item != null)
                foreach (SPField field in Item.ParentList.Fields)
                    cmbFields.Items.Add(new FieldWrapper(field, chbInvisibleFields.Checked));
            cmbFields.Sorted = true;
        }
        /// <summary>
        /// Batch update keys rows by InternalName because CommandChangeClause places the name into
        /// the batch command; the other modes key by Title for the item indexer.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (cmbFields.SelectedItem != null)
            {
                string fieldName = ((WrapperClasses.FieldWrapper)cmbFields.SelectedItem).Field.Title;
                if (IsBatchUpdate)
                    fieldName = ((WrapperClasses.FieldWrapper)cmbFields.SelectedItem).Field.InternalName;

                // Apostrophes are doubled for the filter syntax, so a name such as Bob's is
                // matched as 'Bob''s'.
                DataRow[] rows = dTable.Select(String.Format("{0} = '{1}'", Resources.Resources.GridView_FieldName, fieldName.Replace("'", "''")));
                DataRow row = null;
                // A field added twice overwrites the value of its existing row instead of adding a
                // duplicate; the type column keeps the value from the first add.
                if (rows != null && rows.Length > 0)
                {
                    row = rows[0];
                    row[Resources.Resources.GridView_FieldName] = fieldName;
                    row[Resources.Resources.GridView_Value] = txtValue.Text;
                    row.AcceptChanges();
                }
                else
                {
                    row = dTable.NewRow();
                    row[Resources.Resources.GridView_FieldName] = fieldName;
                    row[Resources.Resources.GridView_Value] = txtValue.Text;
                    row[Resources.Resources.GridView_Type] = ((WrapperClasses.FieldWrapper)cmbFields.SelectedItem).Field.TypeAsString;
                    dTable.Rows.Add(row);
                }
            }
        }
        /// <summary>
        /// Only batch update ties the row limit and batch option to this box; create mode keeps
        /// numRowLimit enabled as the item count.
        /// </summary>
        private void chbLimitValue_CheckedChanged(object sender, EventArgs e)
        {
            if (IsBatchUpdate)
            {
                numRowLimit.Enabled = chbLimitValue.Checked;
                chbUpdByPartionsCondition.Enabled = chbLimitValue.Checked;
            }
        }
        /// <summary>
        /// The batch command path never reaches SaveItem's version choice, so the version panel is
        /// disabled while it is checked.
        /// </summary>
        private void chbUpdByPartionsCondition_CheckedChanged(object sender, EventArgs e)
        {
            if (IsBatchUpdate)
                pnlBatchMode.Enabled = !chbUpdByPartionsCondition.Checked;
        }

        private void chbApproveAll_CheckedChanged(object sender, EventArgs e)
        {
            txtApproveComment.Enabled = chbApproveAll.Checked;
        }
        #endregion
        #region Methods

        /// <summary>
        /// A position of -1 turns off the sequential tag replacement in the overload below.
        /// </summary>
        private bool SaveItem(SPListItem item) { return SaveItem(item, -1, false); }

        /// <summary>
        /// Each table row is converted by its type and assigned; the result is true when one of the
        /// four version buttons is checked, which the designer and create mode ensure. Parse
        /// failures for dates and yes/no values throw to the caller.
        /// </summary>
        private bool SaveItem(SPListItem item, int pos, bool shouldParse)
        {
            bool bOk = false;
            foreach (DataRow row in dTable.Rows)
            {
                string fieldType = row[Resources.Resources.GridView_Type] as string;
                if (fieldType == Resources.Resources.DateTime)
                {
                    if (row[Resources.Resources.GridView_Value] != null)
                        item[row[Resources.Resources.GridView_FieldName] as string] =
                            DateTime.Parse(row[Resources.Resources.GridView_Value] as string);
                    else
                        item[row[Resources.Resources.GridView_FieldName] as string] = null;
                }
                else if (fieldType == Resources.Resources.Number)
                {
                    if (row[Resources.Resources.GridView_Value] != null)
                    {
                        // A value containing the RandomMultipler marker stores a random
                        // non-negative integer instead of the text.
                        if (row[Resources.Resources.GridView_Value].ToString().IndexOf(Resources.Resources.RandomMultipler) > -1)
                        {
                            // The seed comes from a new GUID, so rapid saves still get different
                            // seeds and numbers.
                            Random rnd = new Random(Guid.NewGuid().GetHashCode());
                            item[row[Resources.Resources.GridView_FieldName] as string] = rnd.Next();
                        }
                        else
                        {
                            int number = 0;
                            // Text that does not parse as an integer leaves the field unchanged.
                            if (int.TryParse(row[Resources.Resources.GridView_Value] as string, out number))
                                item[row[Resources.Resources.GridView_FieldName] as string] = number;
                        }
                    }
                    else
                        item[row[Resources.Resources.GridView_FieldName] as string] = null;
                }
                else if (fieldType == Resources.Resources.YesNo)
                {
                    // Boolean.Parse accepts only true or false in any case, so other text throws a
                    // FormatException.
                    item[row[Resources.Resources.GridView_FieldName] as string] =
                        Boolean.Parse(row[Resources.Resources.GridView_Value] as string);
                }
                else if (fieldType == Resources.Resources.People)
                {
                    if (row[Resources.Resources.GridView_Value] != null)
                    {
                        // EnsureUser resolves the login name to a site user, adding it to the web
                        // when it is not yet there.
                        SPUser user = item.Web.EnsureUser(row[Resources.Resources.GridView_Value] as string);
                        item[row[Resources.Resources.GridView_FieldName] as string] = user;
                    }
                    else
                        item[row[Resources.Resources.GridView_FieldName] as string] = null;
                }
                else
                {
                    if (row[Resources.Resources.GridView_Value] != null)
                    {
                        // When a position is given, every occurrence of SequentialPartitionTag is
                        // replaced by it; a value of Doc followed by the tag becomes Doc4 for
                        // position 4.
                        if (pos > -1 && row[Resources.Resources.GridView_Value].ToString().IndexOf(Resources.Resources.SequentialPartitionTag) > -1)
                        {
                            item[row[Resources.Resources.GridView_FieldName] as string] = (row[Resources.Resources.GridView_Value] as string).Replace(Resources.Resources.SequentialPartitionTag, pos.ToString());
                        }
                        else
                            item[row[Resources.Resources.GridView_FieldName] as string] =
                                (row[Resources.Resources.GridView_Value] as string);
                    }
                    else
                        item[row[Resources.Resources.GridView_FieldName] as string] =
                            (row[Resources.Resources.GridView_Value] as string);
                }

            }
            #region Check Out
            // An already checked-out file is left as it is, and the check-in block below still
            // runs for it.
            if (chbCheckOut.Checked)
            {
                if (item.File.CheckOutStatus == SPFile.SPCheckOutStatus.None)
                {
                    item.File.CheckOut();
                }
            }
            #endregion
            #region Update Methods
            // SystemUpdate(false) saves without a new version or changes to the modified fields,
            // SystemUpdate(true) saves silently with a new version, Update creates a normal new
            // version, and UpdateOverwriteVersion replaces the current version.
            if (rbOverwriteLatestVersion.Checked)
            {
                item.SystemUpdate(false);
                bOk = true;
            }
            else if (rbIncrementMinor.Checked)
            {
                item.SystemUpdate(true);
                bOk = true;
            }
            else if (rbUpdateVersion.Checked)
            {
                item.Update();
                bOk = true;
            }
            else if (rbUpdateOverwriteVersion.Checked)
            {
                item.UpdateOverwriteVersion();
                bOk = true;
            }
            #endregion
            #region Check In
            // Check-in runs after the save so the new field values are included, using the comment
            // box text and the type chosen in cmbCheckInType.
            if (chbCheckOut.Checked)
            {
                if (item.File.CheckOutStatus != SPFile.SPCheckOutStatus.None)
                {
                    if (cmbCheckInType.SelectedItem as string == Resources.Resources.MinorVersion)
                        item.File.CheckIn(txtCheckInComment.Text, SPCheckinType.MajorCheckIn);
                    else
                        item.File.CheckIn(txtCheckInComment.Text, SPCheckinType.MinorCheckIn);
                }
            }
            #endregion
            #region Moderation
            // Only items in Pending or Draft state are approved, and only when the list has
            // moderation on.
            if (chbApproveAll.Checked && item.ParentList.EnableModeration)
            {
                if (item.ModerationInformation.Status == SPModerationStatusType.Pending ||
                    item.ModerationInformation.Status == SPModerationStatusType.Draft)
                    ApproveItem(item);
            }
            #endregion
            return bOk;
        }

        /// <summary>
        /// A document is approved through its file. A list item has no file, so its moderation
        /// status is set and the item saved.
        /// </summary>
        private void ApproveItem(SPListItem item)
        {
            if (item.File != null)
                item.File.Approve(txtApproveComment.Text);
            else
            {
                item.ModerationInformation.Status = SPModerationStatusType.Approved;
                item.ModerationInformation.Comment = txtApproveComment.Text;
                item.Update();
            }
        }

        /// <summary>
        /// Items come either from Ids in one pass or from the query page by page, and are written
        /// either one by one through SaveItem or as one batch command per pass. The returned text
        /// is the batch results appended together, empty on the SaveItem path; the count is shown
        /// to the user.
        /// </summary>
        private string UpdateItems()
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbResult = new StringBuilder();

            string command = String.Empty;
            DateTime start = DateTime.Now;

            int count = 0;

            string methodTemplate = Resources.Resources.Method_CAMLQueryTemplate;
            string updateTemplate = Resources.Resources.Method_CreateCAMLUpdateTemplate;

            using (SPWeb web = list.ParentWeb)
            {
                string listId = list.ID.ToString();
                SPQuery spQuery = new SPQuery();
                #region Preparing query
                spQuery.Query = query;
                if (isRecursiveQuery)
                    spQuery.ViewAttributes = "Scope=\"RecursiveAll\"";
                // The row limit sets the page size; text that is not an unsigned number throws and
                // is shown by btnCommit_Click.
                spQuery.RowLimit = uint.Parse(numRowLimit.Text);
                #endregion
                // The Ids branch never sets ListItemCollectionPosition, so with ids the loop runs
                // once.
                do
                {
                    // Cleared each pass so a batch command holds only the current page's methods.
                    sb.Length = 0;
                    SPListItemCollection items = null;
                    if (Ids != null && Ids.Length > 0)
                    {
                        for (int i = 0; i < Ids.Length; i++)
                        {
                            if (chbUpdByPartionsCondition.Checked)
                            {
                                string updates = CommandChangeClause(Ids[i]);
                                sb.AppendFormat(methodTemplate, Ids[i], listId, updates);
                                count++;
                            }
                            else
                            {
                                if (SaveItem(list.GetItemById(Ids[i])))
                                    count++;
                            }
                        }
                        if (chbUpdByPartionsCondition.Checked)
                        {
                            command = String.Format(updateTemplate, sb.ToString());
                            string xmlResult = web.ProcessBatchData(command);
                            sbResult.AppendFormat(xmlResult, new object[] { });
                        }
                    }                    
                    else
                    {
                        items = list.GetItems(spQuery);
                        // Items are walked from last to first within the page.
                        for (int i = items.Count - 1; i >= 0; i--)
                        {
                            if (chbUpdByPartionsCondition.Checked)
                            {
                                string updates = CommandChangeClause(items[i].ID);
                                sb.AppendFormat(methodTemplate, items[i].ID, listId, updates);
                                count++;
                            }
                            else
                            {
                                if (SaveItem(items[i]))
                                    count++;
                            }
                        }
                        if (chbUpdByPartionsCondition.Checked)
                        {
                            command = String.Format(updateTemplate, sb.ToString());
                            string xmlResult = web.ProcessBatchData(command);
                            sbResult.AppendFormat(xmlResult, new object[] { });
                        }
                        #region Moderation
                        // On the batch path SaveItem never runs, so this loop is the only approval
                        // step for queried items; it checks each item's moderation status and
                        // approves Pending and Draft ones.
                        if (chbApproveAll.Checked && list.EnableModeration)
                        {
                            for (int i = 0; i < items.Count; i++)
                            {
                                if (items[i].ModerationInformation.Status == SPModerationStatusType.Pending ||
                                    items[i].ModerationInformation.Status == SPModerationStatusType.Draft)
                                {
                                    ApproveItem(items[i]);
                                }
                            }
                        }
                        #endregion
                        // The next page position is null after the last page, which ends the loop;
                        // 250 matching items with a limit of 100 give pages of 100, 100 and 50.
                        spQuery.ListItemCollectionPosition = items.ListItemCollectionPosition;
                    }
                }
                while (spQuery.ListItemCollectionPosition != null);
            }
            MessageBox.Show(String.Format(Resources.Resources.Action_ItemsModified, count));

            return sbResult.ToString();
        }

        /// <summary>
        /// Builds one item's part of the batch command: the ID wrapper, then one assignment per row
        /// with the value in batch text form, ISO 8601 for dates, integer text for numbers and 1 or
        /// 0 for yes/no. Unlike SaveItem, a number that does not parse throws here, and people
        /// values are sent as raw text.
        /// </summary>
        private string CommandChangeClause(int id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(Resources.Resources.ValueWrapper_ID, id);
            foreach (DataRow row in dTable.Rows)
            {
                string val = null;
                string fieldType = row[Resources.Resources.GridView_Type] as string;
                if (fieldType == Resources.Resources.DateTime)
                {
                    val = SPUtility.CreateISO8601DateTimeFromSystemDateTime(
                        DateTime.Parse(row[Resources.Resources.GridView_Value] as string));
                }
                else if (fieldType == Resources.Resources.Number)
                {
                    val = int.Parse(row[Resources.Resources.GridView_Value] as string).ToString();
                }
                else if (fieldType == Resources.Resources.YesNo)
                {
                    val = Boolean.Parse(row[Resources.Resources.GridView_Value] as string) ? "1" : "0";
                }
                else
                {
                    val = row[Resources.Resources.GridView_Value] as string;
                }
                string attr = row[Resources.Resources.GridView_FieldName] as string;
                attr.ToLower();
                // The column reference is the Columns prefix followed by the row's field name,
                // which batch update stores as InternalName.
                attr = Resources.Resources.Columns + attr;
                // The value is XML-escaped because it is embedded in the batch command text, e.g.
                // "a<b" becomes "a&lt;b".
                sb.AppendFormat(Resources.Resources.ValueWrapper_Assign, System.Security.SecurityElement.Escape(val), attr);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the item count from numRowLimit and does nothing when it is zero or not a number.
        /// The progress panel is shown and both buttons disabled while items are added; DoEvents
        /// lets the form repaint, and the finally block always restores the panel and buttons.
        /// </summary>
        private void CreateItems()
        {
            try
            {
                int count = 0;
                int.TryParse(numRowLimit.Text, out count);
                if (count > 0)
                {
                    progressBar.Minimum = 0;
                    progressBar.Maximum = count;
                    lblProgress.Text = String.Empty;
                    progPnlWrapper.BringToFront();
                    progPnlWrapper.Visible = true;
                    btnCommit.Enabled = false;
                    btnCancel.Enabled = false;
                    Application.DoEvents();
                    using (SPWeb web = list.ParentWeb)
                    {
                        SPQuery query = new SPQuery();
                        query.Query = Resources.Resources.Method_MaxIdCAMLQuery;
                        // New items are added through the collection returned by the MaxId query,
                        // not by list.AddItem.
                        SPListItemCollection items = list.GetItems(query);
                        for (int i = 0; i < count; i++)
                        {
                            // The collection is fetched again at i = 1000, 2000 and so on;
                            // creating 2500 items fetches it at 0, 1000 and 2000.
                            if (i >= 1000 && i % 1000 == 0)
                                items = list.GetItems(query);
                            SPListItem item = items.Add();
                            // The loop index is the position, so sequential tags number the new
                            // items from 0 up to count - 1.
                            SaveItem(item, i, true);
                            // Maximum equals count, so the bar is full after the last item.
                            progressBar.Value += 1;
                            lblProgress.Text = String.Format(Resources.Resources.Prog_Creation, progressBar.Value, count);
                            Application.DoEvents();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString());
            }
            finally
            {
                progPnlWrapper.Visible = false;
                progPnlWrapper.SendToBack();
                btnCommit.Enabled = true;
                btnCancel.Enabled = true;
            }
        }
        #endregion
        private void txtValue_MouseClick(object sender, MouseEventArgs e)
        {
            // A mouse click into the box first raises Enter, which selects all and sets the flag,
            // and then this call, which only clears it.
            hadnleSelection();
        }

        private void txtValue_Enter(object sender, EventArgs e)
        {
            hadnleSelection();
        }

        /// <summary>
        /// When the flag is clear, selects all text and sets it; otherwise it only clears the flag,
        /// so the next call selects again.
        /// </summary>
        private void hadnleSelection()
        {
            if (!isTextSelected)
            {
                txtValue.SelectAll();
                isTextSelected = true;
            }
            else
                isTextSelected = false;
        }

        /// <summary>
        /// Check-out happens only in SaveItem, so checking it turns off the batch command path and
        /// row limit and enables the check-in type and comment; unchecking reverses that.
        /// </summary>
        private void chbCheckOut_CheckedChanged(object sender, EventArgs e)
        {
            if (chbCheckOut.Checked)
            {
                numRowLimit.Enabled = false;
                chbUpdByPartionsCondition.Checked = false;
                chbUpdByPartionsCondition.Enabled = false;
                cmbCheckInType.Enabled = true;
                txtCheckInComment.Enabled = true;
            }
            else
            {
                numRowLimit.Enabled = true;
                chbUpdByPartionsCondition.Enabled = true;
                cmbCheckInType.Enabled = false;
                txtCheckInComment.Enabled = false;
            }
        }

        /// <summary>
        /// Releases the designer container's components before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires their events. It sets the defaults the rest
        /// of the form relies on: hidden fields shown, overwrite latest version selected, approval
        /// checked, row limit 100, limit and batch boxes disabled until Load enables them, and the
        /// progress panel hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbFields = new System.Windows.Forms.ComboBox();
            this.lblField = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.btnCommit = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chbInvisibleFields = new System.Windows.Forms.CheckBox();
            this.rbOverwriteLatestVersion = new System.Windows.Forms.RadioButton();
            this.pnlBatchMode = new System.Windows.Forms.Panel();
            this.rbUpdateOverwriteVersion = new System.Windows.Forms.RadioButton();
            this.rbUpdateVersion = new System.Windows.Forms.RadioButton();
            this.rbIncrementMinor = new System.Windows.Forms.RadioButton();
            this.btnAdd = new System.Windows.Forms.Button();
            this.gridView = new System.Windows.Forms.DataGridView();
            this.chbLimitValue = new System.Windows.Forms.CheckBox();
            this.numRowLimit = new System.Windows.Forms.TextBox();
            this.lblUpdPartition = new System.Windows.Forms.Label();
            this.chbUpdByPartionsCondition = new System.Windows.Forms.CheckBox();
            this.chbApproveAll = new System.Windows.Forms.CheckBox();
            this.txtApproveComment = new System.Windows.Forms.TextBox();
            this.lblApproveComment = new System.Windows.Forms.Label();
            this.progPnlWrapper = new System.Windows.Forms.GroupBox();
            this.lblProgress = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.chbCheckOut = new System.Windows.Forms.CheckBox();
            this.lblCheckInComment = new System.Windows.Forms.Label();
            this.txtCheckInComment = new System.Windows.Forms.TextBox();
            this.cmbCheckInType = new System.Windows.Forms.ComboBox();
            this.pnlBatchMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.progPnlWrapper.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbFields
            // 
            this.cmbFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFields.FormattingEnabled = true;
            this.cmbFields.Location = new System.Drawing.Point(3, 34);
            this.cmbFields.Name = "cmbFields";
            this.cmbFields.Size = new System.Drawing.Size(522, 21);
            this.cmbFields.TabIndex = 0;
            this.cmbFields.SelectedIndexChanged += new System.EventHandler(this.cmbFields_SelectedIndexChanged);
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.Location = new System.Drawing.Point(0, 18);
            this.lblField.Name = "lblField";
            this.lblField.Size = new System.Drawing.Size(29, 13);
            this.lblField.TabIndex = 1;
            this.lblField.Text = "Field";
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(0, 58);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(34, 13);
            this.lblType.TabIndex = 2;
            this.lblType.Text = Resources.Resources.Type_NotWrapper;
            // 
            // txtValue
            // 
            this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtValue.Location = new System.Drawing.Point(3, 74);
            this.txtValue.Multiline = true;
            this.txtValue.Name = "txtValue";
            this.txtValue.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtValue.Size = new System.Drawing.Size(440, 79);
            this.txtValue.TabIndex = 3;
            this.txtValue.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtValue_MouseClick);
            this.txtValue.Enter += new System.EventHandler(this.txtValue_Enter);
            // 
            // btnCommit
            // 
            this.btnCommit.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCommit.Location = new System.Drawing.Point(175, 526);
            this.btnCommit.Name = "btnCommit";
            this.btnCommit.Size = new System.Drawing.Size(75, 23);
            this.btnCommit.TabIndex = 11;
            this.btnCommit.Text = "Commit";
            this.btnCommit.UseVisualStyleBackColor = true;
            this.btnCommit.Click += new System.EventHandler(this.btnCommit_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(267, 526);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chbInvisibleFields
            // 
            this.chbInvisibleFields.AutoSize = true;
            this.chbInvisibleFields.Checked = true;
            this.chbInvisibleFields.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbInvisibleFields.Location = new System.Drawing.Point(3, 159);
            this.chbInvisibleFields.Name = "chbInvisibleFields";
            this.chbInvisibleFields.Size = new System.Drawing.Size(149, 17);
            this.chbInvisibleFields.TabIndex = 5;
            this.chbInvisibleFields.Text = "Show hidden fields";
            this.chbInvisibleFields.UseVisualStyleBackColor = true;
            this.chbInvisibleFields.CheckedChanged += new System.EventHandler(this.chbInvisibleFields_CheckedChanged);
            // 
            // rbOverwriteLatestVersion
            // 
            this.rbOverwriteLatestVersion.AutoSize = true;
            this.rbOverwriteLatestVersion.Checked = true;
            this.rbOverwriteLatestVersion.Location = new System.Drawing.Point(0, 3);
            this.rbOverwriteLatestVersion.Name = "rbOverwriteLatestVersion";
            this.rbOverwriteLatestVersion.Size = new System.Drawing.Size(216, 17);
            this.rbOverwriteLatestVersion.TabIndex = 7;
            this.rbOverwriteLatestVersion.TabStop = true;
            this.rbOverwriteLatestVersion.Text = "Overwrite latest version";
            this.rbOverwriteLatestVersion.UseVisualStyleBackColor = true;
            // 
            // pnlBatchMode
            // 
            this.pnlBatchMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlBatchMode.Controls.Add(this.rbUpdateOverwriteVersion);
            this.pnlBatchMode.Controls.Add(this.rbUpdateVersion);
            this.pnlBatchMode.Controls.Add(this.rbIncrementMinor);
            this.pnlBatchMode.Controls.Add(this.rbOverwriteLatestVersion);
            this.pnlBatchMode.Location = new System.Drawing.Point(3, 463);
            this.pnlBatchMode.Name = "pnlBatchMode";
            this.pnlBatchMode.Size = new System.Drawing.Size(459, 51);
            this.pnlBatchMode.TabIndex = 30;
            // 
            // rbUpdateOverwriteVersion
            // 
            this.rbUpdateOverwriteVersion.AutoSize = true;
            this.rbUpdateOverwriteVersion.Location = new System.Drawing.Point(254, 26);
            this.rbUpdateOverwriteVersion.Name = "rbUpdateOverwriteVersion";
            this.rbUpdateOverwriteVersion.Size = new System.Drawing.Size(146, 17);
            this.rbUpdateOverwriteVersion.TabIndex = 10;
            this.rbUpdateOverwriteVersion.Text = "Update overwrite version";
            this.rbUpdateOverwriteVersion.UseVisualStyleBackColor = true;
            // 
            // rbUpdateVersion
            // 
            this.rbUpdateVersion.AutoSize = true;
            this.rbUpdateVersion.Location = new System.Drawing.Point(254, 3);
            this.rbUpdateVersion.Name = "rbUpdateVersion";
            this.rbUpdateVersion.Size = new System.Drawing.Size(60, 17);
            this.rbUpdateVersion.TabIndex = 9;
            this.rbUpdateVersion.Text = "Update";
            this.rbUpdateVersion.UseVisualStyleBackColor = true;
            // 
            // rbIncrementMinor
            // 
            this.rbIncrementMinor.AutoSize = true;
            this.rbIncrementMinor.Location = new System.Drawing.Point(0, 26);
            this.rbIncrementMinor.Name = "rbIncrementMinor";
            this.rbIncrementMinor.Size = new System.Drawing.Size(213, 17);
            this.rbIncrementMinor.TabIndex = 8;
            this.rbIncrementMinor.Text = "Increment minor version";
            this.rbIncrementMinor.UseVisualStyleBackColor = true;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Location = new System.Drawing.Point(449, 130);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 4;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // gridView
            // 
            this.gridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridView.Location = new System.Drawing.Point(3, 275);
            this.gridView.Name = "gridView";
            this.gridView.Size = new System.Drawing.Size(521, 173);
            this.gridView.TabIndex = 6;
            // 
            // chbLimitValue
            // 
            this.chbLimitValue.AutoSize = true;
            this.chbLimitValue.Enabled = false;
            this.chbLimitValue.Location = new System.Drawing.Point(3, 183);
            this.chbLimitValue.Name = "chbLimitValue";
            this.chbLimitValue.Size = new System.Drawing.Size(103, 17);
            this.chbLimitValue.TabIndex = 31;
            this.chbLimitValue.Text = "Limit rows";
            this.chbLimitValue.UseVisualStyleBackColor = true;
            this.chbLimitValue.CheckedChanged += new System.EventHandler(this.chbLimitValue_CheckedChanged);
            // 
            // numRowLimit
            // 
            this.numRowLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numRowLimit.Enabled = false;
            this.numRowLimit.Location = new System.Drawing.Point(257, 178);
            this.numRowLimit.Name = "numRowLimit";
            this.numRowLimit.Size = new System.Drawing.Size(267, 20);
            this.numRowLimit.TabIndex = 32;
            this.numRowLimit.Text = "100";
            // 
            // lblUpdPartition
            // 
            this.lblUpdPartition.AutoSize = true;
            this.lblUpdPartition.Location = new System.Drawing.Point(191, 181);
            this.lblUpdPartition.Name = "lblUpdPartition";
            this.lblUpdPartition.Size = new System.Drawing.Size(58, 13);
            this.lblUpdPartition.TabIndex = 33;
            this.lblUpdPartition.Text = "Row limit:";
            // 
            // chbUpdByPartionsCondition
            // 
            this.chbUpdByPartionsCondition.AutoSize = true;
            this.chbUpdByPartionsCondition.Enabled = false;
            this.chbUpdByPartionsCondition.Location = new System.Drawing.Point(3, 206);
            this.chbUpdByPartionsCondition.Name = "chbUpdByPartionsCondition";
            this.chbUpdByPartionsCondition.Size = new System.Drawing.Size(106, 17);
            this.chbUpdByPartionsCondition.TabIndex = 34;
            this.chbUpdByPartionsCondition.Text = "Batch update";
            this.chbUpdByPartionsCondition.UseVisualStyleBackColor = true;
            this.chbUpdByPartionsCondition.CheckedChanged += new System.EventHandler(this.chbUpdByPartionsCondition_CheckedChanged);
            // 
            // chbApproveAll
            // 
            this.chbApproveAll.AutoSize = true;
            this.chbApproveAll.Checked = true;
            this.chbApproveAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbApproveAll.Location = new System.Drawing.Point(3, 229);
            this.chbApproveAll.Name = "chbApproveAll";
            this.chbApproveAll.Size = new System.Drawing.Size(89, 17);
            this.chbApproveAll.TabIndex = 35;
            this.chbApproveAll.Text = "Approve all";
            this.chbApproveAll.UseVisualStyleBackColor = true;
            this.chbApproveAll.CheckedChanged += new System.EventHandler(this.chbApproveAll_CheckedChanged);
            // 
            // txtApproveComment
            // 
            this.txtApproveComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtApproveComment.Location = new System.Drawing.Point(257, 226);
            this.txtApproveComment.Name = "txtApproveComment";
            this.txtApproveComment.Size = new System.Drawing.Size(268, 20);
            this.txtApproveComment.TabIndex = 36;
            // 
            // lblApproveComment
            // 
            this.lblApproveComment.AutoSize = true;
            this.lblApproveComment.Location = new System.Drawing.Point(155, 230);
            this.lblApproveComment.Name = "lblApproveComment";
            this.lblApproveComment.Size = new System.Drawing.Size(101, 13);
            this.lblApproveComment.TabIndex = 37;
            this.lblApproveComment.Text = "Approval comment:";
            // 
            // progPnlWrapper
            // 
            this.progPnlWrapper.Controls.Add(this.lblProgress);
            this.progPnlWrapper.Controls.Add(this.progressBar);
            this.progPnlWrapper.Location = new System.Drawing.Point(33, 159);
            this.progPnlWrapper.Name = "progPnlWrapper";
            this.progPnlWrapper.Size = new System.Drawing.Size(400, 84);
            this.progPnlWrapper.TabIndex = 38;
            this.progPnlWrapper.TabStop = false;
            this.progPnlWrapper.Visible = false;
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProgress.Location = new System.Drawing.Point(6, 16);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(388, 20);
            this.lblProgress.TabIndex = 1;
            this.lblProgress.Text = "Progress";
            this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(6, 38);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(388, 20);
            this.progressBar.TabIndex = 0;
            // 
            // chbCheckOut
            // 
            this.chbCheckOut.AutoSize = true;
            this.chbCheckOut.Location = new System.Drawing.Point(3, 249);
            this.chbCheckOut.Name = "chbCheckOut";
            this.chbCheckOut.Size = new System.Drawing.Size(94, 17);
            this.chbCheckOut.TabIndex = 41;
            this.chbCheckOut.Text = "Check out";
            this.chbCheckOut.UseVisualStyleBackColor = true;
            this.chbCheckOut.CheckedChanged += new System.EventHandler(this.chbCheckOut_CheckedChanged);
            // 
            // lblCheckInComment
            // 
            this.lblCheckInComment.AutoSize = true;
            this.lblCheckInComment.Location = new System.Drawing.Point(155, 253);
            this.lblCheckInComment.Name = "lblCheckInComment";
            this.lblCheckInComment.Size = new System.Drawing.Size(98, 13);
            this.lblCheckInComment.TabIndex = 43;
            this.lblCheckInComment.Text = "Check-in comment:";
            // 
            // txtCheckInComment
            // 
            this.txtCheckInComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCheckInComment.Enabled = false;
            this.txtCheckInComment.Location = new System.Drawing.Point(257, 249);
            this.txtCheckInComment.Name = "txtCheckInComment";
            this.txtCheckInComment.Size = new System.Drawing.Size(268, 20);
            this.txtCheckInComment.TabIndex = 42;
            // 
            // cmbCheckInType
            // 
            this.cmbCheckInType.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cmbCheckInType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCheckInType.Enabled = false;
            this.cmbCheckInType.FormattingEnabled = true;
            this.cmbCheckInType.Items.AddRange(new object[] {
            Resources.Resources.MinorVersion,
            "Minor"});
            this.cmbCheckInType.Location = new System.Drawing.Point(92, 248);
            this.cmbCheckInType.Name = "cmbCheckInType";
            this.cmbCheckInType.Size = new System.Drawing.Size(60, 21);
            this.cmbCheckInType.TabIndex = 44;
            // 
            // DialogEditItemForm
            // 
            this.AcceptButton = this.btnCommit;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(526, 559);
            this.Controls.Add(this.cmbCheckInType);
            this.Controls.Add(this.chbLimitValue);
            this.Controls.Add(this.lblCheckInComment);
            this.Controls.Add(this.txtCheckInComment);
            this.Controls.Add(this.chbCheckOut);
            this.Controls.Add(this.lblApproveComment);
            this.Controls.Add(this.txtApproveComment);
            this.Controls.Add(this.chbApproveAll);
            this.Controls.Add(this.chbUpdByPartionsCondition);
            this.Controls.Add(this.lblUpdPartition);
            this.Controls.Add(this.numRowLimit);
            this.Controls.Add(this.gridView);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.pnlBatchMode);
            this.Controls.Add(this.chbInvisibleFields);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCommit);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.lblField);
            this.Controls.Add(this.cmbFields);
            this.Controls.Add(this.progPnlWrapper);
            this.Name = "DialogEditItemForm";
            this.Text = "DialogEditItemForm";
            this.Load += new System.EventHandler(this.DialogEditItemForm_Load);
            this.pnlBatchMode.ResumeLayout(false);
            this.pnlBatchMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.progPnlWrapper.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
