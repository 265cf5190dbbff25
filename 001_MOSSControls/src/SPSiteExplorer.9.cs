/*
 * Carries out the context-menu commands of a Windows Forms tree that browses SharePoint objects.
 * Each handler reads the Tag of the selected node in sb, or of the first root node, and checks its
 * SharePoint type. It then opens a dialog, calls a helper such as RemoveListItemsBatch,
 * RemoveEventHandler, ShowPermissionForIdentity or GetFeatureById, or changes the server object
 * directly. Longer actions are bracketed by OnStatusChanged "Start" and "Complete" events so the
 * host can show progress, and most exceptions are shown in a message box instead of being
 * rethrown. The refresh handler rebuilds the tree from the farm and resets checkedNodes, which the
 * query handler later reads.
 */
namespace MOSSControls
{
    using System;
    using System.Web;
    using System.Xml;
    using System.Collections.Generic;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.Utilities;

    public partial class SPSiteExplorer : System.Windows.Forms.UserControl
    {
        #region Event Handlers

        /// <summary>
        /// Deletes items from the list on the selected node. The ids come either from text the user
        /// types or from a CAML query built in a dialog. Both paths fill ids, and a single delete
        /// step after them uses it. If the user cancels, types nothing usable or the query matches
        /// no item, ids stays null or empty and nothing is deleted.
        /// </summary>
        private void tsmiSPWebs_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag is SPList)
            {
                int[] ids = null;

                // Yes takes the typed-id path and No opens the query builder. Both are modal, so
                // ids is complete before the delete step below runs.
                if (System.Windows.Forms.MessageBox.Show("Do you want to delete items by entering in item ids.\r\n\r\nChoosing No will display query builder.", string.Empty, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    DialogInputForm x = new DialogInputForm();
                    x.SelectedObject = new HelperContainerItemsSearch();
                    if (x.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        string[] strIds = null;
                        // The whole text typed into the helper's Ids property, before it is split.
                        string strFilter = (x.SelectedObject as HelperContainerItemsSearch).Ids;

                        // The comma is checked first, so input with any comma is split only on
                        // commas. Input with neither delimiter is refused, even a single id such
                        // as "5".
                        if (strFilter.IndexOf(",") > -1)
                            strIds = strFilter.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        else if (strFilter.IndexOf("\n") > -1)
                            strIds = strFilter.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        else
                        {
                            // The return below skips the shared x.Close() further down, which is
                            // why the dialog is closed here first.
                            System.Windows.Forms.MessageBox.Show("There are no delimiters between the ids. This method needs a comma or new line delimiter.");
                            x.Close();
                            return;
                        }

                        // The array has one slot per non-empty piece. A piece that int.TryParse
                        // cannot read leaves its slot at 0, which is then dropped, so "5,abc,7"
                        // yields { 5, 7 }.
                        ids = new int[strIds.Length];
                        for (int i = 0; i < strIds.Length; i++)
                            int.TryParse(strIds[i], out ids[i]);
                        ids = Array.FindAll(ids, itemId => itemId != 0);
                        x.Hide();
                    }
                    x.Close();
                }
                else
                {
                    // ExecuteQuery is false, so the dialog only builds the query text and this
                    // handler runs it. Only the selected list is offered to the builder.
                    DialogCAMLQueryForm x = new DialogCAMLQueryForm();
                    x.ExecuteQuery = false;
                    x.SPLists.Add(sb.SelectedNode.Tag as SPList);
                    x.QueryType = DialogCAMLQueryForm.QueryTypeEnum.SPQuery;
                    if (x.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        SPQuery q = new SPQuery();
                        q.Query = x.Query;
                        // With RecursiveAll the query also matches items inside folders of the
                        // list. With an empty ViewAttributes it works only on the list's top
                        // level.
                        q.ViewAttributes = x.IsRecursiveQuery ? "Scope=\"RecursiveAll\"" : string.Empty;

                        SPListItemCollection items = ((SPList)sb.SelectedNode.Tag).GetItems(q);
                        // ids is sized to the item count and filled in enumeration order. With
                        // zero matches it stays null and the delete step is skipped.
                        if (items.Count > 0)
                        {
                            ids = new int[items.Count];

                            int j = 0;
                            foreach (SPListItem item in items)
                            {
                                ids[j] = item.ID;
                                j++;
                            }
                        }
                    }
                }

                // The Start event is raised only when there is something to delete, so cancelling
                // either dialog raises no status events.
                if (ids != null && ids.Length > 0)
                {
                    OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Start"));

                    // batch delete results
                    ExecutionData batchResult = null;

                    try
                    {
                        SPList list = (SPList)sb.SelectedNode.Tag;
                        // Document libraries pass false and other lists pass true as the third
                        // argument. What the flag changes is decided inside RemoveListItemsBatch.
                        if (list.BaseTemplate == SPListTemplateType.DocumentLibrary)
                            RemoveListItemsBatch(list, ids, false, out batchResult);
                        else
                            RemoveListItemsBatch(list, ids, true, out batchResult);
                    }
                    catch (Exception ew)
                    {
                        // If RemoveListItemsBatch throws, batchResult can stay null. The Complete
                        // event below is still raised and carries whatever value it holds.
                        System.Windows.Forms.MessageBox.Show(ew.ToString());
                    }

                    OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Complete", batchResult));
                }
            }
        }

