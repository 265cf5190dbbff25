/*
 * Runs a dialog that moves or copies SharePoint list items or files into a folder the user picks
 * in a site tree. The caller sets List or Folder, and optionally Item, IsBatchUpdate and
 * IsCopyTask, before showing the form, because the Load handler reads them. On load the user
 * either types item IDs or builds a CAML query, and the tree is then filled from the source web.
 * OK resolves the target folder URL and the update method from the radio buttons. It then runs the
 * batch over the IDs or query pages, the single Item, or both. MoveItem does the per-item work and
 * appends its outcome to the shared sbResults log, which the batch shows on the Messages tab.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SharePoint;
using System.Text;
using Microsoft.SharePoint.Administration;

namespace MOSSControls
{
    public class DialogMoveItemsForm : System.Windows.Forms.Form
    {
        private SPListItem m_spi = null;
        private SPList m_spl = null;
        private SPFolder m_spf = null;
        private bool m_isBatchUpdate = false;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private SPSiteExplorer siteExplorerP;
        private System.Windows.Forms.Label lblTarget;
        private System.Windows.Forms.TabControl tabControlP;
        private System.Windows.Forms.TabPage tabSettings;
        private System.Windows.Forms.TabPage tabMessages;
        private System.Windows.Forms.TextBox tbMessages;
        private System.Windows.Forms.Label lblRowLimit;
        private System.Windows.Forms.TextBox tbRowLimit;
        private System.Windows.Forms.Panel pnlUpdateMethod;
        private System.Windows.Forms.RadioButton rbtnOverwrite;
        private System.Windows.Forms.RadioButton rbtnUpdateItem;
        private System.Windows.Forms.RadioButton rbtnUpdateIV;
        private System.Windows.Forms.RadioButton rbtnUpdate;
        private System.Windows.Forms.CheckBox isSystemUpdate;
        /// <summary>
        /// CAML text returned by the query dialog; used on every query pass when no IDs were
        /// entered.
        /// </summary>
        protected string queryBatchUpdate = null;
        protected bool isRecursiveQuery = false;
        protected string webUrl = null;
        /// <summary>
        /// Created fresh on each OK click; MoveItem, DoBatchMoveImpl and CreateItem's callers
        /// append one line per item outcome.
        /// </summary>
        protected StringBuilder sbResults = null;
        /// <summary>
        /// IDs typed on load; when this holds at least one entry, the batch uses it and ignores the
        /// query entirely.
        /// </summary>
        private int[] ids = null;
        private bool m_isCopyTask = false;
        private System.ComponentModel.IContainer components = null;


        public DialogMoveItemsForm()
        {
            InitializeComponent();

        }
        public SPListItem Item
        {

            set { m_spi = value; }
            get { return m_spi; }
        }
        
        /// <summary>
        /// When left null, the Load handler fills it from Folder's parent list, so the batch and
        /// tree setup always have a list.
        /// </summary>
        public SPList List
        {
            set { m_spl = value; }
            get { return m_spl; }
        }

        /// <summary>
        /// Besides locating the list, a non-null folder limits each batch query to that folder.
        /// </summary>
        public SPFolder Folder
        {
            set { m_spf = value; }
            get { return m_spf; }
        }

        public bool IsBatchUpdate
        {
            set { m_isBatchUpdate = value; }
            get { return m_isBatchUpdate; }
        }

        /// <summary>
        /// Switches MoveItem from MoveTo to copying and changes the window title on load.
        /// </summary>
        public bool IsCopyTask
        {
            get { return m_isCopyTask; }
            set { m_isCopyTask = value; }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Validates the target, picks the update method, then runs the batch and the single item
        /// independently; any exception, including an unparsable row limit, lands in the outer
        /// catch and is shown as a message box.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                sbResults = new StringBuilder();
                string targetUrl = null;
                //////////////////////////////////////////////
                //how we update the files
                //////////////////////////////////////////////
                ItemUpdateMethodsEnum upm = MOSSControls.ItemUpdateMethodsEnum.SystemUpdate;

                // Only list or folder nodes are valid targets; a list resolves to its root folder
                // URL, so both paths yield a server-relative folder URL.
                if (siteExplorerP.SelectedNode != null && (siteExplorerP.SelectedNode.Tag is SPList || siteExplorerP.SelectedNode.Tag is SPFolder))
                {
                    //////////////////////////////////////////////
                    //get the target folder url
                    //////////////////////////////////////////////
                    if (siteExplorerP.SelectedNode.Tag is SPFolder)
                        targetUrl = (siteExplorerP.SelectedNode.Tag as SPFolder).ServerRelativeUrl;
                    else if (siteExplorerP.SelectedNode.Tag is SPList)
                        targetUrl = (siteExplorerP.SelectedNode.Tag as SPList).RootFolder.ServerRelativeUrl;


                    //////////////////////////////////////////////
                    //how we update the files
                    //////////////////////////////////////////////
                    if (rbtnUpdate.Checked)
                    {
                        upm = MOSSControls.ItemUpdateMethodsEnum.SystemUpdate;
                    }
                    else if (rbtnUpdateIV.Checked)
                    {
                        upm = MOSSControls.ItemUpdateMethodsEnum.SystemUpdateIncreaseVersion;
                    }
                    else if (rbtnUpdateItem.Checked)
                    {
                        upm = MOSSControls.ItemUpdateMethodsEnum.Update;
                    }
                    else if (rbtnOverwrite.Checked)
                    {
                        upm = MOSSControls.ItemUpdateMethodsEnum.UpdateOverwriteVersion;
                    }


                    //////////////////////////////////////////////
                    //qeury on the list
                    //////////////////////////////////////////////

                    if (IsBatchUpdate && m_spl != null)
                    {
                        // uint.Parse throws on text such as "abc" or "-1", which aborts the whole
                        // click before any item is touched.
                        DoBatchMoveImpl(targetUrl, uint.Parse(tbRowLimit.Text), isSystemUpdate.Checked, upm, IsCopyTask);
                    }
                    // The single-item path reports only success or failure by message box; its
                    // sbResults entries are never displayed.
                    if (m_spi != null)
                    {
                        SPWeb web = m_spi.Web;
                        try
                        {
                            if (!MoveItem(web, m_spi, targetUrl, isSystemUpdate.Checked, upm, IsCopyTask))
                                MessageBox.Show(Resource.DialogMoveItemsForm_0);

                            Close();
                        }
                        finally 
                        {
                            // The web obtained from the item is disposed after the move and before
                            // the form closes.
                            if (web != null) 
                                web.Dispose();
                        }

                    }
                }
                else
                {
                    MessageBox.Show(this, Resource.DialogMoveItemsForm_1);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Resolves the web URL and list, asks how items are chosen, and fills the target tree only
        /// when a usable selection exists.
        /// </summary>
        private void DialogMoveItemsForm_Load(object sender, EventArgs e)
        {
            if (IsCopyTask)
                this.Text = Resource.DialogMoveItemsForm_5;
            if (m_spl != null)
            {
                webUrl = m_spl.ParentWeb.Url;
            }
            else if (m_spf != null)
            {
                SPWeb web = m_spf.ParentWeb;

                webUrl = web.Url;
                // A folder knows its parent list only by ID, so the list is looked up in the
                // folder's web.
                m_spl = web.Lists[m_spf.ParentListId];

            }

            bool bflag = false;
            if (MessageBox.Show(Resource.DialogMoveItemsForm_2, string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                DialogInputForm idsForm = new DialogInputForm();
                idsForm.SelectedObject = new HelperContainerItemsSearch(null);
                if (idsForm.ShowDialog(this) == DialogResult.OK)
                {
                    string idsString = (idsForm.SelectedObject as HelperContainerItemsSearch).Ids;

                    string[] strids = null;
                    // Commas take priority over newlines; input with neither, such as a lone "12",
                    // is rejected and leaves the tree empty.
                    if (idsString.IndexOf(",")>-1)
                        strids = idsString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    else if (idsString.IndexOf("\n") > -1)
                        strids = idsString.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    else
                    {
                        MessageBox.Show(Resource.DialogMoveItemsForm_3);
                        idsForm.Close();
                        return;
                    }

                    // Entries that fail int.TryParse stay 0, so "5,x,7" yields {5, 0, 7} and the 0
                    // is tried as an item ID in the batch.
                    ids = new int[strids.Length];
                    for (int i = 0; i < strids.Length; i++)
                        int.TryParse(strids[i], out ids[i]);


                    // Input like "," splits to nothing, so no tree is loaded even though the
                    // dialog returned OK.
                    bflag = ids.Length > 0;
                    idsForm.Hide();
                }
                idsForm.Close();
            }
            else
            {
                DialogCAMLQueryForm queryForm = new DialogCAMLQueryForm();
                queryForm.ExecuteQuery = false;
                queryForm.SPLists.Add(m_spl);
                // Cancelling the query dialog closes this form as well, unlike cancelling the IDs
                // dialog.
                if (queryForm.ShowDialog(this) == DialogResult.OK)
                {
                    queryBatchUpdate = queryForm.Query;
                    isRecursiveQuery = queryForm.IsRecursiveQuery;
                    queryForm.Close();
                    bflag = true;
                }
                else
                    Close();
            }

            // Targets are restricted to the same kind of container as the source, lists for lists
            // and libraries for document libraries, plus folders and sites to browse through.
            if (bflag)
            {
                if (m_spl.BaseType != SPBaseType.DocumentLibrary)
                    siteExplorerP.MOSSObjects = SPSiteExplorer.MOSSObjectsEnum.Lists;
                else
                    siteExplorerP.MOSSObjects = SPSiteExplorer.MOSSObjectsEnum.Libraries;

                siteExplorerP.MOSSObjects |= SPSiteExplorer.MOSSObjectsEnum.Folders | SPSiteExplorer.MOSSObjectsEnum.Webs | SPSiteExplorer.MOSSObjectsEnum.SubSites;
                siteExplorerP.RefreshTree(webUrl);
            }
        }

        /// <summary>
        /// Moves or copies one item into targetUrl, logs the result, and optionally saves the item
        /// again; it returns false only when the move or copy itself throws, not when the later
        /// update fails.
        /// </summary>
        private bool MoveItem(SPWeb web, SPListItem assetsItem, string targetUrl, bool sysUpdate, ItemUpdateMethodsEnum upm, bool isCopy)
        {
            bool flag = true;
            SPFile pdf = web.GetFile(assetsItem.UniqueId);
            string fileName = assetsItem.Title;
            // Only the last URL segment is kept, so "Shared Documents/a/report.docx" with target
            // "/sites/x/Lib/f" gives "/sites/x/Lib/f/report.docx".
            string fileurl = assetsItem.Url.Substring(assetsItem.Url.LastIndexOf("/") + 1);
            if (!targetUrl.EndsWith("/"))
                targetUrl = targetUrl + "/";

            string targetFile = string.Format("{0}{1}", targetUrl, fileurl);

            try
            {
                string tmp = assetsItem.Url;
                // The item Url is relative to its web, so the web's server-relative URL goes before
                // it to compare it with the server-relative target.
                if (!tmp.StartsWith("/"))
                    tmp = web.ServerRelativeUrl.TrimEnd('/') + "/" + tmp;

                // Case-insensitive comparison, so an item already at the target is only logged as
                // skipped and never moved onto itself.
                if (!targetFile.ToLower().Equals(tmp.ToLower()))
                {
                    if (!string.IsNullOrEmpty(pdf.Name))
                        fileName = pdf.Name;

                    SPListItem newItem = null;
                    if (isCopy)
                    {

                        // Library files are copied with overwrite; items in other lists are
                        // recreated by CreateItem field by field.
                        if (assetsItem.ParentList.BaseType == SPBaseType.DocumentLibrary)
                            pdf.CopyTo(targetFile, true);
                        else
                            newItem = CreateItem(web, assetsItem, targetUrl);

                    }
                    else
                        pdf.MoveTo(targetFile, SPMoveOperations.Overwrite);

                    // Logged as soon as the move or copy succeeds, before any update, so a later
                    // update error adds a second line for the same item.
                    sbResults.AppendFormat(Resource.DialogMoveItemsForm_6, assetsItem.ID, assetsItem.Url, targetUrl, Environment.NewLine);


                    if (sysUpdate)
                    {
                        try
                        {
                            // A copy is saved again as its new item (a library's is the file at
                            // targetFile), a move as the moved item.
                            SPListItem savedItem = !isCopy ? pdf.Item : newItem ?? web.GetFile(targetFile).Item;
                            switch (upm)
                            {
                                case ItemUpdateMethodsEnum.Update:
                                    savedItem.Update();
                                    break;
                                case ItemUpdateMethodsEnum.UpdateOverwriteVersion:
                                    savedItem.UpdateOverwriteVersion();
                                    break;
                                case ItemUpdateMethodsEnum.SystemUpdate:
                                    savedItem.SystemUpdate(false);
                                    break;
                                case ItemUpdateMethodsEnum.SystemUpdateIncreaseVersion:
                                    savedItem.SystemUpdate(true);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An update failure is logged but leaves flag true, so the item still
                            // counts as done in the batch totals.
                            sbResults.AppendFormat(Resource.DialogMoveItemsForm_7, assetsItem.ID, assetsItem.Url, targetUrl, ex.ToString(), Environment.NewLine);
                        }
                    }

                }
                else
                {
                    sbResults.AppendFormat(Resource.DialogMoveItemsForm_8, assetsItem.ID, assetsItem.Url, targetUrl, Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                flag = false;
                // Any exception from the file lookup, move or copy marks the item failed; the
                // caller decides how to count it.
                sbResults.AppendFormat(Resource.DialogMoveItemsForm_9, assetsItem.ID, assetsItem.Url, targetUrl, ex.ToString(), Environment.NewLine);
            }

            return flag;
        }

        /// <summary>
        /// Processes the ID list or repeated query pages through MoveItem, tallies successes and
        /// failures, then shows the log and disables OK so the batch cannot run twice.
        /// </summary>
        private void DoBatchMoveImpl(string targetUrl, uint recordRowLimite, bool upd, ItemUpdateMethodsEnum upm, bool isCopy)
        {
            DateTime dt = System.DateTime.Now;
            int countNum = 0;
            int failed = 0;

            // The list's web belongs to the caller, who goes on using the list, so it stays open.
            SPWeb web = m_spl.ParentWeb;
            {
                #region SQL CALLS
                int loopsNumbers = 0;
                int loopCounter = 0;

                List<Guid> UniqueIds = new List<Guid>();

                // An ID whose lookup throws leaves item null, so MoveItem is skipped and the
                // failure is counted once.
                if (ids != null && ids.Length > 0)
                {                    

                    foreach (int id in ids)
                    {
                        try
                        {
                            SPListItem item = null;
                            try
                            {
                                item = m_spl.GetItemById(id);
                            }
                            catch (Exception) 
                            {
                                // An ID that cannot be fetched is logged and counted as failed.
                                failed++;
                                sbResults.AppendFormat(Resource.DialogMoveItemsForm_10, id);
                            }
                            if (item != null)
                            {
                                if (MoveItem(web, item, targetUrl, upd, upm, IsCopyTask))
                                    countNum++;
                                else
                                    failed++;
                            }

                        }
                        catch (Exception ex)
                        {
                            // Exceptions thrown outside the lookup and outside MoveItem's own handler
                            // are counted as failed too.
                            failed++;
                            sbResults.AppendFormat(Resource.DialogMoveItemsForm_11, id, ex.Message);
                        }
                    }

                }
                else
                {
                    // Query mode runs only when no IDs were typed. The same query, folder scope
                    // and row limit are issued again on every pass; a copy leaves its items in the
                    // results, so it asks for the page after the previous one.
                    SPListItemCollectionPosition position = null;
                    // UniqueIds stops an item from being handled twice across passes. loopCounter
                    // counts this pass's successes, and the loop ends once a page is empty or
                    // nothing new succeeded. Example with row limit 100 and 250 copied items:
                    // passes of 100, 100 and 50. When the last page leaves position null, the next
                    // pass reads the first page again, finds every item already seen, and stops.
                    do
                    {
                        SPQuery query = new SPQuery();
                        query.Query = queryBatchUpdate;
                        if (this.isRecursiveQuery)
                            query.ViewAttributes = "Scope='RecursiveAll'";
                        if (m_spf != null)
                            query.Folder = m_spf;
                        query.RowLimit = recordRowLimite;
                        if (isCopy)
                            query.ListItemCollectionPosition = position;

                        SPListItemCollection items = m_spl.GetItems(query);
                        // Saved even for moves, but only a copy feeds it back into the next query.
                        position = items.ListItemCollectionPosition;
                        loopsNumbers = items.Count;
                        loopCounter = 0;

                        // Items run from the last index to the first within each page.
                        for (int i = items.Count - 1; i >= 0; i--)
                            if (!UniqueIds.Contains(items[i].UniqueId))
                            {
                                UniqueIds.Add(items[i].UniqueId);
                                if (MoveItem(web, items[i], targetUrl, upd, upm, IsCopyTask))
                                {
                                    countNum++;
                                    loopCounter++;
                                }
                                else
                                    failed++;
                            }
                    }
                    while (loopsNumbers > 0 && loopCounter > 0);
                    #endregion
                }
            }
            // The log is shown only after the whole batch finishes, on the Messages tab.
            tabControlP.SelectedTab = tabMessages;
            tbMessages.Text = sbResults.ToString();
            btnOK.Enabled = false;
            MessageBox.Show(String.Format(Resource.DialogMoveItemsForm_12, countNum, failed));
        }


        /// <summary>
        /// Adds a new item to the list that owns url, inside that folder, and copies every writable
        /// field the target list also defines; returns the saved item so MoveItem can update it
        /// again.
        /// </summary>
        private SPListItem CreateItem(SPWeb site, SPListItem assetsItem, string url)
        {
            SPList list = site.GetList(url);
            // The folder URL without its trailing slash becomes the new item's folder; MoveItem
            // always passes it with one.
            SPListItem newItem = list.Items.Add(url.TrimEnd('/'), SPFileSystemObjectType.File);

            foreach (SPField field in assetsItem.Fields)
            {
                bool fieldx = false;
                // A field missing from the target list may throw on lookup; that is treated the
                // same as absent and the field is skipped.
                try { fieldx = list.Fields[field.Id] != null; }
                catch (Exception) { }

                if (fieldx && !field.ReadOnlyField)
                    newItem[field.Id] = assetsItem[field.Id];

            }
            // Saves the new item before it is returned, so the optional update in MoveItem is a
            // second save.
            newItem.Update();

            return newItem;
        }

        private void chkCreate_CheckedChanged(object sender, EventArgs e)
        {

            // The update method choice only matters when updating is on, so the panel, disabled at
            // design time, follows the checkbox.
            pnlUpdateMethod.Enabled = isSystemUpdate.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the row limit defaults to "100" and the SystemUpdate option starts
        /// checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.siteExplorerP = new SPSiteExplorer();
            this.lblTarget = new System.Windows.Forms.Label();
            this.tabControlP = new System.Windows.Forms.TabControl();
            this.tabSettings = new System.Windows.Forms.TabPage();
            this.lblRowLimit = new System.Windows.Forms.Label();
            this.tbRowLimit = new System.Windows.Forms.TextBox();
            this.tabMessages = new System.Windows.Forms.TabPage();
            this.tbMessages = new System.Windows.Forms.TextBox();
            this.pnlUpdateMethod = new System.Windows.Forms.Panel();
            this.rbtnOverwrite = new System.Windows.Forms.RadioButton();
            this.rbtnUpdateItem = new System.Windows.Forms.RadioButton();
            this.rbtnUpdateIV = new System.Windows.Forms.RadioButton();
            this.rbtnUpdate = new System.Windows.Forms.RadioButton();
            this.isSystemUpdate = new System.Windows.Forms.CheckBox();
            this.tabControlP.SuspendLayout();
            this.tabSettings.SuspendLayout();
            this.tabMessages.SuspendLayout();
            this.pnlUpdateMethod.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.Location = new System.Drawing.Point(123, 438);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(215, 438);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // siteExplorerP
            // 
            this.siteExplorerP.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.siteExplorerP.EnableApplicationDoEvents = true;
            this.siteExplorerP.Location = new System.Drawing.Point(3, 19);
            this.siteExplorerP.Name = "siteExplorerP";
            this.siteExplorerP.ShowAddressBar = false;
            this.siteExplorerP.Size = new System.Drawing.Size(400, 275);
            this.siteExplorerP.TabIndex = 13;
            this.siteExplorerP.URL = "";
            // 
            // lblTarget
            // 
            this.lblTarget.AutoSize = true;
            this.lblTarget.Location = new System.Drawing.Point(3, 3);
            this.lblTarget.Name = "lblTarget";
            this.lblTarget.Size = new System.Drawing.Size(103, 13);
            this.lblTarget.TabIndex = 14;
            this.lblTarget.Text = "Select target folder:";
            // 
            // tabControlP
            // 
            this.tabControlP.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabControlP.Controls.Add(this.tabSettings);
            this.tabControlP.Controls.Add(this.tabMessages);
            this.tabControlP.Location = new System.Drawing.Point(4, 5);
            this.tabControlP.Name = "tabControlP";
            this.tabControlP.SelectedIndex = 0;
            this.tabControlP.Size = new System.Drawing.Size(417, 427);
            this.tabControlP.TabIndex = 15;
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.isSystemUpdate);
            this.tabSettings.Controls.Add(this.pnlUpdateMethod);
            this.tabSettings.Controls.Add(this.lblRowLimit);
            this.tabSettings.Controls.Add(this.tbRowLimit);
            this.tabSettings.Controls.Add(this.lblTarget);
            this.tabSettings.Controls.Add(this.siteExplorerP);
            this.tabSettings.Location = new System.Drawing.Point(4, 22);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabSettings.Size = new System.Drawing.Size(409, 401);
            this.tabSettings.TabIndex = 0;
            this.tabSettings.Text = "Settings";
            this.tabSettings.UseVisualStyleBackColor = true;
            // 
            // lblRowLimit
            // 
            this.lblRowLimit.AutoSize = true;
            this.lblRowLimit.Location = new System.Drawing.Point(3, 304);
            this.lblRowLimit.Name = "lblRowLimit";
            this.lblRowLimit.Size = new System.Drawing.Size(58, 13);
            this.lblRowLimit.TabIndex = 35;
            this.lblRowLimit.Text = "Row limit:";
            // 
            // tbRowLimit
            // 
            this.tbRowLimit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbRowLimit.Location = new System.Drawing.Point(67, 301);
            this.tbRowLimit.Name = "tbRowLimit";
            this.tbRowLimit.Size = new System.Drawing.Size(88, 20);
            this.tbRowLimit.TabIndex = 34;
            this.tbRowLimit.Text = "100";
            // 
            // tabMessages
            // 
            this.tabMessages.Controls.Add(this.tbMessages);
            this.tabMessages.Location = new System.Drawing.Point(4, 22);
            this.tabMessages.Name = "tabMessages";
            this.tabMessages.Padding = new System.Windows.Forms.Padding(3);
            this.tabMessages.Size = new System.Drawing.Size(380, 327);
            this.tabMessages.TabIndex = 1;
            this.tabMessages.Text = "Messages";
            this.tabMessages.UseVisualStyleBackColor = true;
            // 
            // tbMessages
            // 
            this.tbMessages.AcceptsReturn = true;
            this.tbMessages.AcceptsTab = true;
            this.tbMessages.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbMessages.Location = new System.Drawing.Point(6, 6);
            this.tbMessages.Multiline = true;
            this.tbMessages.Name = "tbMessages";
            this.tbMessages.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbMessages.Size = new System.Drawing.Size(371, 315);
            this.tbMessages.TabIndex = 0;
            // 
            // pnlUpdateMethod
            // 
            this.pnlUpdateMethod.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.pnlUpdateMethod.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlUpdateMethod.Controls.Add(this.rbtnOverwrite);
            this.pnlUpdateMethod.Controls.Add(this.rbtnUpdateItem);
            this.pnlUpdateMethod.Controls.Add(this.rbtnUpdateIV);
            this.pnlUpdateMethod.Controls.Add(this.rbtnUpdate);
            this.pnlUpdateMethod.Enabled = false;
            this.pnlUpdateMethod.Location = new System.Drawing.Point(6, 344);
            this.pnlUpdateMethod.Name = "pnlUpdateMethod";
            this.pnlUpdateMethod.Size = new System.Drawing.Size(397, 51);
            this.pnlUpdateMethod.TabIndex = 36;
            // 
            // rbtnOverwrite
            // 
            this.rbtnOverwrite.AutoSize = true;
            this.rbtnOverwrite.Location = new System.Drawing.Point(244, 26);
            this.rbtnOverwrite.Name = "rbtnOverwrite";
            this.rbtnOverwrite.Size = new System.Drawing.Size(146, 17);
            this.rbtnOverwrite.TabIndex = 10;
            this.rbtnOverwrite.Text = "UpdateOverwriteVersion";
            this.rbtnOverwrite.UseVisualStyleBackColor = true;
            // 
            // rbtnUpdateItem
            // 
            this.rbtnUpdateItem.AutoSize = true;
            this.rbtnUpdateItem.Location = new System.Drawing.Point(244, 3);
            this.rbtnUpdateItem.Name = "rbtnUpdateItem";
            this.rbtnUpdateItem.Size = new System.Drawing.Size(60, 17);
            this.rbtnUpdateItem.TabIndex = 9;
            this.rbtnUpdateItem.Text = "Update";
            this.rbtnUpdateItem.UseVisualStyleBackColor = true;
            // 
            // rbtnUpdateIV
            // 
            this.rbtnUpdateIV.AutoSize = true;
            this.rbtnUpdateIV.Location = new System.Drawing.Point(0, 26);
            this.rbtnUpdateIV.Name = "rbtnUpdateIV";
            this.rbtnUpdateIV.Size = new System.Drawing.Size(213, 17);
            this.rbtnUpdateIV.TabIndex = 8;
            this.rbtnUpdateIV.Text = "SystemUpdate (increase version)";
            this.rbtnUpdateIV.UseVisualStyleBackColor = true;
            // 
            // rbtnUpdate
            // 
            this.rbtnUpdate.AutoSize = true;
            this.rbtnUpdate.Checked = true;
            this.rbtnUpdate.Location = new System.Drawing.Point(0, 3);
            this.rbtnUpdate.Name = "rbtnUpdate";
            this.rbtnUpdate.Size = new System.Drawing.Size(216, 17);
            this.rbtnUpdate.TabIndex = 7;
            this.rbtnUpdate.TabStop = true;
            this.rbtnUpdate.Text = "SystemUpdate";
            this.rbtnUpdate.UseVisualStyleBackColor = true;
            // 
            // isSystemUpdate
            // 
            this.isSystemUpdate.AutoSize = true;
            this.isSystemUpdate.Location = new System.Drawing.Point(6, 324);
            this.isSystemUpdate.Name = "isSystemUpdate";
            this.isSystemUpdate.Size = new System.Drawing.Size(129, 17);
            this.isSystemUpdate.TabIndex = 37;
            this.isSystemUpdate.Text = "Update moved items";
            this.isSystemUpdate.UseVisualStyleBackColor = true;
            this.isSystemUpdate.CheckedChanged += new System.EventHandler(this.chkCreate_CheckedChanged);
            // 
            // DialogMoveItemsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(423, 471);
            this.Controls.Add(this.tabControlP);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Name = "DialogMoveItemsForm";
            this.Text = "DialogMoveItemsForm";
            this.Load += new System.EventHandler(this.DialogMoveItemsForm_Load);
            this.tabControlP.ResumeLayout(false);
            this.tabSettings.ResumeLayout(false);
            this.tabSettings.PerformLayout();
            this.tabMessages.ResumeLayout(false);
            this.tabMessages.PerformLayout();
            this.pnlUpdateMethod.ResumeLayout(false);
            this.pnlUpdateMethod.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
