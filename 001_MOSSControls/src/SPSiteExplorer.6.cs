using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Microsoft.SharePoint;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

namespace MOSSControls
{
    /// <summary>
    /// Class that has a cutomized TreeView for exploring MOSS objects
    /// Can be hosted in a Windows Form which is contained in a MOSS web part
    /// If placed within a MOSS page it will throw an error due to inability to display Windows Form control
    /// </summary>
    public partial class SPSiteExplorer : UserControl
    {
        /// <summary>
        /// Code inside the delegate runs under elevated rights. SPSite and SPWeb are created inside
        /// it so they carry that identity, and the using blocks dispose them before the delegate
        /// returns.
        /// </summary>
        protected void UpdateList(Guid SiteId, Guid WebId, Guid FieldId)
        {
            // Note: Only use this if the security accounts are correct for the objects
            SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                using (SPSite site = new SPSite(SiteId))
                {
                    using (SPWeb web = site.OpenWeb(WebId))
                    {
                        SPField field = web.Fields[FieldId];
                        // The title is overwritten with fixed text. Update() writes the change
                        // back to the server.
                        field.Title = "Test XXX";
                        field.Update();
                    }
                }
            });
        }

        /// <summary>
        /// Removes the selected node and subnodes.  If multiple nodes are checked then all those will be removed.  Only removes certain items
        /// at this time.  Doesn't support Site, Web and List Features.
        /// </summary>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        public void Remove(out ExecutionData executionData)
        {
            int numErrors = 0;
            StringBuilder errors = new StringBuilder();
            executionData = new ExecutionData();

            if (checkedNodes.Count > 0)
            {
                ExecutionData deletionTime = null;
                // The overall span covers every confirmation prompt as well as the deletions. The
                // per-node timings in deletionTime are not added to it.
                executionData.StartTime = DateTime.Now;

                foreach (TreeNode node in checkedNodes)
                {
                    // The label is read before the removal call, so the error line still names the
                    // node after its object has been deleted.
                    string nodeText = node.Text;

                    // Batch mode stops a tree refresh between nodes, but each node still asks for
                    // its own confirmation. A node the user declines also returns false, so it is
                    // listed in the error report as well.
                    if (!Remove(node, true, out deletionTime))
                    {
                        errors.AppendFormat("Cannot Remove Node {0}{1}", nodeText, System.Environment.NewLine);
                        numErrors++;
                    }
                }

                executionData.EndTime = DateTime.Now;

                if (errors.Length > 0)
                {
                    // The message reports failures against all ticked nodes. For example, 2
                    // failures among 5 ticked nodes reads "Unable to remove 2 of 5 nodes."
                    MessageBox.Show(string.Format("Unable to remove the following Nodes:\r\n\r\n{0}\r\nUnable to remove {1} of {2} nodes.\r\n\r\n{3}",
                        errors.ToString(), numErrors, checkedNodes.Count, executionData.DurationString));
                }
                RefreshTree();
            }
            else
            {
                // With nothing ticked, only the selected node is removed, in non-batch mode, so a
                // success refreshes the tree. The timing comes from that single call.
                Remove(sb.SelectedNode, false, out executionData);
            }
        }

        /// <summary>
        /// Removes the selected node.  This is the base function for removing a single node.  Currently not all MOSS objects can be removed.  They can easily be added
        /// for support.  
        /// </summary>
        /// <param name="node">The node selected on the tree to remove. </param>
        /// <param name="enableBatchMode">Setting this to true prevents a screen refresh so it supports deleting multiple checked nodes.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>true on success or false on failure</returns>
        public bool Remove(TreeNode node, bool enableBatchMode, out ExecutionData executionData)
        {
            bool result = false;
            executionData = new ExecutionData();

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // A null node or a node without a tag is skipped without a prompt and returns
                // false.
                if (node != null && node.Tag != null)
                {
                    if (MessageBox.Show(this, "Are you sure you want to remove " + node.Text + "?", "Confirm Removal", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        //special text tags
                        switch (node.Tag.ToString())
                        {
                            case "FieldGroups":
                                result = RemoveColumn(node, out executionData);
                                break;
                            case "ContentTypeGroups":
                                result = RemoveContentType(node, out executionData);
                                break;
                            case MOSSList.Items:
                                result = RemoveListItem(node, out executionData);
                                break;
                            default:
                                //actual objects in tags
                                if (node.Tag is SPContentType)
                                    result = RemoveContentType((SPContentType)node.Tag, out executionData);
                                else if (node.Tag is SPField)
                                {
                                    result = RemoveColumn((SPField)node.Tag, out executionData);
                                }
                                else if (node.Tag is SPList)
                                {
                                    result = RemoveList((SPList)node.Tag, out executionData);
                                }
                                else if (node.Tag is SPWeb)
                                {
                                    bool removeSubWebs = false;

                                    // The sub-web question is asked only when the web has
                                    // children. Declining passes false to RemoveWeb.
                                    if (((SPWeb)node.Tag).Webs.Count > 0)
                                    {
                                        removeSubWebs = MessageBox.Show("Do you want to remove all sub-webs?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes ? true : false;
                                    }

                                    result = RemoveWeb((SPWeb)node.Tag, removeSubWebs, out executionData);
                                }
                                else if (node.Tag is SPSite)
                                {
                                    result = RemoveSite((SPSite)node.Tag, out executionData);
                                }
                                else if (node.Tag is SPListItem)
                                {
                                    result = RemoveListItem((SPListItem)node.Tag, out executionData);
                                }
                                else if (node.Tag is SPFile)
                                {
                                    result = RemoveFile((SPFile)node.Tag, out executionData);
                                }
                                else if (node.Tag is SPAlert)
                                {
                                    SPWeb web = null;

                                    // An alert node is expected two levels below its web node. If
                                    // the grandparent is not a web, web stays null, and
                                    // RemoveAlert uses it only for alerts that have no user. A
                                    // node with no grandparent throws, and the catch below reports
                                    // it.
                                    if (node.Parent.Parent.Tag is SPWeb)
                                        web = node.Parent.Parent.Tag as SPWeb;

                                    result = RemoveAlert(web, (SPAlert)node.Tag, out executionData);
                                }
                                else
                                {
                                    // Unsupported tag types show a message and return false. In
                                    // batch mode they are also listed in the error report.
                                    result = false;
                                    MessageBox.Show("Unable to remove " + node.Text + " - Action Not Supported");
                                }
                                break;
                        }

                        // A single removal refreshes the tree only when it succeeded. Batch
                        // callers refresh once after the loop.
                        if (result && !enableBatchMode)
                            RefreshTree();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // The Remove* helpers also reset the cursor in their own finally blocks, so the
                // wait cursor can return to default before this point.
                Cursor.Current = Cursors.Default;
            }

            return result;
        }

        /// <summary>
        /// Removes a SPList.
        /// </summary>
        /// <param name="list">The <see cref="SPList"/> to remove</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveList(SPList list, out ExecutionData executionData)
        {
            // There is no handler here. An exception from Delete reaches the caller with EndTime
            // unset.
            executionData = new ExecutionData();
            executionData.StartTime = DateTime.Now;
            list.Delete();
            executionData.EndTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Removes a SPWeb.
        /// </summary>
        /// <param name="web">The <see cref="SPWeb"/> to remove.</param>
        /// <param name="cascadeDelete">Setting to true allows the deletion of subwebs.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveWeb(SPWeb web, bool cascadeDelete, out ExecutionData executionData)
        {
            executionData = new ExecutionData();
            executionData.StartTime = DateTime.Now;

            // Child webs are removed depth first, before their parent is deleted.
            if (web.Webs.Count > 0 && cascadeDelete)
            {
                foreach (SPWeb childWeb in web.Webs)
                {
                    using (childWeb)
                        RemoveWeb(childWeb, cascadeDelete, out ExecutionData childData);
                }
            }

            web.Delete();
            executionData.EndTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Removes a SPSite.
        /// </summary>
        /// <param name="site">The <see cref="SPSite"/> to remove.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveSite(SPSite site, out ExecutionData executionData)
        {
            // As with RemoveList, an exception from Delete reaches the caller with EndTime unset.
            executionData = new ExecutionData();
            executionData.StartTime = DateTime.Now;
            site.Delete();
            executionData.EndTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// RemoveColumn removes a SPField from within the context of a TreeNode holding the SPField.
        /// </summary>
        /// <param name="field">The <see cref="SPField"/> to remove</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveColumn(SPField field, out ExecutionData executionData)
        {
            bool result = false;
            executionData = new ExecutionData();

            try
            {
                executionData.StartTime = DateTime.Now;
                field.Delete();
                executionData.EndTime = DateTime.Now;
                result = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Unable to remove column {0}\n{1}", field.Title, ex.ToString()));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return result;
        }

        /// <summary>
        /// RemoveColumn removes all SPFields held by the child nodes of the given group TreeNode.
        /// </summary>
        /// <param name="group">The group node from which to remove.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveColumn(TreeNode group, out ExecutionData executionData)
        {
            bool result = false;
            executionData = new ExecutionData();
            executionData.StartTime = DateTime.Now;

            foreach (TreeNode node in group.Nodes)
            {
                try
                {
                    ((SPField)node.Tag).Delete();
                    // The result is true if at least one column in the group was deleted. An empty
                    // group returns false. Each failure shows its own message box.
                    result = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Unable to remove column {0}\n{1}", ((SPField)node.Tag).Title, ex.ToString()));
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            executionData.EndTime = DateTime.Now;

            return result;
        }

        /// <summary>
        /// Executes a content type remove command from within the parent web of the desired content type.
        /// </summary>
        /// <param name="ct">The <see cref="SPContentType"/> to delete.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveContentType(SPContentType ct, out ExecutionData executionData)
        {
            bool result = false;
            executionData = new ExecutionData();

            try
            {
                // The content type is fetched again by Id from its parent web before deletion. If
                // that lookup returns null, the result stays false, no message is shown and no
                // times are recorded.
                SPContentType webCT = ct.ParentWeb.ContentTypes[ct.Id];

                if (webCT != null)
                {
                    // The timing covers only the Delete call, not the lookup.
                    executionData.StartTime = DateTime.Now;
                    webCT.Delete();
                    executionData.EndTime = DateTime.Now;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Unable to remove content type {0}\n{1}", ct.Name, ex.ToString()));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return result;
        }

        /// <summary>
        /// Executes a content type remove command for every content type held by the child nodes of the given group TreeNode. 
        /// </summary>
        /// <param name="group">The group node from which to remove.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveContentType(TreeNode group, out ExecutionData executionData)
        {
            bool result = false;
            executionData = new ExecutionData();
            executionData.StartTime = DateTime.Now;

            foreach (TreeNode node in group.Nodes)
            {
                try
                {
                    // retrieve a new copy of the SPWeb object to avoid stale content type handle issues
                    SPContentType webCT = ((SPContentType)node.Tag).ParentWeb.ContentTypes[((SPContentType)node.Tag).Id];

                    if (webCT != null)
                    {
                        webCT.Delete();
                        // As with the column group, one successful deletion makes the whole group
                        // report true.
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Unable to remove content type {0}\n{1}", ((SPContentType)node.Tag).Name, ex.ToString()));
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            executionData.EndTime = DateTime.Now;
            return result;
        }

        /// <summary>
        /// Executes a list item remove command on a TreeNode holding the items to remove. 
        /// </summary>
        /// <param name="items">The node holding the items to remove.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveListItem(TreeNode items, out ExecutionData executionData)
        {
            bool result = false;
            Cursor.Current = Cursors.WaitCursor;
            executionData = new ExecutionData();
            executionData.StartTime = DateTime.Now;

            foreach (TreeNode node in items.Nodes)
            {
                try
                {
                    ((SPListItem)node.Tag).Delete();
                    // One successful item deletion makes the whole group report true. An empty
                    // group returns false.
                    result = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Unable to remove List Item {0}\n{1}", ((SPListItem)node.Tag).Title, ex.ToString()));
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            executionData.EndTime = DateTime.Now;

            return result;
        }

        /// <summary>
        /// Executes an item remove command on the desired SPListItem.
        /// </summary>
        /// <param name="item">The <see cref="SPListItem"/> to delete.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveListItem(SPListItem item, out ExecutionData executionData)
        {
            bool result = false;
            Cursor.Current = Cursors.WaitCursor;
            executionData = new ExecutionData();

            try
            {
                executionData.StartTime = DateTime.Now;
                item.Delete();
                executionData.EndTime = DateTime.Now;
                result = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Unable to remove List Item {0}\n{1}", item.Title, ex.ToString()));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return result;
        }

        /// <summary>
        /// Executes a file remove command on the desired SPFile.
        /// </summary>
        /// <param name="file">The <see cref="SPFile"/> to delete.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveFile(SPFile file, out ExecutionData executionData)
        {
            bool result = false;
            Cursor.Current = Cursors.WaitCursor;
            executionData = new ExecutionData();

            try
            {
                executionData.StartTime = DateTime.Now;
                file.Delete();
                executionData.EndTime = DateTime.Now;
                result = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Unable to remove file {0}\n{1}", file.Name, ex.ToString()));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return result;
        }

        /// <summary>
        /// Removes a SPAlert.
        /// </summary>
        /// <param name="web">The parent <see cref="SPWeb"/> that contains the alert.</param>
        /// <param name="alert">The <see cref="SPAlert"/> to delete.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns true on success or false on error.</returns>
        protected bool RemoveAlert(SPWeb web, SPAlert alert, out ExecutionData executionData)
        {
            bool result = false;
            Cursor.Current = Cursors.WaitCursor;
            executionData = new ExecutionData();

            try
            {
                executionData.StartTime = DateTime.Now;

                // Alerts that belong to a user are deleted through that user's alert collection.
                // Only alerts without a user go through the web's collection, which needs a
                // non-null web.
                if (alert.User != null)
                    alert.User.Alerts.Delete(alert.ID);
                else
                    web.Alerts.Delete(alert.ID);

                executionData.EndTime = DateTime.Now;
                result = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Unable to remove alert {0}\n{1}", alert.Title, ex.ToString()));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return result;
        }

        /// <summary>
        /// This function is used to remove a set of items from a list.
        /// </summary>
        /// <param name="spList">A valid reference to the <see cref="SPList"/> under which the items are contained.</param>
        /// <param name="ids">An int array of SharePoint item IDs to remove.  This is used to retrieve the individual <see cref="SPListItem"/>s
        /// within iteration.</param>
        /// <param name="enableBatchQuery">The batch query flag specifies whether to use the manual looping method for removal 
        /// or use the batch method to remove items.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns a <see cref="XmlDocument"/> containing a custom XML document summarizing the items that were 
        /// removed along with the results of the operaction.</returns>
        protected XmlDocument RemoveListItemsBatch(SPList spList, int[] ids, bool enableBatchQuery, out ExecutionData executionData)
        {
            int numItemsDeleted = 0;
            XmlDocument xmlDoc = CreateXMLDoc();
            Cursor.Current = Cursors.WaitCursor;
            executionData = new ExecutionData();

            try
            {
                if (!enableBatchQuery)
                {
                    XmlElement root = xmlDoc.DocumentElement;
                    // The report holds one Items element. NumItemsToDelete is the number of ids
                    // requested, and each id gets one RemovalStatus child, in input order,
                    // duplicates included.
                    XmlElement result = xmlDoc.CreateElement("Items");

                    XmlAttribute numRequestsAttrib = xmlDoc.CreateAttribute("NumItemsToDelete");
                    numRequestsAttrib.Value = ids.Length.ToString();
                    result.Attributes.Append(numRequestsAttrib);

                    executionData.StartTime = DateTime.Now;

                    foreach (int itemId in ids)
                    {
                        // Get the Removal status
                        XmlElement removalStatus = xmlDoc.CreateElement("RemovalStatus");

                        XmlAttribute xa = xmlDoc.CreateAttribute("ItemId");
                        xa.Value = itemId.ToString();
                        removalStatus.Attributes.Append(xa);

                        try
                        {
                            SPListItem listItem = null;

                            // The inner try keeps a failed lookup apart from a failed delete. A
                            // lookup failure is reported as "Invalid ItemId" and not counted. A
                            // delete failure is reported as "Failed".
                            try
                            {
                                listItem = spList.GetItemById(itemId);
                            }
                            catch (Exception)
                            {
                                xa = xmlDoc.CreateAttribute("Status");
                                xa.Value = "Invalid ItemId";

                                removalStatus.Attributes.Append(xa);
                            }

                            if (listItem != null)
                            {
                                listItem.Delete();
                                // The count rises only after Delete returns, so it matches the
                                // number of "Success" entries.
                                ++numItemsDeleted;
                                xa = xmlDoc.CreateAttribute("Status");
                                xa.Value = "Success";

                                removalStatus.Attributes.Append(xa);
                            }
                        }
                        catch (Exception)
                        {
                            xa = xmlDoc.CreateAttribute("Status");
                            xa.Value = "Failed";

                            removalStatus.Attributes.Append(xa);
                        }

                        result.AppendChild(removalStatus);
                    }

                    executionData.EndTime = DateTime.Now;

                    // On Items, the Status attribute holds the deleted count, not a text status.
                    // For example, ids {3, 7, 9} with 7 missing give NumItemsToDelete="3",
                    // Status="2", and item 7 marked "Invalid ItemId".
                    XmlAttribute countAttrib = xmlDoc.CreateAttribute("Status");
                    countAttrib.Value = numItemsDeleted.ToString();
                    result.Attributes.Append(countAttrib);

                    // Items is attached only after the loop finishes. If an exception escapes
                    // earlier, the returned document has no Items element.
                    root.AppendChild(result); //build Xml response document
                }
                else
                {
                    // The batch path writes no Items element and records no start or end time.
                    DeleteItemsBatch(spList, ids);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown here, and the partly built document is still returned. A null
                // ids array ends up here as well.
                MessageBox.Show(string.Format("Unable to remove List Items Batch\n{0}", ex.ToString()));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return xmlDoc;
        }

        /// <summary>
        /// This function is used to copy a set of items of a list.
        /// </summary>
        /// <param name="spList">A valid reference to the <see cref="SPList"/> under which the items are contained.</param>
        /// <param name="ids">An int array of SharePoint item IDs to copy.  This is used to retrieve the individual <see cref="SPListItem"/>s
        /// within iteration.</param>
        /// <param name="enableBatchQuery">The batch query flag specifies whether to use the manual looping method for copying 
        /// or a batch method, which is not supported.</param>
        /// <param name="executionData"><see cref="ExecutionData"/> representing execution duration.</param>
        /// <returns>Returns a <see cref="XmlDocument"/> containing a custom XML document summarizing the items that were 
        /// copied along with the results of the operaction.</returns>
        protected XmlDocument CopyListItems(SPList spList, int[] ids, bool enableBatchQuery, out ExecutionData executionData)
        {
            int numItemsCopied = 0;
            XmlDocument xmlDoc = CreateXMLDoc();
            Cursor.Current = Cursors.WaitCursor;
            executionData = new ExecutionData();

            try
            {
                // Only the item-by-item path produces a report. The batch path shows a message and
                // returns the document without Items and with no times recorded.
                if (!enableBatchQuery)
                {
                    XmlElement root = xmlDoc.DocumentElement;
                    XmlElement result = xmlDoc.CreateElement("Items");

                    // The copy report reuses the removal report's names (NumItemsToDelete,
                    // RemovalStatus), so both reports are read the same way.
                    XmlAttribute numRequestsAttrib = xmlDoc.CreateAttribute("NumItemsToDelete");
                    numRequestsAttrib.Value = ids.Length.ToString();
                    result.Attributes.Append(numRequestsAttrib);

                    executionData.StartTime = DateTime.Now;

                    foreach (int itemId in ids)
                    {
                        // Get the Removal status
                        XmlElement removalStatus = xmlDoc.CreateElement("RemovalStatus");

                        XmlAttribute xa = xmlDoc.CreateAttribute("ItemId");
                        xa.Value = itemId.ToString();
                        removalStatus.Attributes.Append(xa);

                        try
                        {
                            SPListItem listItem = null;

                            try
                            {
                                listItem = spList.GetItemById(itemId);
                            }
                            catch (Exception)
                            {
                                xa = xmlDoc.CreateAttribute("Status");
                                xa.Value = "Invalid ItemId";

                                removalStatus.Attributes.Append(xa);
                            }

                            if (listItem != null)
                            {
                                listItem.CopyTo(spList.RootFolder.ServerRelativeUrl);
                                // The count rises only after CopyTo returns. An exception from
                                // CopyTo is reported as "Failed" by the outer catch.
                                ++numItemsCopied;
                                xa = xmlDoc.CreateAttribute("Status");
                                xa.Value = "Success";

                                removalStatus.Attributes.Append(xa);
                            }
                        }
                        catch (Exception)
                        {
                            xa = xmlDoc.CreateAttribute("Status");
                            xa.Value = "Failed";

                            removalStatus.Attributes.Append(xa);
                        }

                        result.AppendChild(removalStatus);
                    }

                    executionData.EndTime = DateTime.Now;

                    // As in the removal report, this Status attribute holds the number of items
                    // copied.
                    XmlAttribute countAttrib = xmlDoc.CreateAttribute("Status");
                    countAttrib.Value = numItemsCopied.ToString();
                    result.Attributes.Append(countAttrib);

                    root.AppendChild(result); //build Xml response document
                }
                else
                {
                    // Not Supported on Microsoft.SharePoint.dll at this time
                    MessageBox.Show("Batch mode for copies is currently not supported.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("An unknown error has occurred.\n{0}", ex.ToString()));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return xmlDoc;
        }

        /// <summary>
        /// This handler only refreshes the tree. sc is disabled during the refresh and re-enabled
        /// in finally, even when the refresh throws.
        /// </summary>
        private void menu_RemoveSelected_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                sc.Enabled = false;
                RefreshTree();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                sc.Enabled = true;
                Cursor.Current = Cursors.Default;
            }
        }

        private void menu_btnRefreshTree(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // The Enter key reuses the click handler. The handler never reads its arguments,
                // so nulls are passed.
                menu_RemoveSelected_Click(null, null);
            }
        }
    }
}
