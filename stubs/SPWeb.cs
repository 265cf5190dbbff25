// Stands in for SharePoint 2007: a web (<Web> of the farm file; nested <Web> elements are its sub-webs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public partial class SPWeb : IDisposable
    {
        internal XElement Xml { get; }
        internal SPWeb(XElement web) { Xml = web; }
        internal static SPWeb Get(XElement web) => StandInFarm.Wrap(web, e => new SPWeb(e));

        public Guid ID => Xml.Id();
        public string Title { get => Xml.Attr("Title") ?? ""; set => Xml.SetAttributeValue("Title", value); }
        public string Description { get => Xml.Attr("Description") ?? ""; set => Xml.SetAttributeValue("Description", value); }
        public string ServerRelativeUrl => Xml.Attr("Url");
        public string Name => IsRootWeb ? "" : ServerRelativeUrl.Substring(ServerRelativeUrl.LastIndexOf('/') + 1);
        public string Url => StandInFarm.Absolute(Xml, ServerRelativeUrl);
        internal bool IsRootWeb => Xml.Parent.Name == "Site";
        public SPSite Site => SPSite.Get(Xml.Ancestors("Site").First());
        public SPWeb ParentWeb => IsRootWeb ? null : Get(Xml.Parent);
        public SPWebCollection Webs => new SPWebCollection(() => Xml.Elements("Web"), Xml);
        public SPListCollection Lists => new SPListCollection(this);
        public uint Language => (uint)Xml.AncestorsAndSelf("Web").Select(w => w.Int("Language")).Concat(new[] { 1033 }).First(l => l != 0);
        public SPFieldCollection Fields => new SPFieldCollection(Xml, () => Xml.Elements("Field"));
        public SPFieldCollection AvailableFields => new SPFieldCollection(Xml, () => AvailableFieldElements(Xml));
        public SPContentTypeCollection ContentTypes => new SPContentTypeCollection(Xml, () => Xml.Elements("ContentType"));
        public SPContentTypeCollection AvailableContentTypes => new SPContentTypeCollection(Xml, () => Xml.AncestorsAndSelf("Web").SelectMany(w => w.Elements("ContentType")));
        public SPListTemplateCollection ListTemplates => new SPListTemplateCollection(this);
        public SPFieldTypeDefinitionCollection FieldTypeDefinitionCollection => new SPFieldTypeDefinitionCollection();
        public SPEventReceiverDefinitionCollection EventReceivers => new SPEventReceiverDefinitionCollection(Xml);
        public SPRecycleBinItemCollection RecycleBin => new SPRecycleBinItemCollection(Site.Xml, ID);

        // site columns of this web and the webs above it
        internal static IEnumerable<XElement> AvailableFieldElements(XElement web) => web.AncestorsAndSelf("Web").SelectMany(w => w.Elements("Field"));

        public SPList GetCatalog(SPListTemplateType typeCatalog) => SPList.Get(Site.RootWeb.Xml.Elements("List").FirstOrDefault(l => l.Int("TemplateType") == (int)typeCatalog)
            ?? throw new SPException("The catalog of type " + typeCatalog + " does not exist."));

        // the list whose URL (server-relative or absolute) is, or holds, the given one
        public SPList GetList(string strUrl)
        {
            XElement found = StandInFarm.FindByPath(strUrl);
            return SPList.Get(found?.AncestorsAndSelf("List").FirstOrDefault() ?? throw new System.IO.FileNotFoundException("The list " + strUrl + " does not exist."));
        }

        public SPFile GetFile(Guid uniqueId) => SPFile.Get(Xml.Elements("List").SelectMany(l => SPList.ItemsIn(l, true)).FirstOrDefault(i => i.Attribute("UniqueId") != null && i.IsId(uniqueId, "UniqueId"))
            ?? throw new System.IO.FileNotFoundException("The file with the id " + uniqueId + " does not exist."));

        // the file at a server- or web-relative URL
        public SPFile GetFile(string strUrl) => SPFile.Get(StandInFarm.FindByPath(strUrl.StartsWith("/") || strUrl.Contains("://") ? strUrl : StandInFarm.CombineUrl(ServerRelativeUrl, strUrl))
            ?? throw new System.IO.FileNotFoundException("The file " + strUrl + " does not exist."));

        /// <summary>
        /// Does nothing in this stub because the setters write to the XML at once; SharePoint's
        /// SPWeb.Update is what saves changed properties such as Title and Description.
        /// </summary>
        public void Update() { }

        public void Delete()
        {
            if (Xml.Elements("Web").Any()) throw new SPException("Error deleting Web site \"" + ServerRelativeUrl + "\". You can't delete a site that has subsites.");
            if (IsRootWeb) throw new SPException("A site collection's root web cannot be deleted; delete the site collection.");
            Xml.Remove();
        }

        /// <summary>
        /// Does nothing in this stub; SharePoint's SPWeb.Dispose releases the unmanaged resources
        /// the web object holds.
        /// </summary>
        public void Dispose() { }
    }

    public partial class SPWebCollection : SPBaseCollection
    {
        readonly Func<IEnumerable<XElement>> source;
        internal XElement Parent { get; }
        internal SPWebCollection(Func<IEnumerable<XElement>> source, XElement parent) { this.source = source; Parent = parent; }
        internal override IEnumerable Objects() => source().Select(SPWeb.Get);

        public SPWeb this[int index] => SPWeb.Get(source().ElementAt(index));
        public SPWeb this[Guid id] => SPWeb.Get(source().FirstOrDefault(w => w.IsId(id)) ?? throw new ArgumentException("No web with the id " + id));

        // by leaf name (sub-webs), site-relative or server-relative URL
        public SPWeb this[string strUrl] => SPWeb.Get(source().FirstOrDefault(w =>
        {
            string url = w.Attr("Url"), site = w.Ancestors("Site").First().Attr("Url");
            string siteRelative = url.Substring(site.TrimEnd('/').Length).TrimStart('/');
            return string.Equals(url, strUrl, StringComparison.OrdinalIgnoreCase) || string.Equals(siteRelative, strUrl.Trim('/'), StringComparison.OrdinalIgnoreCase)
                || string.Equals(url.Substring(url.LastIndexOf('/') + 1), strUrl, StringComparison.OrdinalIgnoreCase);
        }) ?? throw new ArgumentException("No web named " + strUrl));
    }
}
