/*
 * Builds the behavior of the SPSiteExplorer control by attaching handlers in its constructor: a
 * checkbox rule, selection and Ctrl+C handlers, a right-click handler, and click handlers that act
 * on sb.SelectedNode. The right-click handler shapes the shared menu sk around the clicked node's
 * Tag. The import, export and removal handlers call Import, Export, Remove, SaveExportFile and the
 * list-item helpers, and wrap that work in OnStatusChanged messages that end with "Ready". Several
 * handlers cast sb.SelectedNode.Tag to SPList without a check, because the right-click handler
 * enables those items only for list tags. The settings fields are shared by the options dialog and
 * by Load, which applies the display flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Workflow;
using System.Linq;

namespace MOSSControls
{
    public partial class SPSiteExplorer : UserControl
    {
        /// <summary>
        /// Wires all tree and menu handlers at construction. Settings such as _showCheckBoxes, _showToolbar and _showAddressBar are
        /// applied later, on Load.
        /// </summary>
        public SPSiteExplorer()
        {
            InitializeComponent();
            // checkedNodes holds the checked nodes in the order they were checked. It must exist
            // before the AfterCheck handler below can fire, because that handler reads its Count
            // and its first entry.
            checkedNodes = new List<TreeNode>();
            // Keeps every checked node of one kind: the first checked node fixes the kind, and
            // checkedNodes[0] is the reference for each later check. Example: with an SPList node
            // checked, checking an SPWeb node leaves sameTypeFlag false, so that node is unchecked
            // again at once.
            sb.AfterCheck += new TreeViewEventHandler((object sender, TreeViewEventArgs args) =>
            {
                bool sameTypeFlag = false;
                // Only these seven tag types may start a selection, so a node tagged SPFolder,
                // SPFile or a string group tag fails both tests and is unchecked. The single |
                // operators evaluate every is test but give the same result as ||.
                if (checkedNodes.Count == 0 && (args.Node.Tag is SPField | args.Node.Tag is SPContentType | args.Node.Tag is SPList
                    | args.Node.Tag is SPWeb | args.Node.Tag is SPSite | args.Node.Tag is SPListItem | args.Node.Tag is SPAlert))
                {
                    sameTypeFlag = true;
                }
                else if(checkedNodes.Count > 0 && ((args.Node.Tag is SPField && checkedNodes[0].Tag is SPField)
                    || (args.Node.Tag is SPContentType && checkedNodes[0].Tag is SPContentType)
                    || (args.Node.Tag is SPList && checkedNodes[0].Tag is SPList)
                    || (args.Node.Tag is SPWeb && checkedNodes[0].Tag is SPWeb)
                    || (args.Node.Tag is SPSite && checkedNodes[0].Tag is SPSite)
                    || (args.Node.Tag is SPListItem && checkedNodes[0].Tag is SPListItem)
                    || (args.Node.Tag is SPAlert && checkedNodes[0].Tag is SPAlert)
                    ))
                {
                    sameTypeFlag = true;
                }
                // sameTypeFlag is also computed when a node is unchecked, but it only matters when
                // the node has just become checked.
                if (args.Node.Checked && sameTypeFlag)
                {
                    // The Contains guard keeps a single entry per node if AfterCheck reports the
                    // same node as checked again.
                    if (!checkedNodes.Contains(args.Node)) checkedNodes.Add(args.Node);
                }
                else if(args.Node.Checked)
                {
                    // Clearing Checked raises AfterCheck again for this node. That nested call
                    // takes the final branch, where the node is not in checkedNodes, so nothing
                    // else changes.
                    args.Node.Checked = false;
                }
                else
                {
                    // Once the last node is unchecked the list is empty, and the next check may
                    // start any of the seven kinds. Removing the first entry does no harm, because
                    // every remaining entry has the same kind.
                    if (checkedNodes.Contains(args.Node)) checkedNodes.Remove(args.Node);
                }
            });

            #region expand node
            sb.AfterSelect += new TreeViewEventHandler((object sender, TreeViewEventArgs args) =>
            {
                if (args.Node.Tag is SPWeb)
                {
                    // OnWebSelected is raised only for web nodes. It passes sd.Text as the source, together
                    // with the web's URL and title.
                    if (OnWebSelected != null)
                        OnWebSelected(this, new WebEventArgs(sd.Text, ((SPWeb)args.Node.Tag).Url, ((SPWeb)args.Node.Tag).Title));
                }
            });
            #endregion
            #region keyboardshortcuts
            // Acts on key release with Control held and C pressed, and copies the selected node's
            // label text rather than its Tag.
            sb.KeyUp += new KeyEventHandler((object sender, KeyEventArgs args) =>
            {
                if (sb.SelectedNode != null)
                {
                    if (args.Control)
                    {
                        if (args.KeyCode == Keys.C)//copy to clipboard
                        {
                            try
                            {
                                // Clipboard.SetText throws for an empty string and when the
                                // clipboard cannot be opened. Both cases end in the message box
                                // instead of an unhandled exception.
                                Clipboard.SetText(sb.SelectedNode.Text);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("Unable to copy target to Windows clipboard.");
                            }
                        }
                    }
                }
            });
            #endregion
            #region setup contextMenu of the forms
            sb.NodeMouseClick += new TreeNodeMouseClickEventHandler((object sender, TreeNodeMouseClickEventArgs args) =>
            {
                #region fire off user-defined event handler
                // e stays null when nobody subscribes, and the local handling then always runs.
                NodeMouseClickEventArgs e = null;
                if (OnTreeviewNodeMouseClick != null)
                {
                    e = new NodeMouseClickEventArgs(args);
                    OnTreeviewNodeMouseClick(this, e);
                    // A subscriber that sets DisableLocalHandler ends handling here, so
                    // sb.ContextMenuStrip keeps its earlier menu. Because this return comes before
                    // the ContextMenu check, a menu supplied together with DisableLocalHandler is
                    // not assigned.
                    if (e.DisableLocalHandler) return;
                    if (e.ContextMenu != null)
                    {
                        // A menu from the subscriber is used as it stands. A right click on a
                        // tagged node with _allowContextMenu set can still replace it with sk further down.
                        sb.ContextMenuStrip = e.ContextMenu;
                    }
                }
                #endregion

                // Every click that is not a right click with _allowContextMenu set goes to the else branch. That
                // includes left clicks, and it also drops a menu the subscriber assigned above.
                if (args.Button == System.Windows.Forms.MouseButtons.Right && _allowContextMenu)
                {
                    // Moves the selection to the clicked node, because every menu click handler
                    // below reads sb.SelectedNode and not the node that was clicked.
                    if (args.Node != null) sb.SelectedNode = args.Node;

                    // A node without a Tag gets no menu assignment here, so sb.ContextMenuStrip
                    // keeps its previous value, which may be sk from an earlier click.
                    if (sb.SelectedNode != null && sb.SelectedNode.Tag != null)
                    {
                        #region initialize
                        // sk is one shared menu reused on every right click, so each item is reset
                        // first: the first group is disabled and the second is hidden. Without
                        // this reset, items turned on for the previous node would still show for
                        // this one.
                        sm.Enabled = false;
                        sl.Enabled = false;
                        sn.Enabled = false;
                        so.Enabled = false;
                        sp.Enabled = false;
                        sq.Enabled = false;
                        tg.Enabled = false;
                        tj.Enabled = false;
                        th.Enabled = false;
                        tx.Enabled = false;
                        tp.Enabled = false;
                        ti.Enabled = false;
                        tq.Enabled = false;
                        ty.Enabled = false;
                        sr.Enabled = false;
                        ss.Enabled = false;
                        su.Enabled = false;
                        st.Enabled = false;
                        sv.Enabled = false;
                        sw.Visible = false;
                        sz.Visible = false;
                        ta.Visible = false;
                        tk.Visible = false;
                        tc.Visible = false;
                        td.Visible = false;
                        tb.Visible = false;
                        tf.Visible = false;
                        te.Visible = false;
                        tm.Visible = false;
                        tn.Visible = false;
                        to.Visible = false;
                        tr.Visible = false;
                        ts.Visible = false;
                        tv.Visible = false;
                        tt.Visible = false;
                        tu.Visible = false;
                        tw.Visible = false;
                        #endregion
                        // Matches on Tag.ToString(), so a grouping node tagged with one of these
                        // constant strings lands here. Each case returns at once, so the type
                        // checks below and the so/sn sync at the end never run for these nodes;
                        // SPE_LIST, for example, enables so itself.
                        switch (sb.SelectedNode.Tag.ToString())
                        {
                            case WebContentType.ContentTypes:
                            case WebContentType.Columns:
                                      sm.Enabled = true;
                                      sl.Enabled = true;
                                      sn.Enabled = true;
                                      so.Enabled = true;
                                      sp.Enabled = true;

                                      sb.ContextMenuStrip = sk;
                                return;
                            case Messages.SPE_LIST:
                                      sm.Enabled = true;
                                      sl.Enabled = true;
                                      sn.Enabled = true;
                                      so.Enabled = true;

                                      sb.ContextMenuStrip = sk;
                                return;
                            case Messages.SPE_CONTENTTYPE:
                                      sr.Enabled = true;

                                      sb.ContextMenuStrip = sk;
                                return;
                            case Messages.SPE_COLUMN:
                                      ss.Enabled = true;

                                      sb.ContextMenuStrip = sk;
                                return;
                            case MOSSWeb.Jobs:
                                      // Items from the first reset group stay in the menu greyed
                                      // out when disabled, while items from the second group
                                      // appear only when set Visible, as here.
                                      sw.Visible = true;
                                      sz.Visible = true;

                                      sb.ContextMenuStrip = sk;
                                return;
                            case ContentType.EventRecievers:
                            case WebContentType.EventRecievers:
                            case DocumentLibrary.EventReceivers:
                            case MOSSList.EventRecievers:
                                     tc.Visible = true;
                                     tb.Visible = true;

                                     sb.ContextMenuStrip = sk;
                                return;
                            case MOSSList.Items:
                                    // tg is enabled only when the Items node's parent is tagged
                                    // with an SPList; under any other parent the menu still opens,
                                    // with tg greyed out.
                                    tg.Enabled = sb.SelectedNode.Parent.Tag is SPList;

                                    sb.ContextMenuStrip = sk;
                                return;
                            case MOSSWeb.WebFeatures:
                            case MOSSWeb.SiteFeatures:
                            case MOSSWeb.WebAppFeatures:
                                    ts.Visible = true;

                                    sb.ContextMenuStrip = sk;
                                return;
                            case MOSSWeb.Webs:
                                    tt.Visible = true;

                                    sb.ContextMenuStrip = sk;
                                return;
                            case "FieldGroups":
                            case "ContentTypeGroups":
                                    sn.Enabled = true;
                                    so.Enabled = true;

                                    sb.ContextMenuStrip = sk;
                                return;
                        }
                        #region dynamic command's cross-dependencies builder
                        // Reached only for tags that matched no case above. Each branch enables
                        // the items that fit the tag's type and assigns sk. A tag of none of these
                        // types enables nothing, and sb.ContextMenuStrip then keeps its previous
                        // menu.
                        if (sb.SelectedNode.Tag is SPContentType)
                        {
                            sm.Enabled = true;
                            sn.Enabled = true;
                            sp.Enabled = true;
                            tf.Visible = true;
                            te.Visible = true;
                            sb.ContextMenuStrip = sk;
                        }
                        else if(sb.SelectedNode.Tag is SPField)
                        {
                            sm.Enabled = true;
                            sn.Enabled = true;
                            sp.Enabled = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if(sb.SelectedNode.Tag is SPList)
                        {
                            sm.Enabled = true;
                            sn.Enabled = true;
                            sp.Enabled = true;
                            // sq, th, tj, ti and tp cast SelectedNode.Tag to SPList in their click
                            // handlers without a check, and this branch is the only place where
                            // they are enabled.
                            sq.Enabled = true;
                            th.Enabled = true;
                            tx.Enabled = true;
                            tp.Enabled = true;
                            ti.Enabled = true;
                            tq.Enabled = true;
                            ty.Enabled = true;
                            tg.Enabled = true;
                            tj.Enabled = true;
                            sv.Enabled = true;
                            tn.Visible = true;
                            tu.Visible = true;
                            tw.Visible = true;
                            sb.ContextMenuStrip = sk;
                        }
                        else if (sb.SelectedNode.Tag is SPListItem)
                        {
                            sn.Enabled = true;
                            sp.Enabled = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if(sb.SelectedNode.Tag is SPFile)
                        {
                            sn.Enabled = true;
                            sp.Enabled = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if (sb.SelectedNode.Tag is SPFolder)
                        {
                            sn.Enabled = true;
                            sp.Enabled = true;
                            // tq is enabled for folders as well as lists, which matches its click
                            // handler accepting either an SPList or an SPFolder tag.
                            tq.Enabled = true;
                            ty.Enabled = true;
                            tu.Visible = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if(sb.SelectedNode.Tag is SPWeb)
                        {
                            su.Enabled = true;
                            st.Enabled = true;
                            tm.Visible = true;
                            tg.Enabled = true;
                            sp.Enabled = true;
                            tr.Visible = true;
                            tu.Visible = true;
                            tw.Visible = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if(sb.SelectedNode.Tag is SPSite)
                        {
                            sp.Enabled = true;
                            tw.Visible = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if(sb.SelectedNode.Tag is SPJobDefinition)
                        {
                            ta.Visible = true;
                            tk.Visible = true;
                            sz.Visible = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if(sb.SelectedNode.Tag is SPEventReceiverDefinition)
                        {
                            td.Visible = true;
                            tb.Visible = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if (sb.SelectedNode.Tag is SPUser)
                        {
                            tn.Visible = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if (sb.SelectedNode.Tag is SPAlert || sb.SelectedNode.Tag is SPWorkflowAssociation)
                        {
                            sp.Enabled = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if(sb.SelectedNode.Tag is SPGroup)
                        {
                            to.Visible = true;

                            sb.ContextMenuStrip = sk;
                        }
                        else if (sb.SelectedNode.Tag is SPFeature)
                        {
                            tv.Visible = true;

                            sb.ContextMenuStrip = sk;
                        }
                        // export to file goes with export on every kind that Export() writes
                        so.Enabled = sn.Enabled;
                        #endregion
                    }
                }
                else
                {
                    sb.ContextMenuStrip = null;//a remove to clear the UI's context menu
                }
            });
            #endregion
            #region local menu event handling
            #region item properties
            // Opens the property dialog on the live Tag object of the selected node. sp is enabled
            // for many tag types, but only workflow associations, content types and fields get an
            // update handler from this code.
            sp.Click += new EventHandler((object sender, EventArgs args) =>
            {
                if (sb.SelectedNode != null)
                {
                    DialogShowItemPropertiesForm item = new DialogShowItemPropertiesForm();
                    item.SelectedObject = sb.SelectedNode.Tag;
                    // Passes the current _allowUpdateProperties value, which the options handler
                    // below can change between openings.
                    item.AllowUpdate = _allowUpdateProperties;
                    if (sb.SelectedNode.Tag is SPWorkflowAssociation || sb.SelectedNode.Tag is SPContentType || sb.SelectedNode.Tag is SPField)
                    {
                        TreeNode selectedNode = sb.SelectedNode;
                        item.OnSelectedObjectUpdate += new EventHandler<DialogShowItemPropertiesForm.PropertyGridObjectUpdateEventArgs>((object sender0, DialogShowItemPropertiesForm.PropertyGridObjectUpdateEventArgs args0) =>
                        {
                            try
                            {
                                // The handler acts on the node selected when the dialog opened,
                                // because item.Show is modeless and the selection can change
                                // before the update fires.
                                if (selectedNode.Tag is SPWorkflowAssociation)
                                {
                                    // A workflow association node sits two levels below its owner,
                                    // so Parent.Parent holds the content type or list. With any
                                    // other grandparent this handler saves nothing.
                                    if (selectedNode.Parent.Parent.Tag is SPContentType)
                                    {
                                        SPContentType ct = selectedNode.Parent.Parent.Tag as SPContentType;
                                        // The edited association comes back as args0.SelectedItem
                                        // and is saved on the content type. Pushing it to
                                        // inheriting sub-sites is a separate call, made only after
                                        // a Yes.
                                        ct.UpdateWorkflowAssociation((SPWorkflowAssociation)args0.SelectedItem);
                                        if (MessageBox.Show("Do you also want to update subitems on all sub-sites to inherit the new workflow association?", "Content Types", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                            ct.UpdateWorkflowAssociationsOnChildren();

                                    }
                                    else if (selectedNode.Parent.Parent.Tag is SPList)
                                    {
                                        SPList list = selectedNode.Parent.Parent.Tag as SPList;
                                        list.UpdateWorkflowAssociation((SPWorkflowAssociation)args0.SelectedItem);
                                    }
                                }
                                else if (selectedNode.Tag is SPContentType)
                                {
                                    SPContentType ct = selectedNode.Tag as SPContentType;
                                    // A change to Name, Description or Group first removes the
                                    // content type's "ExportedVersion" XML document when it
                                    // exists. Any error while reading or deleting it is swallowed,
                                    // so the save below still runs.
                                    if (args0.ChangedProperties.ContainsKey("Name") || args0.ChangedProperties.ContainsKey("Description") || args0.ChangedProperties.ContainsKey("Group"))
                                    {
                                        try
                                        {
                                            string XmlDocumentExportedVersion = ct.XmlDocuments["ExportedVersion"];
                                            if (XmlDocumentExportedVersion != null) ct.XmlDocuments.Delete("ExportedVersion");
                                        }
                                        catch (Exception) { }

                                        // A content type bound to a list is saved together with
                                        // its list and without a prompt. A site content type asks
                                        // whether derived copies should also be updated through
                                        // Update(updateChildren: true).
                                        if (ct.ParentList != null)
                                        {
                                            ct.Update();
                                            ct.ParentList.Update();
                                        }
                                        else
                                        {
                                            if (MessageBox.Show("Do you want to also update all the subitems to reflect the changes imposed on the content type definition?", "Update Content Type", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                            {
                                                ct.Update(updateChildren: true);
                                            }
                                            else ct.Update();//does not update child
                                        }
                                    }
                                    else
                                    {
                                        // Changes to any other property always prompt, whether or
                                        // not the content type belongs to a list, and leave
                                        // ExportedVersion untouched.
                                        if (MessageBox.Show("Do you want to also update all the subitems to reflect the changes imposed on the content type definition?", "Update Content Type", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                        {
                                            ct.Update(updateChildren: true);
                                        }
                                        else ct.Update();//does not update child
                                    }//Neither name nor description is modified here
                                }
                                else if (selectedNode.Tag is SPField)
                                {
                                    SPField f = selectedNode.Tag as SPField;
                                    // After a Yes, Update(true) pushes the field change to the
                                    // subitems; No saves only this field.
                                    if (MessageBox.Show("Do you want to also update all the subitems to adopt the change of properties?", "Site Column", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                        f.Update(true);
                                    else f.Update();
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure while saving is shown as the full exception text,
                                // including its stack trace.
                                MessageBox.Show(ex.ToString());
                            }
                        });
                    }
                    // Show is modeless with this control as owner, so the click handler returns at
                    // once and saves arrive later through OnSelectedObjectUpdate.
                    item.Show(this);
                }
            });
            #endregion
            #region options
            // Edits a fresh SPSiteExplorerProperties copy of the settings fields. The fields are
            // written back only on OK, so Cancel discards every change. The display flags applied
            // on Load are not part of this dialog.
            sv.Click += new EventHandler((object sender, EventArgs args) =>
            {
                DialogShowItemPropertiesForm options = new DialogShowItemPropertiesForm();
                #region import & export parameters
                SPSiteExplorerProperties data = new SPSiteExplorerProperties();
                data.ExportColumnsUseSchemaXML = _exportColumnsUseSchemaXML;
                data.ExportContentTypesUseSchemaXML = _exportContentTypesUseSchemaXML;
                data.ExportContentTypesUseSimpleXML = _exportContentTypesUseSimpleXML;
                data.ExportListUseSchemaXML = _exportListUseSchemaXML;
                data.MaxSubSiteLevelAutoRetrieve = _maxSubSiteLevelRetrieved;
                data.UseWebServices = _useWebServices;
                data.AllowUpdateProperties = _allowUpdateProperties;
                #endregion
                options.SelectedObject = data;
                options.AllowCallUpdateMethod = false;
                options.AllowUpdate = true;
                if (options.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    _exportColumnsUseSchemaXML = data.ExportColumnsUseSchemaXML;
                    _exportContentTypesUseSchemaXML = data.ExportContentTypesUseSchemaXML;
                    _exportContentTypesUseSimpleXML = data.ExportContentTypesUseSimpleXML;
                    _exportListUseSchemaXML = data.ExportListUseSchemaXML;
                    _maxSubSiteLevelRetrieved = data.MaxSubSiteLevelAutoRetrieve;
                    _useWebServices = data.UseWebServices;
                    _allowUpdateProperties = data.AllowUpdateProperties;
                }
            });
            #endregion
            #region reload
            this.Load += new EventHandler((object sender, EventArgs args) =>
            {
                // _showCheckBoxes, _showToolbar and _showAddressBar take effect only when the control loads. Changes made after Load
                // are not applied here.
                sb.CheckBoxes = _showCheckBoxes;
                sh.Visible = _showToolbar;
                sf.Visible = _showAddressBar;
            });
            #endregion
            #region export
            #region import
            sm.Click += new EventHandler((object sender, EventArgs args) =>
            {
                // There is no try block, so an exception from Import skips the OnImport event and the
                // closing "Ready" status.
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Reading from source..."));
                // Import(false) feeds OnImport, while the sl handler below calls Import(true) and
                // feeds OnImportPreview instead.
                XmlDocument importXml = Import(false);
                if (OnImport != null) OnImport(this, new ImportExportEventArgs(sd.Text, importXml));
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Ready"));
            });
            #endregion
            #region export
            sn.Click += new EventHandler((object sender, EventArgs args) =>
            {
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Retrieving exported XML..."));
                // The exported XML goes to OnExport. The so handler exports the same way but saves
                // to a file and raises OnExportPreview.
                XmlDocument exportXml = Export();
                if (OnExport != null) OnExport(this, new ImportExportEventArgs(sd.Text, exportXml));
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Ready"));
            });
            #endregion
            #region exporttoFile
            so.Click += new EventHandler((object sender, EventArgs args) =>
            {
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Retrieving exported XML..."));
                XmlDocument exportXml = Export();
                // The file is saved before OnExportPreview fires, and there is no try block, so an
                // exception from SaveExportFile stops both the preview and the Ready status.
                SaveExportFile(exportXml);
                if (OnExportPreview != null) OnExportPreview(this, new ImportExportEventArgs(sd.Text, exportXml));
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Ready"));
            });
            #endregion
            #region import with option
            sl.Click += new EventHandler((object sender, EventArgs args) =>
            {
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Reading from source..."));
                XmlDocument importXml = Import(true);
                if (OnImportPreview != null) OnImportPreview(this, new ImportExportEventArgs(sd.Text, importXml));
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Ready"));
            });
            #endregion
            #region remove
            sj.Click += new EventHandler((object sender, EventArgs args) =>
            {
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Remove resource..."));
                ExecutionData d = null;
                // Remove fills d, which travels with the closing Ready status. Refresh is called
                // before subscribers hear of the removal through OnRemove.
                Remove(out d);
                this.Refresh();
                if (OnRemove != null) OnRemove(this, new SiteExplorerEventArgs(sd.Text));
                if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Ready", d));
            });
            #endregion
            #endregion
            #region items add
            sq.Click += new EventHandler((object sender, EventArgs args) =>
            {
                DialogInputForm form = new DialogInputForm();
                // Asks for an item Id and UniqueId, starting from HelperContainerBase(null, 0),
                // and GetRefreshedListItem receives both values.
                form.SelectedObject = new HelperContainerBase(null, 0);
                if (form.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    int id = ((HelperContainerBase)form.SelectedObject).Id;
                    Guid uniqueId = ((HelperContainerBase)form.SelectedObject).UniqueId;
                    // The input form is hidden before the lookup and closed at the end of the
                    // handler, after both OK and cancel.
                    form.Hide();

                    if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Retrieving exported XML..."));
                    XmlDocument xml = null;
                    ExecutionData d = null;
                    try
                    {
                        // On failure xml stays null, and that null is still passed to OnExportPreview.
                        xml = ExportListItem(GetRefreshedListItem((SPList)sb.SelectedNode.Tag, id, uniqueId, out d), null);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                    if (OnExportPreview != null) OnExportPreview(this, new ImportExportEventArgs(sd.Text, xml));
                    // d goes out with the Ready status whether or not the export succeeded.
                    if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Ready", d));
                }
                form.Close();
            });
            #endregion
            // Fetches one item by Id and UniqueId and opens it modally in DialogEditItemForm. The
            // ExecutionData from the lookup is not used.
            th.Click += new EventHandler((object sender, EventArgs args) =>
            {
                DialogInputForm form = new DialogInputForm();
                form.SelectedObject = new HelperContainerBase(null, 0);
                if (form.ShowDialog(this)==System.Windows.Forms.DialogResult.OK)
                {
                    int id = ((HelperContainerBase)form.SelectedObject).Id;
                    Guid uniqueId = ((HelperContainerBase)form.SelectedObject).UniqueId;
                    form.Hide();

                    DialogEditItemForm oform = new DialogEditItemForm();
                    try
                    {
                        ExecutionData d = null;
                        oform.Item = GetRefreshedListItem((SPList)sb.SelectedNode.Tag, id, uniqueId, out d);
                        oform.ShowDialog(this);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
                form.Close();
            });
            tj.Click += new EventHandler((object sender, EventArgs args) =>
            {
                DialogInputForm form = new DialogInputForm();
                form.SelectedObject = new HelperContainerBase(null, 0);
                if (form.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    int id = ((HelperContainerBase)form.SelectedObject).Id;
                    Guid uniqueId = ((HelperContainerBase)form.SelectedObject).UniqueId;
                    form.Hide();
                    #region Delete the item if confirmed
                    if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Remove resource..."));
                    ExecutionData d = null;
                    try
                    {
                        // d is passed to both calls, and RemoveListItem's out value replaces the
                        // lookup's, so the Ready status reports the removal. A false result shows
                        // no message.
                        bool result = RemoveListItem(GetRefreshedListItem((SPList)sb.SelectedNode.Tag, id, uniqueId, out d), out d);
                        if (result) MessageBox.Show("Item has been deleted.");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                    if (OnStatusChanged != null) OnStatusChanged(this, new StatusChangedEventArgs(sd.Text, "Ready", d));
                    #endregion
                }
                form.Close();
            });
            #region batch create items
            ti.Click += new EventHandler((object sender, EventArgs args) =>
            {
                try
                {
                    // Opens DialogEditItemForm in batch-create mode on the selected list. Any
                    // exception, including one from the SPList cast, ends in a message box.
                    DialogEditItemForm batchDialog = new DialogEditItemForm();
                    batchDialog.List = (SPList)sb.SelectedNode.Tag;
                    batchDialog.IsBatchCreate = true;
                    batchDialog.ShowDialog(this);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            });
            #endregion
            #region batch update items
            tp.Click += new EventHandler((object sender, EventArgs args) =>
            {
                try
                {
                    DialogEditItemForm batchDialog = new DialogEditItemForm();
                    batchDialog.List = (SPList)sb.SelectedNode.Tag;
                    batchDialog.IsBatchUpdate = true;
                    // Answering Yes opens the batch dialog without Ids. Cancelling the ID prompt
                    // does the same.
                    if (MessageBox.Show("Update all items in this list?", string.Empty, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                    {
                        //open an input dialog and retrieve a list of comma-seperated "CS" items
                        DialogInputForm num = new DialogInputForm();
                        num.SelectedObject = new HelperContainerItemsSearch(null);
                        if ( num.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                        {
                            // Ids accepts commas or newlines as separators, with commas taking
                            // priority. Example: "3, 7,,12" splits into "3", " 7" and "12" and
                            // yields [3, 7, 12]; "3\r\n7" splits on '\n', and Trim removes the
                            // '\r'.
                            string nums = ((HelperContainerItemsSearch)num.SelectedObject).Ids;

                            //Split the business logic
                            string[] numbers;
                            if (nums.IndexOf(',') > -1)
                                numbers = nums.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            else
                            {
                                if (nums.IndexOf('\n') > -1)
                                    numbers = nums.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                                else
                                {
                                    // A single Id with no separator is rejected here, and the
                                    // handler returns without opening the batch dialog.
                                    MessageBox.Show("Comma-seperated item IDs must be input, regardless of the orders of items!");
                                    num.Close();
                                    return;
                                }
                            }
                            //end of business logic

                            int[] integralNums = new int[numbers.Length];
                            for (int i = 0; i < numbers.Length; i++)
                            {
                                // TryParse leaves 0 in any slot it cannot parse, so "3,x" becomes
                                // [3, 0]. The array length always equals the number of split
                                // entries.
                                if (!string.IsNullOrEmpty(numbers[i])) int.TryParse(numbers[i].Trim(), out integralNums[i]);
                            }

                            num.Hide();
                            batchDialog.Ids = integralNums;
                        }
                        num.Close();
                    }
                    
                    // Of the paths that reach this call, only the parsed list sets Ids first.
                    batchDialog.ShowDialog(this);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            });
            #endregion
            #region batch copy/move
            tq.Click += new EventHandler((object sender, EventArgs args) =>
            {
                // Opens DialogMoveItemsForm as a copy task. A list tag sets List and a folder tag
                // sets Folder; any other tag leaves both unset.
                DialogMoveItemsForm batchDialog = new DialogMoveItemsForm();
                try
                {
                    if (sb.SelectedNode.Tag is SPList) batchDialog.List = (SPList)sb.SelectedNode.Tag;
                    else if (sb.SelectedNode.Tag is SPFolder) batchDialog.Folder = (SPFolder)sb.SelectedNode.Tag;
                    batchDialog.IsBatchUpdate = true;
                    batchDialog.IsCopyTask = true;
                    batchDialog.ShowDialog(this);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            });
            #endregion
            #endregion
        }
    }
}
