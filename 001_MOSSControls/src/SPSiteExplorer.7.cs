/*
 * Handles a click on the site explorer tree by reading the clicked node's Tag and filling in that
 * node's children on demand. A Tag is either a string marker or a SharePoint object. For a marker,
 * the parent node's Tag holds the SharePoint object that owns the children. An object Tag reaches
 * the default branch, which acts on its type. Most marker branches clear the node and rebuild its
 * children from the parent's object, tagging each child with the object it shows so later clicks
 * can drill further. The handler reads the siteObject field for web application and site data,
 * raises OnTreeviewNodeDoubleClicked after the switch, and reports any exception in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web.Services.Description;
using System.IO;
using System.Web.Services;
using System.Web.Services.Discovery;
using System.DirectoryServices;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Workflow;


namespace MOSSControls
{
    /// <summary>
    /// Assist with the exploring of a SharePoint server.
    /// </summary>
    public partial class SPSiteExplorer : UserControl
    {
        /// <summary>
        /// Runs on every mouse click on a node. Marker children are rebuilt from the SharePoint
        /// collections on each click, so the tree shows what those collections hold at that moment
        /// rather than a cached copy.
        /// </summary>
        private void SPTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                // The cursor is set before any SharePoint collection is read. The finally block at
                // the end restores the default cursor whether or not a branch throws.
                this.Cursor = Cursors.WaitCursor;
                // A node with no Tag skips the switch entirely but still raises
                // OnTreeviewNodeDoubleClicked below.
                if (e.Node.Tag != null)
                {
                    // Object tags are converted to text here too. Any text that matches no case
                    // label falls through to the default branch, which then tests the Tag's type
                    // instead.
                    string oid = e.Node.Tag.ToString();
                    switch (oid)
                    {
                        case ContentType.EventRecievers:
                            // Clearing first means a repeat click rebuilds the list instead of
                            // appending a second copy of every receiver. Most branches below use
                            // the same clear-then-add pattern.
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // The default branch adds this marker directly under a content type
                            // node, so Parent.Tag is the SPContentType. The null check covers only
                            // the receiver collection.
                            SPContentType contentType = (SPContentType)e.Node.Parent.Tag;
                            if (contentType.EventReceivers != null)
                            {
                                foreach (SPEventReceiverDefinition erd in contentType.EventReceivers)
                                {
                                    // Each receiver node shows its class, event type and sequence
                                    // number. The definition is kept in Tag, where listeners of
                                    // the click event can reach it through the node.
                                    TreeNode node = e.Node.Nodes.Add(string.Format("Reciever: {0}, Type: {1}, Sequence Number: {2}", erd.Class, erd.Type.ToString(), erd.SequenceNumber.ToString()));
                                    node.Tag = erd;
                                    // ImageIndex and SelectedImageIndex get the same value, so the
                                    // node's icon does not change when it is selected.
                                    node.ImageIndex = 10;
                                    node.SelectedImageIndex = 10;
                                }
                            }
                            break;
                        case WebContentType.EventRecievers:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // Parent.Tag is cast to SPWeb. A parent holding any other type makes
                            // the cast throw, and the catch block at the end reports it.
                            SPWeb web = (SPWeb)e.Node.Parent.Tag;
                            foreach (SPEventReceiverDefinition erd in web.EventReceivers)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("Reciever: {0}, Type: {1}, Sequence Number: {2}", erd.Class, erd.Type.ToString(), erd.SequenceNumber.ToString()));
                                node.Tag = erd;
                                node.ImageIndex = 10;
                                node.SelectedImageIndex = 10;
                            }
                            break;
                        case DocumentLibrary.EventReceivers:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // Same receiver listing, but taken from the document library held by
                            // the parent node.
                            SPDocumentLibrary library = (SPDocumentLibrary)e.Node.Parent.Tag;
                            foreach (SPEventReceiverDefinition erd in library.EventReceivers)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("Reciever: {0}, Type: {1}, Sequence Number: {2}", erd.Class, erd.Type.ToString(), erd.SequenceNumber.ToString()));
                                node.Tag = erd;
                                node.ImageIndex = 10;
                                node.SelectedImageIndex = 10;
                            }
                            break;
                        case DocumentLibrary.ContentTypes:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // library was declared in the previous section. All sections of a
                            // switch share one scope, so later sections assign it again without
                            // redeclaring it.
                            library = (SPDocumentLibrary)e.Node.Parent.Tag;
                            foreach (SPContentType Cti in library.ContentTypes)
                            {
                                TreeNode node = e.Node.Nodes.Add(Cti.Name);
                                node.Tag = Cti;
                                node.ImageIndex = 8;
                                node.SelectedImageIndex = 8;
                            }
                            break;
                        case DocumentLibrary.Columns:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            library = (SPDocumentLibrary)e.Node.Parent.Tag;
                            // Column labels read 'Title [StaticName]'; for example, a field titled
                            // Due Date with static name DueDate shows as 'Due Date [DueDate]'.
                            foreach (SPField ActionSPFields in library.Fields)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("{0} [{1}]", ActionSPFields.Title, ActionSPFields.StaticName));
                                node.Tag = ActionSPFields;
                                node.ImageIndex = 8;
                                node.SelectedImageIndex = 8;
                            }
                            break;
                        case DocumentLibrary.Items:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // items and folder are set by whichever parent shape below matches.
                            // folder stays null in the plain library case, which keeps the file
                            // fallback after the loop from running.
                            SPListItemCollection items = null;
                            SPFolder folder = null;
                            // Three shapes are accepted: the marker under a library, under a
                            // folder node, or one level deeper with the library on the
                            // grandparent. In the last shape the library's root folder supplies
                            // the items.
                            if (e.Node.Parent.Tag is SPDocumentLibrary)
                            {
                                library = (SPDocumentLibrary)e.Node.Parent.Tag;
                                items = library.Items;
                            }
                            else if (e.Node.Parent.Tag is SPFolder)
                            {
                                folder = (SPFolder)e.Node.Parent.Tag;
                                items = GetFolderItems(folder);
                            }
                            else if ((e.Node.Parent.Parent.Tag) is SPDocumentLibrary)
                            {
                                library = (SPDocumentLibrary)e.Node.Parent.Parent.Tag;
                                items = GetFolderItems(library.RootFolder);
                                folder = library.RootFolder;
                            }
                            // Only items that carry a file get a node; items without a file are
                            // skipped.
                            foreach (SPListItem item in items)
                            {

                                if (null != item.File)
                                {
                                    // The two-argument Add uses the item URL as the node's key and
                                    // the formatted text as its label, so the collection's key
                                    // lookup can later find the node by URL.
                                    TreeNode fileNode = e.Node.Nodes.Add(item.Url, string.Format("ID: {0}, File Name: {1},Item URL:{2}", item.ID, item.File.Name, item.Url));
                                    fileNode.Tag = item.File;
                                    fileNode.ImageIndex = 14;
                                    fileNode.SelectedImageIndex = 14;
                                    // Each file node gets two marker children, one for receivers
                                    // and one for its folder. Their Tags are string constants that
                                    // a later click resolves through this same switch.
                                    TreeNode subNode = fileNode.Nodes.Add(RecieverProperty);
                                    subNode.Tag = WebRecieverProperty;
                                    TreeNode subFolderNode = fileNode.Nodes.Add(FolderProperty);
                                    subFolderNode.Tag = FileFolderProperty;
                                    subFolderNode.ImageIndex = 35;
                                    subFolderNode.SelectedImageIndex = 35;
                                }
                            }
                            // Fallback for a folder whose item query returned nothing but which
                            // still holds files. The files are listed straight from the folder,
                            // without the two marker children. It needs a known folder, so it
                            // never runs when the parent is the library itself.
                            if (0 == items.Count && null != folder && folder.Files.Count > 0)
                            {
                                foreach (SPFile file in folder.Files)
                                {

                                    if (null != file)
                                    {
                                        // These nodes are keyed by file URL like the item nodes
                                        // above, so both kinds can be looked up the same way.
                                        TreeNode fileNode = e.Node.Nodes.Add(file.Url, string.Format("ID: {0}, File Name: {1},Item URL:{2}", file, file.Name, file.Url));
                                        fileNode.Tag = file;
                                        fileNode.ImageIndex = 14;
                                        fileNode.SelectedImageIndex = 14;
                                    }
                                }
                            }
                            break;
                        case DocumentLibrary.Folders:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            library = (SPDocumentLibrary)e.Node.Parent.Tag;
                            // BindFolders fills the clicked node starting from the library's root
                            // folder.
                            BindFolders(e.Node, library.RootFolder);
                            break;
                        case MOSSList.Folders:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            SPList list = (SPList)e.Node.Parent.Tag;
                            // Lists get the same folder tree, starting from the list's root
                            // folder.
                            BindFolders(e.Node, list.RootFolder);
                            break;
                        case MOSSList.Forms:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            SPList mossList = (SPList)e.Node.Parent.Tag;
                            // Forms and views share one node. Forms come first, labelled 'type -
                            // url', then views labelled 'title - url', and the URL is repeated in
                            // the tooltip.
                            foreach (SPForm form in mossList.Forms)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("{0} - {1}", form.Type.ToString(), form.Url));
                                node.Tag = form;
                                node.ImageIndex = 0;
                                node.SelectedImageIndex = 0;
                                node.ToolTipText = form.Url;
                            }
                            foreach (SPView view in mossList.Views)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("{0} - {1}", view.Title, view.Url));
                                node.Tag = view;
                                node.ImageIndex = 0;
                                node.SelectedImageIndex = 0;
                                node.ToolTipText = view.Url;
                            }
                            break;
                        case DocumentLibrary.Forms:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // The parent is cast to SPList, not SPDocumentLibrary, so a library's
                            // forms and views are listed exactly like a list's.
                            SPList docLibrary = (SPList)e.Node.Parent.Tag;
                            foreach (SPForm form in docLibrary.Forms)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("{0} - {1}", form.Type.ToString(), form.Url));
                                node.Tag = form;
                                node.ImageIndex = 0;
                                node.SelectedImageIndex = 0;
                                node.ToolTipText = form.Url;
                            }
                            foreach (SPView view in docLibrary.Views)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("{0} - {1}", view.Title, view.Url));
                                node.Tag = view;
                                node.ImageIndex = 0;
                                node.SelectedImageIndex = 0;
                                node.ToolTipText = view.Url;
                            }
                            break;
                        case MOSSList.EventRecievers:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            list = (SPList)e.Node.Parent.Tag;
                            // Receivers registered on the list in the parent node, labelled the
                            // same way as the other receiver listings.
                            foreach (SPEventReceiverDefinition erd in list.EventReceivers)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("Reciever: {0}, Type: {1}, Sequence Number: {2}", erd.Class, erd.Type.ToString(), erd.SequenceNumber.ToString()));
                                node.Tag = erd;
                                node.ImageIndex = 10;
                                node.SelectedImageIndex = 10;
                            }
                            break;
                        case MOSSList.Items:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // items is reset because this section shares the variable with the
                            // library items section. folder is only assigned here, never read.
                            items = null;
                            // Same three parent shapes as the library items branch, but for
                            // SPList. When none matches, items stays null and the loop below is
                            // skipped.
                            if (e.Node.Parent.Tag is SPList)
                            {
                                list = (SPList)e.Node.Parent.Tag;
                                items = list.Items;
                            }
                            else if (e.Node.Parent.Tag is SPFolder)
                            {
                                folder = (SPFolder)e.Node.Parent.Tag;
                                items = GetFolderItems(folder);
                            }
                            else if ((e.Node.Parent.Parent.Tag) is SPList)
                            {
                                list = (SPList)e.Node.Parent.Parent.Tag;
                                items = GetFolderItems(list.RootFolder);
                            }
                            if (null != items)
                            {
                                foreach (SPListItem item in items)
                                {
                                    string itemTitle = null;
                                    try
                                    {
                                        // An empty title falls back to the item name, and so does
                                        // a Title read that throws, so every item node gets a
                                        // label.
                                        itemTitle = String.IsNullOrEmpty(item.Title) ? item.Name : item.Title;
                                    }
                                    catch
                                    {
                                        itemTitle = item.Name;
                                    }
                                    TreeNode node = e.Node.Nodes.Add(string.Format("ID: {0}, Title: {1},Item URL:{2}", item.ID, itemTitle, item.Url));
                                    node.Tag = item;
                                    node.ImageIndex = 14;
                                    node.SelectedImageIndex = 14;
                                    // Item nodes get receiver and folder marker children tagged
                                    // with the instance constants. These differ from the file
                                    // constants used for document library items, so a later click
                                    // takes a different branch.
                                    TreeNode subNode = node.Nodes.Add(RecieverProperty);
                                    subNode.Tag = InstanceRecieverProperty;
                                    TreeNode subFolderNode = node.Nodes.Add(FolderProperty);
                                    subFolderNode.Tag = InstanceFolderProperty;
                                    subFolderNode.ImageIndex = 35;
                                    subFolderNode.SelectedImageIndex = 35;
                                }
                            }
                            break;
                        case MOSSList.InstanceItemEventRecievers:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // The receivers shown belong to the item's parent list, not to the
                            // item itself, so every item of one list shows the same set.
                            SPListItem tagItem = (SPListItem)e.Node.Parent.Tag;
                            SPList listBelongingToItem = tagItem.ParentList;
                            foreach (SPEventReceiverDefinition erd in listBelongingToItem.EventReceivers)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("Reciever: {0}, Type: {1}, Sequence Number: {2}", erd.Class, erd.Type.ToString(), erd.SequenceNumber.ToString()));
                                node.Tag = erd;
                                node.ImageIndex = 10;
                                node.SelectedImageIndex = 10;
                            }
                            break;
                        case MOSSList.WebInstanceItemEventRecievers:
                            // Clear runs without the count check; on an empty collection it does
                            // nothing, so the result matches the other branches.
                            e.Node.Nodes.Clear();
                            // The parent here is a file node, so the receivers are read from the
                            // SPFile.
                            SPFile fileTagItem = (SPFile)e.Node.Parent.Tag;
                            foreach (SPEventReceiverDefinition erd in fileTagItem.EventReceivers)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("Reciever: {0}, Type: {1}, Sequence Number: {2}", erd.Class, erd.Type.ToString(), erd.SequenceNumber.ToString()));
                                node.Tag = erd;
                                node.ImageIndex = 10;
                                node.SelectedImageIndex = 10;
                            }
                            break;
                        case MOSSList.ContentType:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            list = (SPList)e.Node.Parent.Tag;
                            // Content types attached to the list, each kept in its node's Tag. A
                            // later click on one of them reaches the default branch.
                            foreach (SPContentType Cti in list.ContentTypes)
                            {
                                TreeNode node = e.Node.Nodes.Add(Cti.Name);
                                node.Tag = Cti;
                                node.ImageIndex = 8;
                                node.SelectedImageIndex = 8;
                            }
                            break;
                        case MOSSList.Columns:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            list = (SPList)e.Node.Parent.Tag;
                            // List columns, labelled 'Title [StaticName]' like the library and
                            // content type column listings.
                            foreach (SPField ActionSPFields in list.Fields)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("{0} [{1}]", ActionSPFields.Title, ActionSPFields.StaticName));
                                node.Tag = ActionSPFields;
                                node.ImageIndex = 8;
                                node.SelectedImageIndex = 8;
                            }
                            break;
                        case WebContentType.Columns:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            web = (SPWeb)e.Node.Parent.Tag;
                            // Column and content type listings for a web are delegated to
                            // BindColumns and BindContentTypes, which receive the node to fill.
                            BindColumns(web, e.Node);
                            break;
                        case WebContentType.ContentTypes:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            web = (SPWeb)e.Node.Parent.Tag;
                            BindContentTypes(web, e.Node, false);
                            break;
                        case ContentType.Columns:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // The content type comes from the parent because the default branch
                            // adds this marker directly under an SPContentType node.
                            contentType = (SPContentType)e.Node.Parent.Tag;
                            foreach (SPField ActionSPFields in contentType.Fields)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("{0} [{1}]", ActionSPFields.Title, ActionSPFields.StaticName));
                                node.Tag = ActionSPFields;
                                node.ImageIndex = 8;
                                node.SelectedImageIndex = 8;
                            }
                            break;
                        case MOSSList.WorkflowAssociations:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // Association labels show the association name together with its task
                            // list and history list titles.
                            list = (SPList)e.Node.Parent.Tag;

                            foreach (SPWorkflowAssociation lWAssociations in list.WorkflowAssociations)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("Name :{0},TaskListTitle: {1},HistoryListTitle:{2}", lWAssociations.Name, lWAssociations.TaskListTitle, lWAssociations.HistoryListTitle));
                                node.Tag = lWAssociations;
                                node.ImageIndex = 34;
                                node.SelectedImageIndex = 34;

                            }
                            break;
                        case WebContentType.WorkflowAssociations:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // Although the constant belongs to WebContentType, the default branch
                            // places this marker under a content type node, so the parent is cast
                            // to SPContentType.
                            contentType = (SPContentType)e.Node.Parent.Tag;
                            foreach (SPWorkflowAssociation wAssociations in contentType.WorkflowAssociations)
                            {
                                TreeNode node = e.Node.Nodes.Add(string.Format("Name :{0},TaskListTitle: {1},HistoryListTitle:{2}", wAssociations.Name, wAssociations.TaskListTitle, wAssociations.HistoryListTitle));
                                node.Tag = wAssociations;
                                node.ImageIndex = 10;
                                node.SelectedImageIndex = 10;

                            }
                            break;
                        case MOSSList.InstanceItemWorkflowAssociations:
                        // Two marker constants share this branch because the parent can be a list
                        // item or a file. A file is mapped to its list item through SPFile.Item
                        // before its workflows are read.
                        case DocLibraryInstance.ItemWorkflowAssociations:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            SPListItem item1 = null;
                            if (e.Node.Parent.Tag is SPListItem)
                                item1 = (SPListItem)e.Node.Parent.Tag;
                            else
                                item1 = ((SPFile)e.Node.Parent.Tag).Item;
                            // These are workflow instances on the item, not associations. Each
                            // label uses the name of the association the instance came from, plus
                            // its completed, locked, state and new-events values.
                            foreach (SPWorkflow wAssociation in item1.Workflows)
                            {
                                TreeNode node = e.Node.Nodes.Add(String.Format("Name :{0},IsCompleted: {1},IsLocked:{2},InternalState:{3},HasNewEvents:{4}", wAssociation.ParentAssociation.Name, wAssociation.IsCompleted, wAssociation.IsLocked, wAssociation.InternalState.ToString(), wAssociation.HasNewEvents));
                                node.Tag = wAssociation;
                                node.ImageIndex = 10;
                                node.SelectedImageIndex = 10;
                            }
                            break;
                        case MOSSWeb.Webs:
                            // Unlike the other branches, sub-webs are loaded only while the node
                            // is still empty, so repeat clicks keep the existing children.
                            if (e.Node.Nodes.Count == 0)
                                AddWebs(e.Node, ((SPWeb)e.Node.Parent.Tag).Webs,
                                    0);
                            break;
                        case MOSSWeb.Jobs:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            TreeNode jobs = e.Node;
                            // jobList holds the display keys, and jobIds maps each key to its job
                            // Id, so the sorted keys can be turned back into job definitions.
                            List<string> jobList = new List<string>();
                            Dictionary<string, Guid> jobIds = new Dictionary<string, Guid>();
                            foreach (SPJobDefinition job in siteObject.WebApplication.JobDefinitions)
                            {
                                // A title already seen gets the job Id appended, which keeps the
                                // dictionary keys distinct. Two jobs titled Cleanup become
                                // 'Cleanup' and 'Cleanup : ' followed by the second job's Id, so
                                // Add meets no duplicate key.
                                string title = String.Copy(job.Title);
                                if (jobList.Contains(job.Title))
                                    title = String.Format("{0} : {1}", job.Title, job.Id.ToString());
                                jobList.Add(title);
                                jobIds.Add(title, job.Id);
                            }
                            // Sorting is done on the title keys, so nodes appear in title order
                            // even though their labels start with the job Name.
                            jobList.Sort();
                            foreach (string id in jobList)
                            {
                                // Each job is fetched again by Id from the web application's
                                // collection, not reused from the first loop.
                                SPJobDefinition job = siteObject.WebApplication.JobDefinitions[jobIds[id]];
                                // The format places argument 1 first, so a job named N with title
                                // T is labelled 'N - T'.
                                TreeNode jobNode = jobs.Nodes.Add(string.Format("{1} - {0}", job.Title, job.Name));
                                jobNode.Tag = job;
                                jobNode.ImageIndex = 27;
                                jobNode.SelectedImageIndex = 27;
                            }
                            break;
                        case MOSSWeb.WebAppFeatures:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // The feature branches differ only in source and scope: web
                            // application and site features come from siteObject, web features
                            // from the web in the parent node.
                            BindFeatures(e.Node, siteObject.WebApplication.Features, SPFeatureScope.WebApplication);
                            break;
                        case MOSSWeb.SiteFeatures:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            BindFeatures(e.Node, siteObject.Features, SPFeatureScope.Site);
                            break;
                        case MOSSWeb.WebFeatures:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            BindFeatures(e.Node, ((SPWeb)e.Node.Parent.Tag).Features, SPFeatureScope.Web);
                            break;
                        case MOSSWeb.AllUsers:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            web = (SPWeb)e.Node.Parent.Tag;
                            // Three user views come from the same parent web: AllUsers, Users and
                            // SiteUsers. Each is handed to BindUsers with the node to fill.
                            BindUsers(web.AllUsers, e.Node);
                            break;
                        case MOSSWeb.Users:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            web = (SPWeb)e.Node.Parent.Tag;
                            BindUsers(web.Users, e.Node);
                            break;
                        case MOSSWeb.SiteUsers:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            web = (SPWeb)e.Node.Parent.Tag;
                            BindUsers(web.SiteUsers, e.Node);
                            break;
                        case MOSSWeb.MyAlerts:
                        // The literal label routes a second marker text to the same alert listing.
                        case "GetMyAlerts":
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            // The parent may be a user or a web. A parent of any other type leaves
                            // the node empty after the clear.
                            if (e.Node.Parent.Tag is SPUser)
                            {
                                SPUser user = (SPUser)e.Node.Parent.Tag;
                                BindUserAlerts(user.Alerts, e.Node);
                            }
                            else if (e.Node.Parent.Tag is SPWeb)
                            {
                                web = (SPWeb)e.Node.Parent.Tag;
                                BindUserAlerts(web.Alerts, e.Node);
                            }
                            break;
                        case MOSSWeb.Groups:
                            if (e.Node.Nodes.Count > 0)
                                e.Node.Nodes.Clear();
                            web = (SPWeb)e.Node.Parent.Tag;
                            // Groups of the parent web are listed through BindGroups. Each group
                            // node can later list its members through the default branch.
                            BindGroups(web.Groups, e.Node);
                            break;
                        case MOSSProperties.Webs:
                        case MOSSProperties.Content:
                        case MOSSProperties.Home:
                            // Property markers add no children. BindProperties receives the
                            // parent's object, whatever its type.
                            BindProperties(e.Node.Parent.Tag);
                            break;
                        default:
                            // The default branch handles nodes tagged with a SharePoint object. It
                            // clears the node first when a branch below rebuilds its children.
                            if (e.Node.Nodes.Count > 0 && (e.Node.Tag is SPContentType || e.Node.Tag is SPList || e.Node.Tag is SPFolder || e.Node.Tag is SPGroup))
                                e.Node.Nodes.Clear();
                            // A content type node gets three marker children, which lead back to
                            // the ContentType.Columns, ContentType.EventRecievers and
                            // WebContentType.WorkflowAssociations cases above.
                            if (e.Node.Tag is SPContentType)
                            {
                                TreeNode columnsNode = e.Node.Nodes.Add(ColumnProperty);
                                columnsNode.Tag = ContentType.Columns;
                                columnsNode.ImageIndex = 0;
                                columnsNode.SelectedImageIndex = 0;
                                TreeNode receiversNode = e.Node.Nodes.Add(RecieverProperty);
                                receiversNode.Tag = ContentType.EventRecievers;
                                receiversNode.ImageIndex = 0;
                                receiversNode.SelectedImageIndex = 0;
                                TreeNode workflowsNode = e.Node.Nodes.Add(WorkflowAssociationProperty);
                                workflowsNode.Tag = WebContentType.WorkflowAssociations;
                                workflowsNode.ImageIndex = 0;
                                workflowsNode.SelectedImageIndex = 0;
                                // Listeners are told which content type was clicked, together with
                                // the site URL of the address box.
                                if (OnContentTypeDoubleClicked != null)
                                    OnContentTypeDoubleClicked(this, new ContentTypeEventArgs(
                                        this.sd.Text,
                                        ((SPContentType)e.Node.Tag).Name));
                            }
                            else if (e.Node.Tag is SPJobDefinition)
                            {
                                // A click on a job definition passes the job, together with the
                                // schedule returned by GetJobSchedule, to UpdateJobDefinition.
                                UpdateJobDefinition(e.Node.Tag as SPJobDefinition, GetJobSchedule(e.Node.Tag as SPJobDefinition));
                            }
                            else if (e.Node.Tag is SPSite)
                            {
                                // Site and web nodes add no children here; the whole tree is
                                // reloaded from the object's URL through RefreshTree.
                                RefreshTree(((SPSite)e.Node.Tag).Url);
                            }
                            else if (e.Node.Tag is SPWeb)
                            {
                                RefreshTree(((SPWeb)e.Node.Tag).Url);
                            }
                            else if (e.Node.Tag is SPList)
                            {
                                // Lists and folders are rebuilt into the clicked node, which was
                                // cleared above, by BindList and BindFolders.
                                BindList(e.Node.Tag as SPList, null, e.Node);
                            }
                            else if (e.Node.Tag is SPFolder)
                            {
                                BindFolders(e.Node, e.Node.Tag as SPFolder);
                            }
                            else if (e.Node.Tag is SPGroup)
                            {
                                // A group node lists its members through BindUsers.
                                SPGroup group = (SPGroup)e.Node.Tag;
                                BindUsers(group.Users, e.Node);
                            }
                            break;
                    }
                }
                // Raised after every click that completes, whether the node is tagged or not. It
                // is skipped when a branch throws, because control then jumps to the catch block.
                if (null != OnTreeviewNodeDoubleClicked)
                {
                    OnTreeviewNodeDoubleClicked(this, e);
                }
            }
            catch (Exception ex)
            {
                // ex.ToString includes the exception type, message and stack trace, so a failure
                // in any branch is shown to the user instead of escaping the handler.
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
    }
}