        /// <summary>
        /// Opens the move dialog for the selected list or folder and sets whichever one the node
        /// holds. For any other tag the dialog opens with neither set. The dialog is shown modally,
        /// and errors from setting it up or running it are shown in a message box.
        /// </summary>
        private void tsmiMoveItems_Click(object sender, System.EventArgs e)
        {
            DialogMoveItemsForm x = new DialogMoveItemsForm();
            try
            {
                if (sb.SelectedNode.Tag is SPList)
                    x.List = (SPList)sb.SelectedNode.Tag;
                else
                {
                    if (sb.SelectedNode.Tag is SPFolder)
                    {
                        x.Folder = (SPFolder)sb.SelectedNode.Tag;
                    }
                }

                x.IsBatchUpdate = true;
                x.ShowDialog(this);
            }
            catch (Exception ew)
            {
                System.Windows.Forms.MessageBox.Show(ew.ToString());
            }
        }

        /// <summary>
        /// Looks up a content type by the id typed into the Title box and shows its name and group.
        /// The id text is parsed by the SPContentTypeId constructor and searched in
        /// AvailableContentTypes of the web on the first root node.
        /// </summary>
        private void tsmiGetContentTypeById_Click(object sender, System.EventArgs e)
        {
            DialogInputForm x = new DialogInputForm();
            x.SelectedObject = new HelperContainerBase();
            if (x.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                string formInput = (x.SelectedObject as HelperContainerBase).Title;
                x.Hide();

                // The lookup runs only when the first root node holds an SPWeb. In a tree built by
                // tsmRefresh_Click the root nodes hold SPWebApplication objects, and then the
                // click does nothing after the dialog closes.
                if (sb.Nodes[0].Tag is SPWeb)
                {
                    SPWeb w = sb.Nodes[0].Tag as SPWeb;
                    try
                    {
                        SPContentType ct = w.AvailableContentTypes[new SPContentTypeId(formInput)];
                        System.Windows.Forms.MessageBox.Show(string.Format("Name: {0}\r\nGroup: {1}", ct.Name, ct.Group));
                    }
                    catch (Exception)
                    {
                        // Any exception from parsing the id or reading the found content type ends
                        // here with one fixed message.
                        System.Windows.Forms.MessageBox.Show(@"ntagi: 1842919838");
                    }
                }
            }

            // Runs on both the OK and the cancel path, so the dialog is always closed once it has
            // been shown.
            x.Close();
        }

