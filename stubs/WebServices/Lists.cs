// Stands in for SharePoint 2007: the Lists web service (Lists.asmx), the operation the explorer calls.
using System.Web.Services;
using System.Xml;
using Microsoft.SharePoint;

namespace SharePointWebServices
{
    [WebService(Namespace = Lists.SoapNamespace)]
    public class Lists : WebService
    {
        internal const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

        /// <summary>
        /// Gets the web's lists: a Lists element with a List element for each.
        /// </summary>
        [WebMethod]
        public XmlNode GetListCollection()
        {
            XmlDocument document = new XmlDocument();
            XmlElement lists = (XmlElement)document.AppendChild(document.CreateElement("Lists", SoapNamespace));
            using (SPSite site = Global.OpenSite(Context))
            using (SPWeb web = site.OpenWeb())
            {
                foreach (SPList list in web.Lists)
                {
                    XmlElement element = (XmlElement)lists.AppendChild(document.CreateElement("List", SoapNamespace));
                    element.SetAttribute("ID", list.ID.ToString("B").ToUpper());
                    element.SetAttribute("Title", list.Title);
                    element.SetAttribute("BaseType", ((int)list.BaseType).ToString());
                    element.SetAttribute("Hidden", list.Hidden ? "True" : "False");
                    element.SetAttribute("ItemCount", list.ItemCount.ToString());
                }
            }
            return lists;
        }
    }
}
