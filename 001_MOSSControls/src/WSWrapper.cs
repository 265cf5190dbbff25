using System;
using System.Net;
using System.Xml;
using MOSSTools.WebServices.Lists;
using MOSSTools.WebServices.Webs;

namespace MOSSControls
{
    /// <summary>
    /// Reads a web through the SharePoint web services, and hands their answers to the explorer as
    /// rowsets in the shapes its XPath expressions read.
    /// </summary>
    public static class WSWrapper
    {
        const string RowsetPrefix = "rs";
        const string RowsetNamespace = "urn:schemas-microsoft-com:rowset";

        /// <summary>
        /// Gets the web's Web element from the Webs service.
        /// </summary>
        public static XmlNode GetWeb(string url, ICredentials credentials)
        {
            return GetWebsService(url, credentials).GetWeb(url);
        }

        public static string GetTitle(string url, ICredentials credentials)
        {
            return GetWeb(url, credentials).Attributes["Title"].Value;
        }

        /// <summary>
        /// Gets the web's lists as listsNode rows; hiddenUri holds the list's Hidden flag.
        /// </summary>
        public static XmlNode GetLists(string url, ICredentials credentials)
        {
            Lists listsService = new Lists();
            listsService.Url = GetServiceUrl(url, "Lists.asmx");
            listsService.Credentials = credentials;
            XmlElement rowset = CreateRowset("listsNode");
            foreach (XmlElement list in listsService.GetListCollection().SelectNodes("*"))
            {
                XmlElement row = AddRow(rowset, "listsNode", list, "Title", "ItemCount", "BaseType");
                row.SetAttribute("hiddenUri", list.GetAttribute("Hidden"));
            }
            return rowset;
        }

        /// <summary>
        /// Gets the web's columns as FieldDefinition rows.
        /// </summary>
        public static XmlNode GetCollumns(string url, ICredentials credentials)
        {
            XmlElement rowset = CreateRowset("fieldNode");
            foreach (XmlElement field in GetWebsService(url, credentials).GetColumns().SelectNodes("*"))
            {
                AddRow(rowset, "FieldDefinition", field, "DisplayName", "Name", "Group");
            }
            return rowset;
        }

        /// <summary>
        /// Gets the web's content types as ContentTypeDefinition rows.
        /// </summary>
        public static XmlNode GetContentTypes(string url, ICredentials credentials)
        {
            XmlElement rowset = CreateRowset("contentTypesNode");
            foreach (XmlElement contentType in GetWebsService(url, credentials).GetContentTypes().SelectNodes("*"))
            {
                AddRow(rowset, "ContentTypeDefinition", contentType, "Name", "Group");
            }
            return rowset;
        }

        static Webs GetWebsService(string url, ICredentials credentials)
        {
            Webs websService = new Webs();
            websService.Url = GetServiceUrl(url, "Webs.asmx");
            websService.Credentials = credentials;
            return websService;
        }

        static string GetServiceUrl(string url, string service)
        {
            return url.TrimEnd('/') + "/_vti_bin/" + service;
        }

        static XmlElement CreateRowset(string name)
        {
            XmlDocument document = new XmlDocument();
            return (XmlElement)document.AppendChild(document.CreateElement(RowsetPrefix, name, RowsetNamespace));
        }

        /// <summary>
        /// Adds a row to the rowset with those of the given attributes that the source element has.
        /// </summary>
        static XmlElement AddRow(XmlElement rowset, string name, XmlElement source, params string[] attributes)
        {
            XmlElement row = (XmlElement)rowset.AppendChild(rowset.OwnerDocument.CreateElement(name));
            foreach (string attribute in attributes)
            {
                if (source.HasAttribute(attribute)) row.SetAttribute(attribute, source.GetAttribute(attribute));
            }
            return row;
        }
    }
}