        /// <summary>
        /// Shows a site column's title, internal name and group. A non-empty UniqueId is looked up
        /// by Guid. Otherwise a non-empty Title is tried first through the string indexer and then
        /// as an internal name. Both lookups use AvailableFields of the web on the first root node.
        /// </summary>
        private void tsmiGetFieldById_Click(object sender, System.EventArgs e)
        {
            DialogInputForm x = new DialogInputForm();
            x.SelectedObject = new HelperContainerBase();
            if (x.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // When both boxes are filled, the Guid wins and Title is ignored. When both are
                // empty, only the dialog is closed.
                if ((x.SelectedObject as HelperContainerBase).UniqueId != Guid.Empty)
                {
                    Guid formInput = (x.SelectedObject as HelperContainerBase).UniqueId;
                    x.Hide();

                    if (sb.Nodes[0].Tag is SPWeb)
                    {
                        SPWeb w = sb.Nodes[0].Tag as SPWeb;
                        try
                        {
                            SPField f = w.AvailableFields[formInput];
                            System.Windows.Forms.MessageBox.Show(string.Format("Title: {0}\r\nInternalName: {1}\r\nGroup: {2}", f.Title, f.InternalName, f.Group));
                        }
                        catch (Exception)
                        {
                            System.Windows.Forms.MessageBox.Show(@"ntagi: 1842919491");
                        }
                    }
                }
                else if (!string.IsNullOrEmpty((x.SelectedObject as HelperContainerBase).Title))
                {
                    string formInput = (x.SelectedObject as HelperContainerBase).Title;
                    x.Hide();

                    if (sb.Nodes[0].Tag is SPWeb)
                    {
                        SPWeb w = sb.Nodes[0].Tag as SPWeb;
                        try
                        {
                            // The string indexer of SPFieldCollection matches the field's display
                            // name. If it throws, the same text is retried below as an internal
                            // name, so either kind of name works.
                            SPField f = w.AvailableFields[formInput];
                            System.Windows.Forms.MessageBox.Show(string.Format("Title: {0}\r\nInternalName: {1}\r\nGroup: {2}", f.Title, f.InternalName, f.Group));
                        }
                        catch (Exception)
                        {
                            try
                            {
                                SPField f = w.AvailableFields.GetFieldByInternalName(formInput);
                                System.Windows.Forms.MessageBox.Show(string.Format("Title: {0}\r\nInternalName: {1}\r\nGroup: {2}", f.Title, f.InternalName, f.Group));
                            }
                            catch (Exception)
                            {
                                System.Windows.Forms.MessageBox.Show(@"ntagi: 1842919491");
                            }
                        }
                    }
                }
            }

            x.Close();
        }

