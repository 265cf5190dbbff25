// Stands in for SharePoint 2007: the Webs web service (Webs.asmx), the operations the explorer calls.
using System;
using System.Web.Services;
using System.Xml;
using Microsoft.SharePoint;

namespace SharePointWebServices
{
    [WebService(Namespace = Lists.SoapNamespace)]
    public class Webs : WebService
    {
        /// <summary>
        /// Gets the web at the given URL as a Web element.
        /// </summary>
        [WebMethod]
        public XmlNode GetWeb(string webUrl)
        {
            XmlDocument document = new XmlDocument();
            XmlElement element = (XmlElement)document.AppendChild(document.CreateElement("Web", Lists.SoapNamespace));
            using (SPSite site = new SPSite(Host.WebApplicationUrl + new Uri(webUrl).AbsolutePath))
            using (SPWeb web = site.OpenWeb())
            {
                element.SetAttribute("Title", web.Title);
                element.SetAttribute("Url", web.Url);
                element.SetAttribute("Description", web.Description);
            }
            return element;
        }

        /// <summary>
        /// Gets the web's columns: a Fields element holding each column's Field schema.
        /// </summary>
        [WebMethod]
        public XmlNode GetColumns()
        {
            XmlDocument document = new XmlDocument();
            XmlElement fields = (XmlElement)document.AppendChild(document.CreateElement("Fields", Lists.SoapNamespace));
            using (SPSite site = Global.OpenSite(Context))
            using (SPWeb web = site.OpenWeb())
            {
                foreach (SPField field in web.Fields)
                {
                    XmlDocument schema = new XmlDocument();
                    schema.LoadXml(field.SchemaXml);
                    fields.AppendChild(document.ImportNode(schema.DocumentElement, true));
                }
            }
            return fields;
        }

        /// <summary>
        /// Gets the web's content types: a ContentTypes element with a ContentType element for each.
        /// </summary>
        [WebMethod]
        public XmlNode GetContentTypes()
        {
            XmlDocument document = new XmlDocument();
            XmlElement contentTypes = (XmlElement)document.AppendChild(document.CreateElement("ContentTypes", Lists.SoapNamespace));
            using (SPSite site = Global.OpenSite(Context))
            using (SPWeb web = site.OpenWeb())
            {
                foreach (SPContentType contentType in web.ContentTypes)
                {
                    XmlElement element = (XmlElement)contentTypes.AppendChild(document.CreateElement("ContentType", Lists.SoapNamespace));
                    element.SetAttribute("Name", contentType.Name);
                    element.SetAttribute("ID", contentType.Id.ToString());
                    element.SetAttribute("Description", contentType.Description);
                    element.SetAttribute("Group", contentType.Group);
                }
            }
            return contentTypes;
        }
    }
}
