/*
 * A WinForms user control that loads a SharePoint site and shows it as a node tree in sb, and
 * fills that tree either through the server object model or, when UseWebServices is true, from the
 * URL through web service helpers. RefreshTree is the entry point. It stores the url in sd.Text
 * and raises OnSiteRefreshBegin. In object-model mode it replaces siteObject with a new SPSite,
 * then resets checkedNodes, lets BindTreeView and BindSite rebuild the tree, and raises
 * OnSiteRefreshEnd. The MOSSObjects flags decide which folder nodes AddWebs and BindSite add, and
 * _enableApplicationDoEvents gates every Application.DoEvents call between steps. GetListTemplate
 * is a separate lookup from a list template number and LCID to a text in Messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Net;
using System.Resources;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using MOSSTools.WebServices.Lists;
using MOSSTools.WebServices.Webs;

namespace MOSSControls
{
    /// <summary>
    /// Site Explorer control
    /// </summary>
    public partial class SPSiteExplorer : System.Windows.Forms.UserControl
    {
        #region " members "

        /// <summary>
        /// Feature publishing identifier
        /// </summary>
        public const string FEATURE_ID_PUBLISHING = "22A9EF51-737B-4ff2-9346-694633FE4416";


        /// <summary>
        /// The SPSite opened by RefreshTree in object-model mode. BindSite and AddWebs read
        /// siteObject.Url, RootWeb and WebApplication from it whenever _useWebServices is false, so
        /// RefreshTree must have opened it first. RefreshTree disposes the previous instance before
        /// replacing it.
        /// </summary>
        private SPSite siteObject = null;
        private bool _exportColumnsUseSchemaXML = false;
        private bool _exportContentTypesUseSchemaXML = false;
        private bool _exportListUseSchemaXML = false;
        private bool _exportContentTypesUseSimpleXML = true;
        /// <summary>
        /// AddWebs recurses into sub sites only while its level is below this value, and the root
        /// web starts at level 0. With the default of 1, AddWebs(root, 0) passes 0 &lt; 1 and adds
        /// the direct sub sites at level 1. At level 1 the test 1 &lt; 1 fails, so those sites get
        /// only the sub sites count folder and no child webs.
        /// </summary>
        private int _maxSubSiteLevelRetrieved = 1;
        private bool _enableContextMenu = false;
        /// <summary>
        /// Read before every Application.DoEvents call in this class. AddWebs switches it off while
        /// it recurses into a web with more than 10 sub sites, then restores the saved value.
        /// </summary>
        private bool _enableApplicationDoEvents = true;
        /// <summary>
        /// When true, BindSite builds the tree from URL through the WS helpers, and RefreshTree
        /// neither opens nor disposes an SPSite. The site collections branch is also skipped in
        /// this mode.
        /// </summary>
        private bool _useWebServices = false;
        private bool _allowUpdateProperties = false;
        private bool _allowContextMenu = false;
        private bool _showCheckBoxes = false;
        private bool _showToolbar = false;
        private bool _showAddressBar = true;
        /// <summary>
        /// Bit flags tested with a bitwise AND in BindSite and AddWebs. A folder node for a kind of
        /// object is added only when its flag is set, and the default All keeps every section.
        /// </summary>
        private MOSSObjectsEnum _mOSSObjets = MOSSObjectsEnum.All;
        private string _errorsInfo = string.Empty;

        /// <summary>
        /// Path of file to import or export if defined
        /// </summary>
        protected string OpenSaveFilePath = string.Empty;

        /// <summary>
        /// List of checked treenodes
        /// </summary>
        protected List<TreeNode> checkedNodes = new List<TreeNode>();

        /// <summary>
        /// Credentials used for webservice request token
        /// </summary>
        protected ICredentials credentials = CredentialCache.DefaultCredentials;
        #endregion

        #region " accessors "
        /// <summary>
        /// Sharepoint Url
        /// </summary>
        public string URL
        {
            // The url is kept in sd.Text. RefreshTree writes it there first, so this getter,
            // RefreshTree() with no argument and the web service branch of BindSite all read the
            // address that was last requested.
            get { return sd.Text; }
            set { sd.Text = value; }
        }

        /// <summary>
        /// Sharepoint site object
        /// </summary>
        public SPSite SharepointSite
        {
            // Returns null until RefreshTree has opened a site in object-model mode. RefreshTree
            // does not set it when web services are used, and it is set back to null when the
            // previous site is disposed.
            get { return siteObject; }
        }

        /// <summary>
        /// Indicates if schema.xml must be used to export columns
        /// </summary>
        [DefaultValue(false)]
        public bool ExportColumnsUseSchemaXML
        {
            get { return _exportColumnsUseSchemaXML; }
            set { _exportColumnsUseSchemaXML = value; }
        }

        /// <summary>
        /// Indicates if schema.xml must be used to export content types
        /// </summary>
        [DefaultValue(false)]
        public bool ExportContentTypesUseSchemaXML
        {
            get { return _exportContentTypesUseSchemaXML; }
            set { _exportContentTypesUseSchemaXML = value; }
        }

        /// <summary>
        /// Indicates if schema.xml must be used to export list
        /// </summary>
        [DefaultValue(false)]
        [ReadOnly(true)]
        public bool ExportListUseSchemaXML
        {
            get { return _exportListUseSchemaXML; }
            set { _exportListUseSchemaXML = value; }
        }

        /// <summary>
        /// Indicates if simple XML must be used to export content types
        /// </summary>
        [DefaultValue(true)]
        [Description("If true, create simple XML file for use in MOSS feature.\n" +
            " Else create XML file to use in MOSSTools import feature.")]
        public bool ExportContentTypesUseSimpleXML
        {
            get { return _exportContentTypesUseSimpleXML; }
            set { _exportContentTypesUseSimpleXML = value; }
        }

        /// <summary>
        /// Max subsite level retrieved
        /// </summary>
        [DefaultValue(1)]
        public int MaxSubSiteLevelAutoRetrieve
        {
            // Compared against the depth in AddWebs. A value of 0 or less means no sub site is
            // ever added under the root web, although the folder showing the sub site count is
            // still created.
            get { return _maxSubSiteLevelRetrieved; }
            set { _maxSubSiteLevelRetrieved = value; }
        }

        /// <summary>
        /// Indicates if context menu is enabled
        /// </summary>
        [DefaultValue(false)]
        public bool EnableContextMenu
        {
            get { return _enableContextMenu; }
            set { _enableContextMenu = value; }
        }

        /// <summary>
        /// Indicates if Sharepoint Explorer call Application.DoEvents
        /// </summary>
        public bool EnableApplicationDoEvents
        {
            // Unlike most properties this one has no DefaultValue attribute, and its initial value
            // true comes from the field.
            get { return _enableApplicationDoEvents; }
            set { _enableApplicationDoEvents = value; }
        }

        /// <summary>
        /// Indicates if Site Explorer use web services
        /// </summary>
        [DefaultValue(false)]
        public bool UseWebServices
        {
            get { return _useWebServices; }
            set { _useWebServices = value; }
        }

        /// <summary>
        /// Indicates if allow update properties of objects
        /// </summary>
        [DefaultValue(false)]
        public bool AllowUpdateProperties
        {
            get { return _allowUpdateProperties; }
            set { _allowUpdateProperties = value; }
        }

        /// <summary>
        /// Indicates if allow context menu
        /// </summary>
        [DefaultValue(false)]
        public bool AllowContextMenu
        {
            get { return _allowContextMenu; }
            set { _allowContextMenu = value; }
        }

        /// <summary>
        /// Indicates if treeview show checkboxes
        /// </summary>
        [DefaultValue(false)]
        public bool ShowCheckBoxes
        {
            get { return _showCheckBoxes; }
            set { _showCheckBoxes = value; }
        }

        /// <summary>
        /// Indicates if site explorer show toolbar
        /// </summary>
        [DefaultValue(false)]
        public bool ShowToolbar
        {
            get { return _showToolbar; }
            set { _showToolbar = value; }
        }

        /// <summary>
        /// Indicates if site explorer show address bar
        /// </summary>
        [DefaultValue(true)]
        public bool ShowAddressBar
        {
            get { return _showAddressBar; }
            set { _showAddressBar = value; }
        }

        /// <summary>
        /// Define objects we want to see in treeview
        /// </summary>
        [DefaultValue(typeof(MOSSObjectsEnum), "All")]
        public MOSSObjectsEnum MOSSObjects
        {
            // Setting this property has no effect on a tree that is already built. The flags are
            // read only while RefreshTree rebuilds the tree.
            get { return _mOSSObjets; }
            set { _mOSSObjets = value; }
        }

        /// <summary>
        /// Get selected node in treeview
        /// </summary>
        public TreeNode SelectedNode
        {
            // Reads sb.SelectedNode directly each time, so no selection is cached in this control.
            get { return this.sb.SelectedNode; }
        }

        /// <summary>
        /// Errors managed during SPE execution
        /// </summary>
        public string ErrorsInfo
        {
            get { return _errorsInfo; }
        }
        #endregion

        #region " events "

        /// <summary>
        /// Event occurs before refreshing tree
        /// </summary>
        public event DelegateSiteExplorerEvent OnSiteRefreshBegin;
        /// <summary>
        /// Event occurs after tree has been refreshed
        /// </summary>
        public event DelegateSiteExplorerEvent OnSiteRefreshEnd;
        /// <summary>
        /// Event occurs when a web is selected
        /// </summary>
        public event DelegateWebEvent OnWebSelected;
        /// <summary>
        /// Event occurs when a content type is double clicked
        /// </summary>
        public event DelegateContentTypeEvent OnContentTypeDoubleClicked;
        /// <summary>
        /// Event occurs before an import of file
        /// </summary>
        public event DelegateImportExportEvent OnImport;
        /// <summary>
        /// Event occurs after file exported
        /// </summary>
        public event DelegateImportExportEvent OnExport;
        /// <summary>
        /// Event occurs for import preview
        /// </summary>
        public event DelegateImportExportEvent OnImportPreview;
        /// <summary>
        /// Event occurs for export preview
        /// </summary>
        public event DelegateImportExportEvent OnExportPreview;
        /// <summary>
        /// Event occurs when a global site or a web is deleted
        /// </summary>
        public event DelegateSiteExplorerEvent OnRemove;
        /// <summary>
        /// Event occurs when status of site explorer has been changed
        /// </summary>
        public event DelegateStatusChangedEvent OnStatusChanged;
        /// <summary>
        /// Event occurs when user double click on a treeview node
        /// </summary>
        public event TreeNodeMouseClickEventHandler OnTreeviewNodeDoubleClicked;
        /// <summary>
        /// Event occurs when user do a mouse click on a treeview node
        /// </summary>
        public event DelegateNodeMouseClickEvent OnTreeviewNodeMouseClick;
        #endregion

        #region " methods "

        /// <summary>
        /// Get list template definition
        /// </summary>
        /// <param name="templateNumber"></param>
        /// <param name="LCID"></param>
        /// <returns></returns>
        public string GetListTemplate(int templateNumber, uint LCID)
        {
            // LCID 1036 selects the FRANCAIS_ messages. Every other LCID, including 1033, falls to
            // the ENGLISH_ messages.
            switch (LCID)
            {
                case 1036:
                    switch (templateNumber)
                    {
                        // Each case returns at once, so the order of the cases does not matter.
                        // Here 120 is listed before 119. Only these fourteen template numbers have
                        // a text, and the hex in the trailing comments is the same value as the
                        // decimal.
                        case 100:	// 0x064
                            return Messages.FRANCAIS_100;
                        case 101:	// 0x065
                            return Messages.FRANCAIS_101;
                        case 102:	// 0x066
                            return Messages.FRANCAIS_102;
                        case 103:	// 0x067
                            return Messages.FRANCAIS_103;
                        case 104: // 0x068
                            return Messages.FRANCAIS_104;
                        case 105:	// 0x069
                            return Messages.FRANCAIS_105;
                        case 106:	// 0x06A
                            return Messages.FRANCAIS_106;
                        case 107:	// 0x06B
                            return Messages.FRANCAIS_107;
                        case 108:	// 0x06C
                            return Messages.FRANCAIS_108;
                        case 109:	// 0x06D
                            return Messages.FRANCAIS_109;
                        case 115:	// 0x073
                            return Messages.FRANCAIS_115;
                        case 120:	// 0x078
                            return Messages.FRANCAIS_120;
                        case 119:	// 0x077
                            return Messages.FRANCAIS_119;
                        case 1100:	// 0x44C
                            return Messages.FRANCAIS_1100;
                    }
                    // A template number not listed here for LCID 1036 breaks out and returns an
                    // empty string. It does not fall back to the English text.
                    break;
                // Case 1033 shares the body of default. For example, LCID 1033 and LCID 2057 both
                // return ENGLISH_101 for template 101.
                case 1033:
                default:
                    switch (templateNumber)
                    {
                        case 100:	// 0x064
                            return Messages.ENGLISH_100;
                        case 101:	// 0x065
                            return Messages.ENGLISH_101;
                        case 102:	// 0x066
                            return Messages.ENGLISH_102;
                        case 103:	// 0x067
                            return Messages.ENGLISH_103;
                        case 104:	// 0x068
                            return Messages.ENGLISH_104;
                        case 105:	// 0x069
                            return Messages.ENGLISH_105;
                        case 106:	// 0x06A
                            return Messages.ENGLISH_106;
                        case 107:	// 0x06B
                            return Messages.ENGLISH_107;
                        case 108:	// 0x06C
                            return Messages.ENGLISH_108;
                        case 109:	// 0x06D
                            return Messages.ENGLISH_109;
                        case 115:	// 0x073
                            return Messages.ENGLISH_115;
                        case 120:	// 0x078
                            return Messages.ENGLISH_120;
                        case 119:	// 0x077
                            return Messages.ENGLISH_119;
                        case 1100:	// 0x44C
                            return Messages.ENGLISH_1100;
                    }
                    // An unlisted template number breaks out here and returns String.Empty. For
                    // example, GetListTemplate(999, 1033) gives "".
                    break;
            }
            // Reached only when no case returned, so callers receive an empty string rather than
            // null for an unknown template number.
            return String.Empty;
        }

        /// <summary>
        /// Refresh treeview
        /// </summary>
        public void RefreshTree()
        {
            // Reuses the text in sd.Text, so calling this with no argument reloads the site
            // currently shown.
            this.RefreshTree(sd.Text);
        }

        /// <summary>
        /// Refresh treeview
        /// </summary>
        /// <param name="url">Site url</param>
        public void RefreshTree(string url)
        {
            // A single catch covers the whole refresh. A failure in any step, such as a url that
            // SPSite cannot open, shows a message box, and OnSiteRefreshEnd is then not raised.
            try
            {
                // This write must come first. In web service mode BindSite reads URL, which
                // returns sd.Text, to know which site to bind.
                sd.Text = url;

                // event before site refresh
                if (OnSiteRefreshBegin != null)
                    OnSiteRefreshBegin(this, new SiteExplorerEventArgs(url));
                // Pumps pending window messages so that handlers of OnSiteRefreshBegin can repaint
                // before the long rebuild starts.
                if (this._enableApplicationDoEvents)
                    Application.DoEvents();

                if (!this._useWebServices)
                {
                    // reload site
                    if (siteObject != null)
                    {
                        // The old site is disposed and set to null before the new one is opened.
                        // If the constructor below throws, siteObject stays null rather than
                        // pointing at a disposed object.
                        siteObject.Dispose();
                        siteObject = null;
                    }
                    // A url that does not start with "http" is first tried as a site collection
                    // GUID. A parse failure is swallowed and leaves siteId as Guid.Empty, which
                    // sends the text to the URL constructor instead.
                    Guid siteId = Guid.Empty;
                    try
                    {
                        if (!url.StartsWith("http"))
                            siteId = new Guid(url);
                    }
                    catch (Exception)
                    { }
                    if (!siteId.Equals(Guid.Empty))
                        siteObject = new SPSite(siteId);
                    else
                        siteObject = new SPSite(url);
                }
                // refresh treeview
                checkedNodes = new List<TreeNode>();
                // checkedNodes was replaced just before this call, so the new tree starts with an
                // empty checked list and no references to nodes of the previous tree.
                BindTreeView();

                // event after site refresh
                if (OnSiteRefreshEnd != null)
                    OnSiteRefreshEnd(this, new SiteExplorerEventArgs(url));
                if (this._enableApplicationDoEvents)
                    Application.DoEvents();

            }
            catch (Exception e)
            {
                // The full exception text from e.ToString() is formatted into
                // ERR_SPE_REFRESH_TREE. The tree keeps whatever had been built before the failure.
                MessageBox.Show(this, String.Format(Messages.ERR_SPE_REFRESH_TREE, e.ToString()));
            }

        }

        /// <summary>
        /// Bind treeview
        /// </summary>
        private void BindTreeView()
        {
            // Passing null tells BindSite to clear the existing tree and create a new root node.
            this.BindSite(null);
        }

        /// <summary>
        /// Bind treeview
        /// </summary>
        /// <param name="node"></param>
        private void BindSite(TreeNode node)
        {
            // contentTypesNode and columnsNode stay null when their flag is off. The null checks
            // further down then skip the matching binding call.
            TreeNode objectsNode;
            TreeNode contentTypesNode = null;
            TreeNode columnsNode = null;

            // if no parent node, we add new one
            if (node == null)
            {
                // DisposeObjects(null) runs while the old nodes are still in sb.Nodes, and only
                // then does Clear remove them.
                if (this.sb.Nodes.Count > 0)
                {
                    this.DisposeObjects(null);
                    this.sb.Nodes.Clear();
                }
                if (this._enableApplicationDoEvents)
                    Application.DoEvents();
                // we add root node
                if (this._useWebServices)
                {
                    // In web service mode the root node shows URL and gets no Tag, because no
                    // SPWeb is available.
                    node = this.sb.Nodes.Add(URL);
                }
                else
                {
                    // The root node shows siteObject.Url and holds in its Tag the SPWeb returned
                    // by siteObject.OpenWeb(). Both need the SPSite that RefreshTree has just
                    // opened.
                    node = this.sb.Nodes.Add(siteObject.Url);
                    node.Tag = siteObject.OpenWeb();
                }
                node.ImageIndex = 19;
                node.SelectedImageIndex = 19;
                if (this._enableApplicationDoEvents)
                    Application.DoEvents();
            }

            // add folder for sub sites
            objectsNode = node.Nodes.Add(Messages.SPE_AVAILABLECONTENTSITES);
            // Folder nodes carry a Messages string in Tag, often the same string as their text.
            // Nodes for SharePoint objects carry the SPWeb, SPList or SPSite itself. This folder
            // is always added, even when the Webs flag is off and it stays empty.
            objectsNode.Tag = Messages.SPE_AVAILABLECONTENTSITES;
            objectsNode.ImageIndex = 28;
            objectsNode.SelectedImageIndex = 28;

            // list sub sites
            if ((MOSSObjects & MOSSObjectsEnum.Webs) == MOSSObjectsEnum.Webs)
            {
                if (this._useWebServices)
                {
                    // Both modes start the sub site walk at level 0. The object model path starts
                    // at the RootWeb of the site collection, which can differ from the web that
                    // OpenWeb() put on the root node when the url points to a sub site.
                    AddWebsWS(objectsNode, this.URL, 0);
                }
                else
                {
                    AddWebs(objectsNode, this.siteObject.RootWeb, 0);
                }
            }

            // list site columns
            try
            {
                // content types node
                if ((MOSSObjects & MOSSObjectsEnum.ContentTypes) == MOSSObjectsEnum.ContentTypes)
                {
                    // The content types and columns folders sit directly under the root node. They
                    // are created inside this try, so a binding failure shows a message but the
                    // site collections branch below still runs.
                    contentTypesNode = node.Nodes.Add(Messages.SPE_CONTENTTYPE);
                    contentTypesNode.Tag = Messages.SPE_CONTENTTYPE;
                    contentTypesNode.ImageIndex = 32;
                    contentTypesNode.SelectedImageIndex = 32;
                }

                // columns node
                if ((MOSSObjects & MOSSObjectsEnum.Columns) == MOSSObjectsEnum.Columns)
                {
                    columnsNode = node.Nodes.Add(Messages.SPE_COLUMN);
                    columnsNode.Tag = Messages.SPE_COLUMN;
                    columnsNode.ImageIndex = 31;
                    columnsNode.SelectedImageIndex = 31;
                }

                if (this._useWebServices)
                {
                    if (contentTypesNode != null)
                        BindContentTypesWS(URL, contentTypesNode, true);
                    if (columnsNode != null)
                        BindColumnsWS(URL,columnsNode);
                }
                else
                {
                    // Site content types and site columns are bound from the RootWeb of the
                    // collection, not from the web opened for the root node.
                    SPWeb w = siteObject.RootWeb;

                    if (contentTypesNode != null)
                        BindContentTypes(w, contentTypesNode, true);
                    if (columnsNode != null)
                        BindColumns(w, columnsNode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, String.Format(Messages.ERR_SPE_REFRESH_TREE, ex.ToString()));
            }

            // The _useWebServices test comes first and short-circuits, so siteObject is never
            // touched in web service mode.
            if (!this._useWebServices && (MOSSObjects & MOSSObjectsEnum.SiteCollections) == MOSSObjectsEnum.SiteCollections)
            {
                // list other site collections
                TreeNode sitesNode = node.Nodes.Add(String.Format(Messages.SPE_COLLECTIONS, siteObject.WebApplication.Name));
                // The text is formatted with the name of the web application, while the Tag is
                // SPE_ROOT_COLLECTION, a different string from that text.
                sitesNode.Tag = Messages.SPE_ROOT_COLLECTION;
                sitesNode.ImageIndex = 1;
                sitesNode.SelectedImageIndex = 1;
                TreeNode siteNode = sitesNode.Nodes.Add(Messages.SPE_SITE);
                siteNode.Tag = Messages.SPE_SITE;
                siteNode.ImageIndex = 28;
                siteNode.SelectedImageIndex = 28;
                try
                {
                    // Every site collection of the web application gets its own node, which holds
                    // that SPSite in its Tag. If the enumeration throws part way, the nodes
                    // already added stay, a message is shown, and the alerts and server folders
                    // are still added.
                    foreach (SPSite site in siteObject.WebApplication.Sites)
                    {
                        TreeNode subSiteNode = siteNode.Nodes.Add(String.Format(Messages.SPE_SITECOLLECTION, site.Url));
                        subSiteNode.Tag = site;
                        subSiteNode.ImageIndex = 28;
                        subSiteNode.SelectedImageIndex = 28;
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(this, String.Format(Messages.ERR_SPE_REFRESH_TREE, ex.ToString()));
                }

                // list alerts
                TreeNode alertNode = sitesNode.Nodes.Add(Messages.SPE_ALERTS);
                alertNode.Tag = Messages.SPE_ALERTS;
                alertNode.ImageIndex = 20;
                alertNode.SelectedImageIndex = 20;
                // list server settings
                TreeNode serverNode = sitesNode.Nodes.Add(Messages.SPE_SERVER);
                serverNode.Tag = Messages.SPE_SERVER;
                serverNode.ImageIndex = 22;
                serverNode.SelectedImageIndex = 22;

                // list object models
                TreeNode modelNode = node.Nodes.Add(Messages.SPE_OBJECT_MODEL);
                // The object model node is added under the root node, not under sitesNode. It
                // exists only when this object-model branch runs.
                modelNode.Tag = Messages.SPE_OBJECT_MODEL;
                modelNode.ImageIndex = 23;
                modelNode.SelectedImageIndex = 23;
            }
        }

        /// <summary>
        /// Browse webs
        /// </summary>
        /// <param name="sitesNode">Node to add sites</param>
        /// <param name="web">Web to browse</param>
        /// <param name="level">Depth level</param>
        protected void AddWebs(TreeNode sitesNode, SPWeb web, int level)
        {
            // Add site
            TreeNode siteNode = sitesNode.Nodes.Add(web.Title);
            // The SPWeb passed in is kept as the Tag. Every folder added below becomes a child of
            // this siteNode.
            siteNode.Tag = web;
            // The icon depends on whether the feature with id FEATURE_ID_PUBLISHING is enabled at
            // web scope. The GUID is parsed again on each call.
            if (IsFeatureEnabled(web.Features, new Guid(FEATURE_ID_PUBLISHING), SPFeatureScope.Web))
            {
                siteNode.ImageIndex = 15;
                siteNode.SelectedImageIndex = 15;
            }
            else
            {
                siteNode.ImageIndex = 16;
                siteNode.SelectedImageIndex = 16;
            }

            // list sub lists node
            TreeNode listsNode = null;
            // listsNode and documentlistsNode stay null when the Lists or Libraries flag is off.
            TreeNode documentlistsNode = null;

            if ((MOSSObjects & MOSSObjectsEnum.Lists) == MOSSObjectsEnum.Lists)
            {
                listsNode = siteNode.Nodes.Add(Messages.SPE_LIST);
                listsNode.Tag = Messages.SPE_LIST;
                listsNode.ImageIndex = 29;
                listsNode.SelectedImageIndex = 29;
            }


            // list document libraries node
            if ((MOSSObjects & MOSSObjectsEnum.Libraries) == MOSSObjectsEnum.Libraries)
            {
                documentlistsNode = siteNode.Nodes.Add(Messages.SPE_LIBRARY);
                documentlistsNode.ImageIndex = 30;
                documentlistsNode.SelectedImageIndex = 30;
                // add catalog
                SPList catalog = web.GetCatalog(SPListTemplateType.MasterPageCatalog);
                // The master page catalog is always listed first in the libraries folder. Its text
                // combines the title, the item count and the CATALOG_HIDDEN marker when the list
                // is hidden, and a hidden catalog is also drawn in gray.
                TreeNode catalogNode = documentlistsNode.Nodes.Add(String.Format(Messages.CATALOG_DISPLAY, catalog.Title, catalog.ItemCount, (catalog.Hidden ? Messages.CATALOG_HIDDEN : String.Empty)));
                if (catalog.Hidden)
                    catalogNode.ForeColor = Color.Gray;
                catalogNode.Tag = catalog;
                catalogNode.ImageIndex = 12;
                catalogNode.SelectedImageIndex = 12;

                if ((MOSSObjects & MOSSObjectsEnum.Files) == MOSSObjectsEnum.Files)
                {
                    TreeNode catalogFilesNode = catalogNode.Nodes.Add(Messages.SPE_FILE);
                    catalogFilesNode.Tag = Messages.SPE_FILE;
                    catalogFilesNode.ImageIndex = 0;
                    catalogFilesNode.SelectedImageIndex = 0;
                }

                if ((MOSSObjects & MOSSObjectsEnum.Items) == MOSSObjectsEnum.Items)
                {
                    TreeNode catalogItemsNode = catalogNode.Nodes.Add(Messages.SPE_ITEM);
                    catalogItemsNode.Tag = Messages.SPE_ITEM;
                    catalogItemsNode.ImageIndex = 0;
                    catalogItemsNode.SelectedImageIndex = 0;
                }

                if ((MOSSObjects & MOSSObjectsEnum.ContentTypes) == MOSSObjectsEnum.ContentTypes)
                {
                    TreeNode subWebContentTypes = catalogNode.Nodes.Add(Messages.SPE_CONTENTTYPE);
                    // These catalog folders use the same text as the ones under the web but
                    // different tags, SPE_CONTENTTYPES_SITE and SPE_COLUMN_SITE instead of
                    // SPE_CONTENTTYPES and SPE_COLUMN_COL. Only the Tag tells the two apart.
                    subWebContentTypes.Tag = Messages.SPE_CONTENTTYPES_SITE;
                    subWebContentTypes.ImageIndex = 32;
                    subWebContentTypes.SelectedImageIndex = 32;
                }

                if ((MOSSObjects & MOSSObjectsEnum.Columns) == MOSSObjectsEnum.Columns)
                {
                    TreeNode subWebColumns = catalogNode.Nodes.Add(Messages.SPE_COLUMN);
                    subWebColumns.Tag = Messages.SPE_COLUMN_SITE;
                    subWebColumns.ImageIndex = 31;
                    subWebColumns.SelectedImageIndex = 31;
                }
            }

            if (this._enableApplicationDoEvents)
                Application.DoEvents();

            // browse lists
            foreach (SPList any in web.Lists)
            {
                // Each list in web.Lists is sorted by BaseType. Document libraries go under the
                // libraries folder, and every other base type goes under the lists folder.
                if (any.BaseType == SPBaseType.DocumentLibrary)
                    BindList(any, documentlistsNode, null);
                else
                    BindList(any, listsNode, null);
                // DoEvents runs after each list, which keeps the window responsive on webs that
                // have many lists.
                if (this._enableApplicationDoEvents)
                    Application.DoEvents();
            }

            // event handlers
            if ((MOSSObjects & MOSSObjectsEnum.EventHandlers) == MOSSObjectsEnum.EventHandlers)
            {
                TreeNode eventsNode = siteNode.Nodes.Add(Messages.SPE_EVENT);
                eventsNode.Tag = Messages.SPE_EVENT_SITE;
                eventsNode.ImageIndex = 0;
                eventsNode.SelectedImageIndex = 0;
            }

            // content types
            if ((MOSSObjects & MOSSObjectsEnum.ContentTypes) == MOSSObjectsEnum.ContentTypes)
            {
                TreeNode contentTypes = siteNode.Nodes.Add(Messages.SPE_CONTENTTYPE);
                contentTypes.Tag = Messages.SPE_CONTENTTYPES;
                contentTypes.ImageIndex = 32;
                contentTypes.SelectedImageIndex = 32;
            }

            // columns
            if ((MOSSObjects & MOSSObjectsEnum.Columns) == MOSSObjectsEnum.Columns)
            {
                TreeNode columns = siteNode.Nodes.Add(Messages.SPE_COLUMN);
                columns.Tag = Messages.SPE_COLUMN_COL;
                columns.ImageIndex = 31;
                columns.SelectedImageIndex = 31;
            }

            // users
            if ((MOSSObjects & MOSSObjectsEnum.Users) == MOSSObjectsEnum.Users)
            {
                // The three user nodes show the counts of web.Users, web.AllUsers and
                // web.SiteUsers as they were when the node was built. Each node has its own Tag so
                // the three can be told apart.
                TreeNode usersNode = siteNode.Nodes.Add(String.Format(Messages.SPE_USERS, web.Users.Count));
                usersNode.Tag = Messages.SPE_USERS_ROOT;
                usersNode.ImageIndex = 25;
                usersNode.SelectedImageIndex = 25;

                usersNode = siteNode.Nodes.Add(String.Format(Messages.SPE_ALLUSERS, web.AllUsers.Count));
                usersNode.Tag = Messages.SPE_USERS_HIDDEN;
                usersNode.ImageIndex = 25;
                usersNode.SelectedImageIndex = 25;

                usersNode = siteNode.Nodes.Add(String.Format(Messages.SPE_SITEUSERS, web.SiteUsers.Count));
                usersNode.Tag = Messages.SPE_USERS_SITE;
                usersNode.ImageIndex = 25;
                usersNode.SelectedImageIndex = 25;
            }

            // groups
            if ((MOSSObjects & MOSSObjectsEnum.Groups) == MOSSObjectsEnum.Groups)
            {
                TreeNode groupsNode = siteNode.Nodes.Add(String.Format(Messages.SPE_GROUPS, web.Groups.Count));
                groupsNode.Tag = Messages.SPE_GROUPS_ROOT;
                groupsNode.ImageIndex = 26;
                groupsNode.SelectedImageIndex = 26;
            }

            // sub sites
            if (web.Webs.Count > 0 && (MOSSObjects & MOSSObjectsEnum.SubSites) == MOSSObjectsEnum.SubSites)
            {
                // The sub sites folder is added only when the web has at least one sub site and
                // the SubSites flag is set. Its text shows the count.
                TreeNode subSitesNode = siteNode.Nodes.Add(String.Format(Messages.SPE_SUB_SITES, web.Webs.Count));
                subSitesNode.Tag = Messages.SPE_SUB_SITES_SITE;
                subSitesNode.ImageIndex = 28;
                subSitesNode.SelectedImageIndex = 28;

                if (level < _maxSubSiteLevelRetrieved)
                {
                    // The current DoEvents setting is saved so that the line after the recursive
                    // call can restore it.
                    bool eventsEnabled = this._enableApplicationDoEvents;
                    SPWebCollection subwebs = web.Webs;
                    // For example, a web with 11 sub sites turns DoEvents off for its whole
                    // subtree, while a web with 10 keeps the current setting.
                    if (subwebs.Count > 10)
                        this._enableApplicationDoEvents = false;
                    bool addWebs = true;
                    if (subwebs.Count > 100)
                    {
                        // For more than 100 sub sites the user is asked to confirm. For example,
                        // with 150 sub sites and the answer No, the folder still shows 150 but no
                        // child webs are added.
                        if (MessageBox.Show(Messages.MSG_CONFIRM_AUTOBROVESITE_1  + subwebs.Count.ToString() + Messages.MSG_CONFIRM_AUTOBROVESITE_2, String.Empty, MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            addWebs = false;
                        }
                    }
                    if (addWebs)
                        AddWebs(subSitesNode, subwebs, level + 1);
                    // The setting is restored whether or not the child webs were added.
                    this._enableApplicationDoEvents = eventsEnabled;
                }
            }

            // features
            if ((MOSSObjects & MOSSObjectsEnum.Features) == MOSSObjectsEnum.Features)
            {
                // The features, properties and alerts folders below are added after the sub sites,
                // so they follow the sub sites folder among the children of siteNode.
                TreeNode featuresNode = siteNode.Nodes.Add(Messages.SPE_FEATURE);
                featuresNode.Tag = Messages.SPE_FEATURE;
                featuresNode.ImageIndex = 23;
                featuresNode.SelectedImageIndex = 23;
            }

            // properties
            if ((MOSSObjects & MOSSObjectsEnum.Properties) == MOSSObjectsEnum.Properties)
            {
                TreeNode propertiesNode = siteNode.Nodes.Add(Messages.SPE_PROPERTY);
                propertiesNode.Tag = Messages.SPE_PROPERTY_ROOT;
                propertiesNode.ImageIndex = 6;
                propertiesNode.SelectedImageIndex = 6;
            }

            // alerts
            if ((MOSSObjects & MOSSObjectsEnum.Alerts) == MOSSObjectsEnum.Alerts)
            {
                TreeNode alertsNode = siteNode.Nodes.Add(Messages.SPE_ALERT);
                alertsNode.Tag = Messages.SPE_ALERT;
                alertsNode.ImageIndex = 0;
                alertsNode.SelectedImageIndex = 0;
            }

            // A last pump after the whole web has been added, including any sub sites, lets the
            // tree repaint before the caller continues.
            if (this._enableApplicationDoEvents)
                Application.DoEvents();
        }
        #endregion
    }
}
