namespace MOSSControls
{
    // Marker strings put into TreeNode.Tag by the tree builders and switched on by
    // SPSiteExplorer.SPTreeView_NodeMouseClick and the context menu. Each value is distinct.
    // BindList builds the list and library markers as its path ("MOSSList" or "DocumentLibrary")
    // followed by ".Forms", ".EventHandlers", ".ContentTypes", ".Fields" or ".RootFolder".
    // Markers that SPSiteExplorer.9.cs compares with an "ntagi: N" token hold that token.

    /// <summary>
    /// Folders under a content type node
    /// </summary>
    public static class ContentType
    {
        public const string Columns = "ContentTypes";
        public const string EventRecievers = "ContentTypeEventHandlers";
    }

    /// <summary>
    /// Folders under a web node, and the workflow folder under a content type node
    /// </summary>
    public static class WebContentType
    {
        public const string EventRecievers = "WebContentType.EventRecievers";
        public const string Columns = "WebContentType.Columns";
        public const string ContentTypes = "WebContentType.ContentTypes";
        public const string WorkflowAssociations = "ContentTypeProperties";
    }

    /// <summary>
    /// Folders under a document library node
    /// </summary>
    public static class DocumentLibrary
    {
        public const string EventReceivers = "DocumentLibrary.EventHandlers";
        public const string ContentTypes = "DocumentLibrary.ContentTypes";
        public const string Columns = "DocumentLibrary.Fields";
        public const string Items = "Files";
        public const string Folders = "DocumentLibrary.Folders";
        public const string Forms = "DocumentLibrary.Forms";
    }

    /// <summary>
    /// Folders under a list node and under a list item node
    /// </summary>
    public static class MOSSList
    {
        public const string Folders = "MOSSList.Folders";
        public const string Forms = "MOSSList.Forms";
        public const string EventRecievers = "MOSSList.EventHandlers";
        public const string Items = "ntagi: 1842911773";
        public const string InstanceItemEventRecievers = "ntagi: 1842914391";
        public const string WebInstanceItemEventRecievers = "MOSSList.WebInstanceItemEventRecievers";
        public const string ContentType = "MOSSList.ContentTypes";
        public const string Columns = "MOSSList.Fields";
        public const string WorkflowAssociations = "MOSSList.WorkflowAssociations";
        public const string InstanceItemWorkflowAssociations = "ntagi: 1842914473";
    }

    /// <summary>
    /// Folders under a file node
    /// </summary>
    public static class DocLibraryInstance
    {
        public const string ItemWorkflowAssociations = "DocLibraryInstance.ItemWorkflowAssociations";
    }

    /// <summary>
    /// Folders under a web node and the server folder
    /// </summary>
    public static class MOSSWeb
    {
        public const string Webs = "MOSSWeb.Webs";
        public const string Jobs = "Timer Jobs";
        public const string WebAppFeatures = "ntagi: 1842912187";
        public const string SiteFeatures = "ntagi: 1842912148";
        public const string WebFeatures = "ntagi: 1842912650";
        public const string Users = "MOSSWeb.Users";
        public const string AllUsers = "MOSSWeb.AllUsers";
        public const string SiteUsers = "MOSSWeb.SiteUsers";
        public const string MyAlerts = "Alerts";
        public const string Groups = "MOSSWeb.Groups";
    }

    /// <summary>
    /// Property folders of a web, a list and a document library
    /// </summary>
    public static class MOSSProperties
    {
        public const string Webs = "MOSSProperties.Webs";
        public const string Content = "MOSSList.RootFolder";
        public const string Home = "DocumentLibrary.RootFolder";
    }

    public partial class SPSiteExplorer
    {
        // Captions and marker Tags of the folders added under item, file and content type nodes.
        // SPSiteExplorer.9.cs builds the same item folders with these tokens.
        private const string RecieverProperty = "ntagi: 1842911959";
        private const string FolderProperty = "ntagi: 1842915177";
        private const string ColumnProperty = "Columns";
        private const string WorkflowAssociationProperty = "Workflow Associations";
        private const string WebRecieverProperty = MOSSList.WebInstanceItemEventRecievers;
        private const string FileFolderProperty = DocLibraryInstance.ItemWorkflowAssociations;
        private const string InstanceRecieverProperty = MOSSList.InstanceItemEventRecievers;
        private const string InstanceFolderProperty = MOSSList.InstanceItemWorkflowAssociations;
    }
}
