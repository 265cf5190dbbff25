// Stands in for SharePoint 2007: the recycle bin's two stages (<RecycleBinItem Id Stage WebId DirName LeafName Title> of a <Site>,
// holding the deleted element).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    internal enum SPRecycleBinItemState { None = 0, FirstStageRecycleBin = 1, SecondStageRecycleBin = 2 }

    public partial class SPRecycleBinItem
    {
        internal XElement Xml { get; }
        internal SPRecycleBinItem(XElement entry) { Xml = entry; }
        internal SPRecycleBinItemState ItemState => Enum.TryParse(Xml.Attr("Stage"), out SPRecycleBinItemState s) ? s : SPRecycleBinItemState.FirstStageRecycleBin;

        // moves a deleted list item, file or folder to the first stage of its site collection's bin
        internal static void Recycle(XElement element)
        {
            var item = SPListItem.Get(element);
            SPWeb web = item.Web;
            string url = item.ServerRelativeUrl;
            web.Site.Xml.Add(new XElement("RecycleBinItem", new XAttribute("Id", Guid.NewGuid().ToString("B")), new XAttribute("Stage", SPRecycleBinItemState.FirstStageRecycleBin),
                new XAttribute("WebId", web.ID.ToString("B")), new XAttribute("DirName", url.Substring(0, url.LastIndexOf('/')).TrimStart('/')),
                new XAttribute("LeafName", item.Name), new XAttribute("Title", item.DisplayName ?? item.Name), new XAttribute("DeletedDate", SPListItem.Raw(DateTime.Now))));
            element.Remove();
            ((XElement)web.Site.Xml.LastNode).Add(element);
        }
    }

    public partial class SPRecycleBinItemCollection : SPBaseCollection
    {
        readonly XElement site;
        readonly Guid? webId;   // a web's bin holds its first-stage items; the site collection's bin holds both stages
        internal SPRecycleBinItemCollection(XElement site, Guid? webId) { this.site = site; this.webId = webId; }
        IEnumerable<XElement> Source() => site.Elements("RecycleBinItem").Where(r => webId == null
            || (r.IsId(webId.Value, "WebId") && new SPRecycleBinItem(r).ItemState == SPRecycleBinItemState.FirstStageRecycleBin));
        internal override IEnumerable Objects() => Source().Select(r => StandInFarm.Wrap(r, e => new SPRecycleBinItem(e)));
        public void DeleteAll() => Source().Remove();
        public void MoveAllToSecondStage()
        {
            foreach (XElement entry in Source()) entry.SetAttributeValue("Stage", SPRecycleBinItemState.SecondStageRecycleBin);
        }
    }
}
