using System;
using System.Windows.Forms;
using System.Xml;

namespace MOSSControls
{
    /// <summary>
    /// Arguments of the site explorer events: the site url, and the time a job took
    /// </summary>
    public class SiteExplorerEventArgs : EventArgs
    {
        protected SiteExplorerEventArgs() { }

        public SiteExplorerEventArgs(string SiteUrl)
        {
            siteUrl = SiteUrl;
        }

        private string siteUrl;
        public string SiteUrl
        {
            get { return siteUrl; }
        }

        private ExecutionData executionData;
        public ExecutionData ExecutionData
        {
            get { return executionData; }
            set { executionData = value; }
        }
    }

    /// <summary>
    /// Arguments of the web selected event
    /// </summary>
    public class WebEventArgs : SiteExplorerEventArgs
    {
        public WebEventArgs(string SiteUrl, string WebUrl, string WebTitle)
            : base(SiteUrl)
        {
            webUrl = WebUrl;
            webTitle = WebTitle;
        }

        private string webUrl;
        public string WebUrl
        {
            get { return webUrl; }
        }

        private string webTitle;
        public string WebTitle
        {
            get { return webTitle; }
        }
    }

    /// <summary>
    /// Arguments of the content type event
    /// </summary>
    public class ContentTypeEventArgs : SiteExplorerEventArgs
    {
        public ContentTypeEventArgs(string SiteUrl, string ContentTypeName)
            : base(SiteUrl)
        {
            contentTypeName = ContentTypeName;
        }

        private string contentTypeName;
        public string ContentTypeName
        {
            get { return contentTypeName; }
        }
    }

    /// <summary>
    /// Arguments of the import and export events: the XML read or written
    /// </summary>
    public class ImportExportEventArgs : SiteExplorerEventArgs
    {
        public ImportExportEventArgs(string SiteUrl, XmlDocument Xml)
            : base(SiteUrl)
        {
            xml = Xml;
        }

        private XmlDocument xml;
        public XmlDocument Xml
        {
            get { return xml; }
        }
    }

    /// <summary>
    /// Arguments of the node mouse click event. A handler may set DisableLocalHandler to stop
    /// the control's own handling, or ContextMenu to show its own menu.
    /// </summary>
    public class NodeMouseClickEventArgs : TreeNodeMouseClickEventArgs
    {
        public NodeMouseClickEventArgs(TreeNodeMouseClickEventArgs e)
            : base(e.Node, e.Button, e.Clicks, e.X, e.Y)
        {
        }

        private bool disableLocalHandler;
        public bool DisableLocalHandler
        {
            get { return disableLocalHandler; }
            set { disableLocalHandler = value; }
        }

        private ContextMenuStrip contextMenu;
        public ContextMenuStrip ContextMenu
        {
            get { return contextMenu; }
            set { contextMenu = value; }
        }
    }
}
