using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;


namespace MOSSControls
{
    public partial class SPSiteExplorer : UserControl
    {
        #region NON-UI PIECE

        /// <summary>
        /// Scans the current TOP-level website - this method is responsible for getting everything started
        /// </summary>
        /// <param name="web">The current website</param>
        /// <param name="obj">The item to scan the security for</param>
        private void LaunchSecurityScanOnTopLevelWebSite(SPWeb web, ISecurableObject obj)
        {
            // The dialog is modal, so the scan starts only after it closes with OK; its result is
            // read back from SelectedObject as the principal scan container.
            DialogInputForm form = new DialogInputForm();
            form.SelectedObject = new HelperContainerPrincipalScan(false, false, false, false);
            if (form.ShowDialog(this) != DialogResult.OK)
                return;

            HelperContainerPrincipalScan selectedPrincipalSearchCriteria = ((HelperContainerPrincipalScan)form.SelectedObject);

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            SPPrincipalInfo principalInfo;
            SPPrincipal principal;
            DataTable data;

            // Handlers get the tree view text from sd plus a starting message for the host form.
            if (OnStatusChanged != null)
                OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, Strings.ResourceProvider.Str(Strings.StringID.SECURITY_SCAN_STARTING)));

            // Resolution is searched against web.AllUsers; when nothing resolves, the method ends
            // with no message, and the wait cursor set above is not reset here.
            principalInfo = SPUtility.ResolvePrincipal(web, selectedPrincipalSearchCriteria.Principal, SPPrincipalType.All, SPPrincipalSource.All, web.AllUsers, false);
            if (principalInfo != null)
            {
                // A group is looked up among the site's groups by the resolved id; a user in the
                // user collection, so ScanObject can walk that user's group memberships.
                if (principalInfo.PrincipalType == SPPrincipalType.SharePointGroup)
                    principal = web.SiteGroups.GetByID(principalInfo.PrincipalId);
                else
                    principal = web.AllUsers.GetByID(principalInfo.PrincipalId);
                data = GetSecurityAuditTableSchema();

                // An SPList or an SPWeb starts a scan here; any other securable object leaves the
                // table empty and ends in the no-findings message.
                if (obj is SPList)
                {
                    ScanList((SPList)obj, principal, data, selectedPrincipalSearchCriteria);
                }
                else if (obj is SPWeb)
                {
                    ScanWeb((SPWeb)obj, principal, data, selectedPrincipalSearchCriteria);
                }

                // Rows are committed first so that the DataView below, filtered on CurrentRows,
                // shows every row as unchanged.
                data.AcceptChanges();

                if (data.Rows.Count > 0)
                {
                    GridForm dataView = new GridForm();
                    // Sorting uses the column named by the SECURITY_OBJECT_SCOPE resource, so that
                    // column must exist in the schema built by GetSecurityAuditTableSchema.
                    dataView.DataSource = new DataView(data, string.Empty, Strings.ResourceProvider.Str(Strings.StringID.SECURITY_OBJECT_SCOPE), DataViewRowState.CurrentRows);
                    // ID is only a sort helper set in ScanObject, so it is hidden from the user.
                    dataView.Grid.Columns["ID"].Visible = false;
                    dataView.Show(this);
                }
                else
                    MessageBox.Show(string.Format(Strings.ResourceProvider.Str(Strings.StringID.SECURITY_SCAN_NO_FINDINGS), principal.Name));
            }
        }

        /// <summary>
        /// Columns of the security scan results, in the order ScanObject fills them
        /// </summary>
        private DataTable GetSecurityAuditTableSchema()
        {
            DataTable data = new DataTable();
            data.Columns.Add(Strings.ResourceProvider.Str(Strings.StringID.OBJECT_TITLE), typeof(string));
            data.Columns.Add(Strings.ResourceProvider.Str(Strings.StringID.OBJECT_RELATIVE_URL), typeof(string));
            data.Columns.Add(Strings.ResourceProvider.Str(Strings.StringID.SECURITY_ASSIGNED_TO), typeof(string));
            data.Columns.Add(Strings.ResourceProvider.Str(Strings.StringID.OBJECT_PERMISSION_SHORTCUT), typeof(string));
            data.Columns.Add("ID", typeof(int));
            data.Columns.Add(Strings.ResourceProvider.Str(Strings.StringID.SECURITY_MEMBERSHIP), typeof(string));
            data.Columns.Add(Strings.ResourceProvider.Str(Strings.StringID.OBJECT_PERMISSION_SCOPE), typeof(string));
            data.Columns.Add(Strings.ResourceProvider.Str(Strings.StringID.OBJECT_PERMISSION_RIGHT), typeof(string));
            return data;
        }

        /// <summary>
        /// Scans the current website
        /// </summary>
        private void ScanWeb(SPWeb web, SPPrincipal principal, DataTable data, HelperContainerPrincipalScan selectedScanParameters)
        {
            if (OnStatusChanged != null)
                OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, string.Format(Strings.ResourceProvider.Str(Strings.StringID.SECURITY_SCAN_OBJECT_SITE), web.Title)));

            // A site is scanned as assigned to the principal, so group memberships are checked at
            // site level too.
            ScanObject(web as ISecurableObject, principal, data, true, web.Name, web.Url, web.ID.ToString(), Strings.ResourceProvider.Str(Strings.StringID.SECURITY_SCOPE_SITE), null);
            ScanListCollection(web.Lists, principal, data, selectedScanParameters);

            //subsites scan
            if (selectedScanParameters.AllowSubsiteScan)
            {                
                // Each subsite is scanned recursively and disposed after its subtree completes, so
                // SPWeb objects do not pile up across deep site trees.
                foreach (SPWeb subsite in web.Webs)
                {
                    ScanWeb(subsite, principal, data, selectedScanParameters);
                    subsite.Dispose();
                }
            }
        }

        /// <summary>
        /// Scans objects for security
        /// </summary>
        private void ScanObject(ISecurableObject securableObject, SPPrincipal principal, DataTable data, bool isAssignedToPrincipal, string objTitle, string objRelativeURL, string objID, string objScope, string membershipGroupName)
        {
            try
            {
                // GetAssignmentByPrincipal throws when the principal has no direct assignment on
                // this object; the catch below skips the row work in that case, and the membership
                // check still runs.
                SPRoleAssignment roleAssignment = securableObject.RoleAssignments.GetAssignmentByPrincipal(principal);
                foreach (SPRoleDefinition roleDefinition in roleAssignment.RoleDefinitionBindings)
                {
                    // Guest role bindings are left out of the results.
                    if (roleDefinition.Type != SPRoleType.Guest)
                    {
                        DataRow row = data.NewRow();
                        row[Strings.ResourceProvider.Str(Strings.StringID.OBJECT_TITLE)] = objTitle;
                        row[Strings.ResourceProvider.Str(Strings.StringID.OBJECT_RELATIVE_URL)] = objRelativeURL;
                        row[Strings.ResourceProvider.Str(Strings.StringID.SECURITY_ASSIGNED_TO)] = objID;
                        row[Strings.ResourceProvider.Str(Strings.StringID.OBJECT_PERMISSION_SHORTCUT)] = objScope;

                        // The scope text picks a numeric sort key: Site 1, Document library 2,
                        // Folder 3, Item 4, anything else 100. The cases are fixed English
                        // strings, while callers pass resource strings, so a translated scope name
                        // falls to 100.
                        switch (objScope)//-sorting
                        {
                            case "Site":
                                {
                                    row["ID"] = 1;
                                    break;
                                }
                            case "Document library":
                                {
                                    row["ID"] = 2;
                                    break;
                                }
                            case "Folder":
                                {
                                    row["ID"] = 3;
                                    break;
                                }
                            case "Item":
                                {
                                    row["ID"] = 4;
                                    break;
                                }
                            default:
                                {
                                    row["ID"] = 100;
                                    break;
                                }
                        }

                        row[(Strings.ResourceProvider.Str(Strings.StringID.SECURITY_MEMBERSHIP))] = membershipGroupName;
                        row[Strings.ResourceProvider.Str(Strings.StringID.OBJECT_PERMISSION_SCOPE)] = roleDefinition.Name;
                        row[Strings.ResourceProvider.Str(Strings.StringID.OBJECT_PERMISSION_RIGHT)] = roleDefinition.BasePermissions.ToString();
                        //insert row
                        data.Rows.Add(row);
                    }
                }
            }
            catch (Exception) { }//suppress and skip
       

            // Memberships are expanded only when the principal is an SPUser. Each group is scanned
            // again with its own name in the membership column, so a user in two groups can
            // produce rows for the object under each group as well as for the direct assignment.
            try
            {
                //check for memebership
                if (isAssignedToPrincipal)
                {
                    SPGroupCollection memberships = null;

                    if (principal is SPUser)
                        memberships = ((SPUser)principal).Groups;

                    if (memberships != null)
                    {
                        foreach (SPGroup group in memberships)
                        {
                            // The recursion passes an SPGroup, which is not an SPUser, so it stops
                            // after one level.
                            ScanObject(securableObject as ISecurableObject, group as SPPrincipal, data, isAssignedToPrincipal, objTitle, objRelativeURL, objID, objScope, group.Name);
                        }
                    }
                }
            }
            catch (Exception) { }//suppress and skip
            
        }

        /// <summary>
        /// Scans lists of a site
        /// </summary>
        private void ScanListCollection(SPListCollection lists, SPPrincipal principal, DataTable data, HelperContainerPrincipalScan selectedScanParameters)
        {
            foreach (SPList list in lists)
            {
                ScanList(list, principal, data, selectedScanParameters);
            }
        }
       
        /// <summary>
        /// Scans folders/subfolders and items of a list
        /// </summary>
        /// <param name="list">The list to scan</param>
        /// <param name="principal">Principal</param>
        /// <param name="data">Place to store results</param>
        private void ScanList(SPList list, SPPrincipal principal, DataTable data, HelperContainerPrincipalScan selectedScanParameters)
        {
            // The list itself is always scanned with memberships expanded; the optional folder and
            // item scans come after.
            ScanObject(list, principal, data, true, list.Title, list.RootFolder.ServerRelativeUrl, list.ID.ToString(), Strings.ResourceProvider.Str(Strings.StringID.SECURITY_SCOPE_LIST), null);

            if (selectedScanParameters.AllowFolderScan)
            {
                // Both folders and items use the membership-group flag for the item scan, so
                // folder membership cannot be switched on its own.
                ScanListItemCollection(list, list.Folders, principal, data, Strings.ResourceProvider.Str(Strings.StringID.SECURITY_SCOPE_FOLDER), selectedScanParameters.AllowItemScanMemebrshipGroup);
            }

            if (selectedScanParameters.AllowItemScan)
            {
                ScanListItemCollection(list, list.Items, principal, data, Strings.ResourceProvider.Str(Strings.StringID.SECURITY_SCOPE_ITEM), selectedScanParameters.AllowItemScanMemebrshipGroup);
            }
        }

        /// <summary>
        /// Scans a list when the principal is a member of a SPGroup
        /// </summary>
        private void ScanList(SPGroup group, SPList list, DataTable data, HelperContainerPrincipalScan selectedScanParameters)
        {
            ScanObject(list, group, data, true, list.Title, list.RootFolder.ServerRelativeUrl, list.ID.ToString(), Strings.ResourceProvider.Str(Strings.StringID.SECURITY_SCOPE_LIST), group.Name);
        }

        /// <summary>
        /// Scans the items or folders of a list
        /// </summary>
        private void ScanListItemCollection(SPList list, SPListItemCollection items, SPPrincipal principal, DataTable data, string scope, bool inMembershipScan)
        {
 
            // A failing item is skipped, so one unreadable item does not stop the rest of the
            // list.
            foreach (SPListItem item in items)
            {
                try
                {
                    if (item != null)
                    {
                        // An untitled item falls back to its file name when it has a file;
                        // otherwise the title stays empty.
                        string title = item.Title;
                        if (string.IsNullOrEmpty(item.Title))
                            if (item.File != null)
                                title = item.File.Name;
                       
                        ScanObject(item, principal, data, inMembershipScan, title, item.Url, item.ID.ToString(), scope, null);
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Binds the collection of features to the supplied TreeNode
        /// </summary>
        /// <param name="featuresNode">Node thats .Node collection gets filled wth SPFeatures.</param>
        /// <param name="features">The collection of features csonuming application.</param>
        protected void BindFeatures(TreeNode featuresNode, SPFeatureCollection features, SPFeatureScope scope)
        {
            // descriptiveNames holds the labels to show, mappings turns a label back into a
            // feature id, and addedIds stops the farm pass from adding features that are already
            // active.
            List<string> descriptiveNames = new List<string>();
            List<Guid> addedIds = new List<Guid>();
            Dictionary<string, Guid> mappings = new Dictionary<string, Guid>();

            foreach (SPFeature f in features)
            {
                // Features without a definition are kept under every scope, because their scope
                // cannot be known.
                if ((f.Definition == null) || (f.Definition.Scope == scope))
                {
                    String description = f.DefinitionId.ToString(); //attempt to use the ID
                    if ((f.Definition != null) && (!String.IsNullOrEmpty(f.Definition.DisplayName)))
                        description = string.Copy(f.Definition.DisplayName);//attempt to get the name

                    // A repeated label is made unique by formatting it with the id. If that
                    // formatted label also collides, mappings.Add throws.
                    if (descriptiveNames.Contains(description)) //prevent duplicates
                        description = String.Format(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_13), description, f.DefinitionId.ToString());  //if again attempt failed, then we have a couple of features reporting same suffix - put the ID there
                    descriptiveNames.Add(description);        //mark the descRiption to make sure not duplicated
                    mappings.Add(description, f.DefinitionId);//map the description to the guid (that which shows up as suffix. That way we can sort on suffixes but still use prefix for fetching features

                    addedIds.Add(f.DefinitionId);//mark the guid guid to make sure not included twice (from normal and hidden features)
                }

                if (f.Definition == null)// -- print the hidden features that we do NOT have in our feature definition list
                {
                    Debug.WriteLine(String.Format("Feature without definition: {0}", f.DefinitionId.ToString()));
                }
                else
                {
                    Debug.WriteLine(String.Format(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_16), f.Definition.Scope, f.Definition.DisplayName, f.DefinitionId.ToString()));
                }
            }

            // Definitions at this scope that are not active are added with a " (*)" suffix. The
            // node loop below uses that suffix to tell them from active features.
            foreach (SPFeatureDefinition featDef in SPFarm.Local.FeatureDefinitions)
            {
                try
                {
                    if ((featDef != null) && (featDef.Scope == scope))
                    {
                        if (!addedIds.Contains(featDef.Id))
                        {
                            String description = featDef.Id.ToString() + " (*)";
                            // A named definition is labelled by its name, an unnamed one by its
                            // id; both get the suffix.
                            if (!String.IsNullOrEmpty(featDef.DisplayName))
                                description = String.Copy(featDef.DisplayName) + " (*)";//indicate there exists a active site feature with DID which correspond with those of the hidden

                            if (descriptiveNames.Contains(description)) //prevent duplicates
                                description = String.Format(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_13), description, featDef.Id.ToString());  //if still dupes then attempt failed, then we have a couple of features reporting same suffix - put the ID there

                            descriptiveNames.Add(description);  //mark the descRiption to make sure not duplicated
                            mappings.Add(description, featDef.Id);  //map the description to the guid (that which shows up as suffix. That way we can sort on suffixes but still use prefix for fetching features

                            addedIds.Add(featDef.Id);  //mark the guid guid to make sure not included twice (from normal and hidden features)
                        }
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                    continue;
                }
            }

            // Sorting is ordinal on the label, so inactive " (*)" entries sort among active ones
            // by name.
            descriptiveNames.Sort();
            foreach (string s in descriptiveNames)
            {
                TreeNode node = null;
                // Labels without the resource suffix are resolved from the active collection, and
                // all others from the farm definitions.
                if (!s.EndsWith(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_11))) //-it is a normal site feature (active)
                {
                    SPFeature feature = features[mappings[s]];
                    String featDesc = feature.DefinitionId.ToString();
                    if ((feature.Definition != null) && (!String.IsNullOrEmpty(feature.Definition.DisplayName)))
                        featDesc = feature.Definition.DisplayName;
                    node = featuresNode.Nodes.Add(string.Format(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_12), featDesc, feature.DefinitionId));
                    
                    // A label that is only the id means the definition or its name is missing; it
                    // is shown in red. Otherwise a hidden definition is shown in gray.
                    if (featDesc == feature.DefinitionId.ToString())//no descriptive info available for this one, might be erroneous feature
                    {
                        node.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                        node.ForeColor = feature.Definition.Hidden ? System.Drawing.Color.Gray : node.ForeColor;

                    node.Tag = feature;
                }
                else
                {
                    SPFeatureDefinition featDef = SPFarm.Local.FeatureDefinitions[mappings[s]];
                    String featDesc = featDef.Id.ToString();
                    if ((featDef != null) && (!String.IsNullOrEmpty(featDef.DisplayName)))
                        featDesc = featDef.DisplayName;
                    node = featuresNode.Nodes.Add(string.Format(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_12), featDesc, featDef.Id));
                    node.ForeColor = System.Drawing.Color.Green;
                    node.Tag = featDef;
                }
                // 18 is the image-list index for feature nodes.
                node.ImageIndex = 18;
                node.SelectedImageIndex = 18;
            }
        }

        /// <summary>
        /// Checks for feature for site has been activated/deactivated at a site or site collection scope
        /// </summary>
        /// <param name="features">farm/site collection/site features collection</param>
        /// <param name="featureId">The feature id</param>
        /// <returns>True|False</returns>
        protected bool IsFeatureEnabled(SPFeatureCollection features, Guid featureId, SPFeatureScope scope)
        {
            // A definition-less feature matches under any scope, the same rule BindFeatures
            // applies.
            foreach (SPFeature f in features)
            {
                if ((f.Definition == null) || (f.Definition.Scope == scope))
                {
                    if (f.DefinitionId == featureId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the feature with the given id and the features depending on it
        /// </summary>
        /// <param name="features">Features collection</param>
        /// <param name="featureId">The id</param>
        protected void GetFeatureById(SPFeatureCollection features, Guid featureId)
        {
            string featDesc = string.Empty;
            // Active features are searched first; farm definitions are checked only when no active
            // feature has this id.
            foreach (SPFeature f in features)
            {
                if (f.DefinitionId == featureId)
                {
                    featDesc = f.DefinitionId.ToString();
                    if ((f.Definition != null) && (!String.IsNullOrEmpty(f.Definition.DisplayName)))
                        featDesc = string.Copy(f.Definition.DisplayName);
                    break;
                }
            }
            if (string.IsNullOrEmpty(featDesc))
            {
                foreach (SPFeatureDefinition fd in SPFarm.Local.FeatureDefinitions)
                {
                    if (fd.Id == featureId)
                    {
                        featDesc = fd.Id.ToString();
                        if ((fd != null) && (!String.IsNullOrEmpty(fd.DisplayName)))
                            featDesc = string.Copy(fd.DisplayName);
                        break;
                    }
                }
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_1), Environment.NewLine);
            // Each definition that lists featureId among its activation dependencies is appended
            // once; the break stops duplicate lines from the same definition.
            foreach (SPFeatureDefinition featDef in SPFarm.Local.FeatureDefinitions)
            {
                foreach (SPFeatureDependency feature in featDef.ActivationDependencies)
                {
                    if (feature.FeatureId == featureId)
                    {
                        string def = featDef.Id.ToString();
                        if ((featDef != null) && (!String.IsNullOrEmpty(featDef.DisplayName)))
                            def = string.Copy(featDef.DisplayName);

                        sb.AppendFormat(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_19), def, Environment.NewLine);
                        break;
                    }
                }
            }
            // featDesc stays empty only when neither source knows the id, and then the not-found
            // message is shown.
            if (!string.IsNullOrEmpty(featDesc))
                MessageBox.Show(String.Format(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_17), featDesc, sb.ToString(), Environment.NewLine));
            else
                MessageBox.Show(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_18));
        }

        /// <summary>
        /// Binds the nested list of files/folders within a directory/subdirectory
        /// </summary>
        /// <param name="parentNode">the current list view itme</param>
        /// <param name="folder">The current folder</param>
        protected void BindFolders(TreeNode parentNode, SPFolder folder)
        {
            TreeNode item;
            
            // Only non-root folders get a node for their own item.
            if (folder.Item != null)//Root folder does not have an item associated with iot
            {
                item = parentNode.Nodes.Add(string.Format(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_2), folder.Item.ID, folder.Name, folder.Url));
                item.Tag = folder.Item;
                item.ImageIndex = 14;
                item.SelectedImageIndex = 14;
            }

            //add dummy node for expansion of current folder
            item = parentNode.Nodes.Add(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_4));
            // The tag marks this node as an expansion placeholder; the expand handling appears to
            // rely on the tag rather than the node text.
            item.Tag = Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_4);//IMPORTANT to add a tag
            item.ImageIndex = 0;
            item.SelectedImageIndex = 0;

            //Add dummy node for membership assignment for current site or current sub site
            // The parent web is the one the folder was opened from, so it is left open for its
            // owner. Lists[ParentListId] throws when the list is not found, and the exception
            // then leaves the method, so subfolders are not bound.
            SPWeb web = folder.ParentWeb;
            if (web.Lists[folder.ParentListId].BaseType == SPBaseType.DocumentLibrary)//create dummynode against document libraries only
            {
                item = parentNode.Nodes.Add(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_3));
                item.Tag = Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_3); ;//IMPORTANT to add a tag
                item.ImageIndex = 0;
                item.SelectedImageIndex = 0;
            }

            // Subfolders are wrapped so they can be sorted with FolderDataComparer before nodes
            // are added.
            List<WrapperClasses.FolderData> subFolders = new List<WrapperClasses.FolderData>();
            foreach (SPFolder f in folder.SubFolders)
            {
                subFolders.Add(new WrapperClasses.FolderData(f));
            }
            subFolders.Sort(new WrapperClasses.FolderData.FolderDataComparer());

            foreach (WrapperClasses.FolderData fd in subFolders)
            {
                SPFolder subfolder = fd.Folder;
                item = parentNode.Nodes.Add(string.Format(Strings.ResourceProvider.Str(Strings.StringID.SPSR_SITE_SITEEXPLORER_CONTROL_10), subfolder.Name, subfolder.Url));
                item.Tag = subfolder;
                item.ImageIndex = 13;
                item.SelectedImageIndex = 13;
                item.ToolTipText = subfolder.Url;

                // Folders with no list item, such as system folders, are dimmed.
                if (subfolder.Item == null)//dim color of folders without an associated item
                {
                    item.ForeColor = System.Drawing.Color.Gray;
                }
            }
        }
        #endregion

        #region POPUP MENU
 
        /// <summary>
        /// Opens the property dialog modally for whatever object a node's Tag holds.
        /// </summary>
        protected void BindProperties(object item)
        {
            DialogShowItemPropertiesForm form = new DialogShowItemPropertiesForm();
            form.SelectedObject = item;
            form.ShowDialog(this);
        }

        /// <summary>
        /// Shows the permissions of a user or a group on the sites
        /// </summary>
        private void ShowPermissionForIdentity(SPPrincipal principal)
        {
            PrincipalScan(principal);
        }

        /// <summary>
        /// Shows the permissions of a principal, asked for, on a list and its content
        /// </summary>
        private void ShowPermissionForIdentity(SPWeb web, SPList list)
        {
            LaunchSecurityScanOnTopLevelWebSite(web, list);
        }
        #endregion
    }
}