        /// <summary>
        /// Empties recycle bins for a web. An SPWeb on the first root node wins over one on the
        /// selected node, as the ?? order shows. The web bin is emptied first. The site collection
        /// bin is emptied only after a second Yes, so answering No to the second prompt leaves it
        /// untouched.
        /// </summary>
        private void tsmEmptyRecycleBin_Click(object sender, System.EventArgs e)
        {
            if (sb.Nodes[0].Tag is SPWeb || sb.SelectedNode.Tag is SPWeb)
            {
                SPWeb w = sb.Nodes[0].Tag as SPWeb ?? sb.SelectedNode.Tag as SPWeb;

                try
                {
                    if (System.Windows.Forms.MessageBox.Show("Empty all Web Recycle Bin items?", string.Empty, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Start"));
                        // This runs before the second prompt. If the user then declines, the web
                        // bin is already empty and the site bin is not.
                        w.RecycleBin.DeleteAll();
                        if (System.Windows.Forms.MessageBox.Show("Empty all Site Recycle Bin items?", string.Empty, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            w.Site.RecycleBin.DeleteAll();
                    }
                }
                catch (Exception ew)
                {
                    System.Windows.Forms.MessageBox.Show(ew.ToString());
                }
                finally
                {
                    // Complete is raised on every path, including a declined first prompt and an
                    // exception, while Start is raised only after the first Yes.
                    OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Complete"));
                }
            }
        }

        /// <summary>
        /// Works like the empty handler above, but it moves the contents of the web bin, and then
        /// optionally the site collection bin, to the second-stage recycle bin instead of deleting
        /// them. It uses the same web choice and the same two prompts.
        /// </summary>
        private void tsmRecycleAll_Click(object sender, System.EventArgs e)
        {
            if (sb.Nodes[0].Tag is SPWeb || sb.SelectedNode.Tag is SPWeb)
            {
                SPWeb w = sb.Nodes[0].Tag as SPWeb ?? sb.SelectedNode.Tag as SPWeb;

                try
                {
                    if (System.Windows.Forms.MessageBox.Show("Recycle all Web Recycle Bin items?", string.Empty, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Start"));
                        w.RecycleBin.MoveAllToSecondStage();
                        if (System.Windows.Forms.MessageBox.Show("Recycle all Site Recycle Bin items?", string.Empty, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            w.Site.RecycleBin.MoveAllToSecondStage();
                    }
                }
                catch (Exception ew)
                {
                    System.Windows.Forms.MessageBox.Show(ew.ToString());
                }
                finally
                {
                    OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Complete"));
                }
            }
        }

        /// <summary>
        /// Clears every item of the selected list through DeleteAllListItems. There is no try block
        /// here. If the helper throws, the exception leaves this handler and Complete is not
        /// raised.
        /// </summary>
        private void tsmDeleteAllListItems_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPList)
            {
                OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Start"));
                DeleteAllListItems(sb.SelectedNode.Tag as SPList);
                OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Complete"));
            }
        }

        /// <summary>
        /// Needs only a selected node with a non-null Tag. AddJobDefinition takes no argument, so
        /// what it works on is decided inside that helper.
        /// </summary>
        private void tsmAddJobDefinition_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null)
            {
                try
                {
                    AddJobDefinition();
                }
                catch (Exception ew)
                {
                    System.Windows.Forms.MessageBox.Show(ew.ToString());
                }
            }
        }

        private void tsmDeleteJobDefinition_Click(object sender, System.EventArgs e)
        {
            // Only a node that holds an SPJobDefinition qualifies. DeleteJobDefinition gets that
            // object and any failure is shown in a message box.
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPJobDefinition)
            {
                try
                {
                    DeleteJobDefinition(sb.SelectedNode.Tag as SPJobDefinition);
                }
                catch (Exception ew)
                {
                    System.Windows.Forms.MessageBox.Show(ew.ToString());
                }
            }
        }

        /// <summary>
        /// Queues the selected timer job through RunJobDefinition. The wait cursor and the
        /// QueueJobExecution status are set first, and the finally block restores the cursor and
        /// raises Complete even if queuing fails.
        /// </summary>
        private void tsmRunJobDefinition_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPJobDefinition)
            {
                try
                {
                    Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.QueueJobExecution"));

                    RunJobDefinition(sb.SelectedNode.Tag as SPJobDefinition);
                }
                catch (Exception ew)
                {
                    System.Windows.Forms.MessageBox.Show(ew.ToString());
                }
                finally
                {
                    Cursor = System.Windows.Forms.Cursors.Default;
                    OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Complete"));
                }
            }
        }

        /// <summary>
        /// The receiver is added to the object on the parent of the selected node, so this command
        /// applies to a child node under a list, content type or web, not to that object's own
        /// node.
        /// </summary>
        private void tsmAddEventHandler_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Parent != null && sb.SelectedNode.Parent.Tag != null && (sb.SelectedNode.Parent.Tag is SPList || sb.SelectedNode.Parent.Tag is SPContentType || sb.SelectedNode.Parent.Tag is SPWeb))
            {
                try
                {
                    AddEventHandler(sb.SelectedNode.Parent.Tag);
                }
                catch (Exception ew)
                {
                    System.Windows.Forms.MessageBox.Show(ew.ToString());
                }
            }
        }

        /// <summary>
        /// The selected node holds the receiver and its grandparent holds the owning list, content
        /// type or web. The owner is updated and the tree refreshed only when RemoveEventHandler
        /// returns true. A grandparent of any other type leaves the receiver in place.
        /// </summary>
        private void tsmRemoveEventHandler_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPEventReceiverDefinition)
            {
                try
                {
                    SPEventReceiverDefinition receiver = sb.SelectedNode.Tag as SPEventReceiverDefinition;
                    if (sb.SelectedNode.Parent.Parent != null)
                    {
                        if (sb.SelectedNode.Parent.Parent.Tag is SPList) // delete from list
                        {
                            if (RemoveEventHandler(sb.SelectedNode.Tag as SPEventReceiverDefinition))
                            {
                                (sb.SelectedNode.Parent.Parent.Tag as SPList).Update();
                                RefreshTree();
                            }
                        }
                        else if (sb.SelectedNode.Parent.Parent.Tag is SPContentType)
                        {
                            // The content type and receiver are fetched again from the parent
                            // list's or web's collection so that Update works on that instance
                            // rather than the one cached in the tree.
                            SPContentType ct = (SPContentType)sb.SelectedNode.Parent.Parent.Tag;
                            ct = (ct.ParentList != null ? ct.ParentList.ContentTypes : ct.ParentWeb.ContentTypes)[ct.Id];
                            receiver = ct.EventReceivers[receiver.Id];

                            if (RemoveEventHandler(receiver))
                            {
                                // Update(true, false) also pushes the change to content types that
                                // inherit from this one, while plain Update() changes only this
                                // content type.
                                if (System.Windows.Forms.MessageBox.Show("Do you want to propogate this change to child content types?", string.Empty, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                    ct.Update(true, false);
                                else
                                    ct.Update();
                                RefreshTree();
                            }
                        }
                        else if (sb.SelectedNode.Parent.Parent.Tag is SPWeb)
                        {
                            if (RemoveEventHandler(sb.SelectedNode.Tag as SPEventReceiverDefinition))
                            {
                                (sb.SelectedNode.Parent.Parent.Tag as SPWeb).Update();
                                RefreshTree();
                            }
                        }
                    }
                }
                catch (Exception ew)
                {
                    System.Windows.Forms.MessageBox.Show(ew.ToString());
                }
            }
        }

        /// <summary>
        /// Shows the workflow associations of the selected content type in a modal dialog. The
        /// dialog gets the collection as it is read from the content type.
        /// </summary>
        private void tsmAssociations_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPContentType)
            {
                try
                {
                    DialogShowWorkflowAssociationsForm x = new DialogShowWorkflowAssociationsForm();
                    x.WorkflowAssociations = (sb.SelectedNode.Tag as SPContentType).WorkflowAssociations;
                    x.ShowDialog(this);
                }
                catch (Exception ew)
                {
                    System.Windows.Forms.MessageBox.Show(ew.ToString());
                }
            }
        }

        /// <summary>
        /// Has two modes. On a list or web node it opens a non-modal query dialog that runs the
        /// query itself. On the node whose Tag equals the fixed string checked below, the query
        /// runs here and the matching items are listed as child nodes of that node.
        /// </summary>
        private void tsmQuery_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && (sb.SelectedNode.Tag is SPList || sb.SelectedNode.Tag is SPWeb))
                {
                    SPList spList = sb.SelectedNode.Tag as SPList;
                    SPWeb spWeb = sb.SelectedNode.Tag as SPWeb;
                    DialogCAMLQueryForm x = new DialogCAMLQueryForm();

                    if (spList != null)
                    {
                        bool queryWeb = false;
                        // Checked list nodes take over from the selected one, so the query runs
                        // against every checked list. The selected list is added only when no
                        // checked node holds a list.
                        if (checkedNodes.Count > 0)
                        {
                            foreach (System.Windows.Forms.TreeNode node in checkedNodes)
                            {
                                if (node.Tag != null && node.Tag is SPList)
                                {
                                    x.SPLists.Add(node.Tag as SPList);
                                    queryWeb = true;
                                }
                            }
                        }

                        if (!queryWeb)
                            x.SPLists.Add(spList);
                    }
                    else if (spWeb != null)
                    {
                        // A web node passes only that web, and checked nodes are ignored in this
                        // case.
                        x.SPWebs.Add(spWeb);
                    }

                    x.ExecuteQuery = true;
                    x.Show(this);
                }
                else if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag.ToString() == @"ntagi: 1842911773")
                {
                    // The parent of this node must hold the SPList. The cast throws otherwise, and
                    // the catch at the end reports it.
                    SPList spList = (SPList)sb.SelectedNode.Parent.Tag;
                    DialogCAMLQueryForm x = new DialogCAMLQueryForm();
                    x.SPLists.Add(spList);
                    x.ExecuteQuery = false;
                    if (x.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        ExecutionData info = null;
                        // Runs the built query through the dialog's static helper with the chosen
                        // view fields and recursion. When it returns null, the existing child
                        // nodes are left as they were.
                        SPListItemCollection ls = DialogCAMLQueryForm.ExecuteSimpleQuery(spList, x.Query, x.ViewFields, x.IsRecursiveQuery, out info);

                        if (ls != null)
                        {
                            // Old results are cleared first, so running a query again replaces the
                            // list instead of appending to it.
                            if (sb.SelectedNode.Nodes.Count > 0)
                                sb.SelectedNode.Nodes.Clear();

                            foreach (SPListItem i in ls)
                            {
                                // Each item node holds its SPListItem and gets two child nodes
                                // whose Tags are fixed strings. These are the same kind of string
                                // tag that tsmQuery_Click and tsmFeatures_Click compare against.
                                System.Windows.Forms.TreeNode tn = sb.SelectedNode.Nodes.Add(string.Format(@"ntagi: 1842920273", i.ID, i.Title));
                                tn.Tag = i;
                                tn.ImageIndex = 5;
                                tn.SelectedImageIndex = 5;

                                System.Windows.Forms.TreeNode innerTag = tn.Nodes.Add(@"ntagi: 1842911959");
                                innerTag.Tag = @"ntagi: 1842914391";

                                System.Windows.Forms.TreeNode innerProperties = tn.Nodes.Add(@"ntagi: 1842915177");
                                innerProperties.Tag = @"ntagi: 1842914473";
                                innerProperties.ImageIndex = 35;
                                innerProperties.SelectedImageIndex = 35;
                            }
                        }
                    }
                }
            }
            catch (Exception ew)
            {
                System.Windows.Forms.MessageBox.Show(ew.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from the farm. The order is: raise OnSiteRefreshBegin, call
        /// DisposeObjects while the old nodes still exist, clear them, then add one node per web
        /// application with one child per site collection. OnSiteRefreshEnd is raised only when the
        /// enumeration finishes without an exception, and the finally block always restores the
        /// cursor.
        /// </summary>
        private void tsmRefresh_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // notify that we're starting
                OnSiteRefreshBegin?.Invoke(this, new SiteExplorerEventArgs(string.Empty));

                // _enableApplicationDoEvents lets the UI pump messages between steps so a long farm enumeration stays
                // responsive.
                if (_enableApplicationDoEvents)
                    System.Windows.Forms.Application.DoEvents();

                if (sb.Nodes.Count > 0)
                {
                    // DisposeObjects runs before Clear, while the old nodes and their tags can
                    // still be reached from sb.
                    DisposeObjects(null);
                    sb.Nodes.Clear();
                }
                // A new list replaces the old one, so the query handler never sees checked nodes
                // from the tree that was just cleared.
                checkedNodes = new List<System.Windows.Forms.TreeNode>();
                    
                // SPWebService.ContentService.WebApplications gives the content web applications
                // of the local farm. Each one becomes a root node tagged with its
                // SPWebApplication.
                foreach (SPWebApplication wa in SPWebService.ContentService.WebApplications)
                {
                    // add web application node
                    System.Windows.Forms.TreeNode nodeWebApp = sb.Nodes.Add(string.Format(@"ntagi: 1842912862", wa.DisplayName, wa.Name));
                    nodeWebApp.ImageIndex = 1;
                    nodeWebApp.SelectedImageIndex = 1;
                    nodeWebApp.Tag = wa;

                    // Web applications with a null or empty Sites collection still get a node, but
                    // with no children.
                    if (wa.Sites != null && wa.Sites.Count > 0)
                    {
                        // add site nodes
                        foreach (SPSite st in wa.Sites)
                        {
                            System.Windows.Forms.TreeNode nodeSite = nodeWebApp.Nodes.Add(string.Format(@"ntagi: 1842912219", st.Url));
                            nodeSite.ImageIndex = 19;
                            nodeSite.SelectedImageIndex = 19;
                            // Each site node holds the SPWeb returned by OpenWeb, not the SPSite;
                            // the recycle bin handlers take it when sb.Nodes[0].Tag is no SPWeb.
                            nodeSite.Tag = st.OpenWeb();

                            if (_enableApplicationDoEvents)
                                System.Windows.Forms.Application.DoEvents();
                        }
                    }

                    if (_enableApplicationDoEvents)
                        System.Windows.Forms.Application.DoEvents();
                }

                // notify that we're done
                OnSiteRefreshEnd?.Invoke(this, new SiteExplorerEventArgs(string.Empty));
            }
            catch (Exception ew)
            {
                System.Windows.Forms.MessageBox.Show(ew.ToString());
            }
            finally
            {
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Opens a non-modal user search dialog for the web on the selected node, and that web is
        /// handed to the dialog.
        /// </summary>
        private void tsmSearchUser_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPWeb)
            {
                DialogSearchUserForm f = new DialogSearchUserForm();
                f.Web = (SPWeb)sb.SelectedNode.Tag;
                f.Show(this);
            }
        }

        /// <summary>
        /// Shows permissions for a user node, or for a list node together with its parent web. The
        /// finally block restores the cursor and raises Complete on every path, whether or not such
        /// a node was selected.
        /// </summary>
        private void tsmItemSecurity_MouseUp(object sender, System.EventArgs e)
        {
            try
            {
                if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPUser)
                {
                    SPUser selectedUser = (SPUser)sb.SelectedNode.Tag;
                    ShowPermissionForIdentity(selectedUser);
                }
                else if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPList)
                {
                    SPList selectedList = (SPList)sb.SelectedNode.Tag;
                    // The list's ParentWeb is the web the tree holds, so it is not disposed here.
                    ShowPermissionForIdentity(selectedList.ParentWeb, selectedList);
                }
            }
            catch (Exception ew)
            {
                System.Windows.Forms.MessageBox.Show(ew.ToString());
            }
            finally
            {
                Cursor = System.Windows.Forms.Cursors.Default;
                OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Complete"));
            }
        }

        /// <summary>
        /// Shows permissions for the group on the selected node. Like the handler above, it
        /// restores the cursor and raises Complete on every path.
        /// </summary>
        private void AddtsmItemSecurity_Click(object sender, System.EventArgs e)
        {
            SPGroup selectedGroup;

            try
            {
                if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPGroup)
                {
                    selectedGroup = (SPGroup)sb.SelectedNode.Tag;
                    ShowPermissionForIdentity(selectedGroup);
                }
            }
            catch (Exception ew)
            {
                System.Windows.Forms.MessageBox.Show(ew.ToString());
            }
            finally
            {
                Cursor = System.Windows.Forms.Cursors.Default;
                OnStatusChanged?.Invoke(this, new StatusChangedEventArgs(sd.Text, "SPSiteExplorer.Complete"));
            }
        }

        /// <summary>
        /// Only the web's Url is passed to the non-modal navigation dialog, not the SPWeb object
        /// itself.
        /// </summary>
        private void tsmNavigationManager_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null && sb.SelectedNode.Tag is SPWeb)
            {
                DialogManageNavigationForm f = new DialogManageNavigationForm();
                f.WebUrl = (sb.SelectedNode.Tag as SPWeb).Url;
                f.Show(this);
            }
        }

        /// <summary>
        /// Looks up a feature by the Guid typed into UniqueId, in the scope picked by the selected
        /// node's string tag. A tag that matches none of the three cases does nothing. The dialog
        /// is closed in either case.
        /// </summary>
        private void tsmFeatures_Click(object sender, System.EventArgs e)
        {
            DialogInputForm dif;

            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null)
            {
                dif = new DialogInputForm();
                dif.SelectedObject = new HelperContainerBase();

                if (dif.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    dif.Hide();

                    // The marker string on the selected node picks the feature scope. Web scope
                    // uses the parent node's SPWeb, while site and web application scope use siteObject.
                    switch (sb.SelectedNode.Tag.ToString())
                    {
                        case @"ntagi: 1842912650": // web
                            // Web scope takes the SPWeb from the parent of the selected node, so
                            // this node must sit directly under a web node.
                            GetFeatureById((sb.SelectedNode.Parent.Tag as SPWeb).Features, (dif.SelectedObject as HelperContainerBase).UniqueId);
                            break;
                        case @"ntagi: 1842912148": // site
                            // Site and web application scope both use the siteObject field rather
                            // than the tree, so they follow whatever siteObject holds at that
                            // moment.
                            GetFeatureById(siteObject.Features, (dif.SelectedObject as HelperContainerBase).UniqueId);
                            break;
                        case @"ntagi: 1842912187": // webapp
                            GetFeatureById(siteObject.WebApplication.Features, (dif.SelectedObject as HelperContainerBase).UniqueId);
                            break;
                    }
                }

                dif.Close();
            }
        }

        /// <summary>
        /// Removes the selected feature from the collection of its parent web application, site
        /// collection or web, chosen by the parent's runtime type. The second argument of Remove is
        /// the force flag, set to true. The tree is refreshed after each removal, and a parent of
        /// any other type only shows its type name.
        /// </summary>
        private void tsmRemoveFeature_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null)
            {
                if (sb.SelectedNode.Tag is SPFeature)
                {
                    SPFeature sourceFeature = sb.SelectedNode.Tag as SPFeature;

                    if (sourceFeature.Parent is SPWebApplication)
                    {
                        (sourceFeature.Parent as SPWebApplication).Features.Remove(sourceFeature.DefinitionId, true);
                        RefreshTree();
                    }
                    else if (sourceFeature.Parent is SPSite)
                    {
                        (sourceFeature.Parent as SPSite).Features.Remove(sourceFeature.DefinitionId, true);
                        RefreshTree();
                    }
                    else if (sourceFeature.Parent is SPWeb)
                    {
                        (sourceFeature.Parent as SPWeb).Features.Remove(sourceFeature.DefinitionId, true);
                        RefreshTree();
                    }
                    else
                        System.Windows.Forms.MessageBox.Show("ntagi: 1842920225" + sourceFeature.Parent.GetType().ToString());
                }
            }
        }
        #endregion
    }
}
