// Stands in for SharePoint 2007: lists and libraries (<List> of a <Web> in the farm file).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public enum SPBaseType { UnspecifiedBaseType = -1, GenericList = 0, DocumentLibrary = 1, Unused = 2, DiscussionBoard = 3, Survey = 4, Issue = 5 }

    public enum SPListTemplateType
    {
        InvalidType = -1, NoListTemplate = 0, GenericList = 100, DocumentLibrary = 101, Survey = 102, Links = 103, Announcements = 104,
        Contacts = 105, Events = 106, Tasks = 107, DiscussionBoard = 108, PictureLibrary = 109, DataSources = 110, WebTemplateCatalog = 111,
        UserInformation = 112, WebPartCatalog = 113, ListTemplateCatalog = 114, XMLForm = 115, MasterPageCatalog = 116, NoCodeWorkflows = 117,
        WorkflowProcess = 118, WebPageLibrary = 119, CustomGrid = 120, DataConnectionLibrary = 130, WorkflowHistory = 140, GanttTasks = 150,
        Meetings = 200, IssueTracking = 1100, AdminTasks = 1200
    }

    public partial class SPList
    {
        internal XElement Xml { get; }
        internal SPList(XElement list) { Xml = list; }
        internal static SPList Get(XElement list) => StandInFarm.Wrap(list, e => e.Attr("BaseType") == "DocumentLibrary" ? new SPDocumentLibrary(e) : new SPList(e));

        public Guid ID => Xml.Id();
        public string Title { get => Xml.Attr("Title") ?? ""; set => Xml.SetAttributeValue("Title", value); }
        public string Description { get => Xml.Attr("Description") ?? ""; set => Xml.SetAttributeValue("Description", value); }
        public bool Hidden { get => Xml.Flag("Hidden"); set => Xml.SetFlag("Hidden", value); }
        public SPBaseType BaseType => (SPBaseType)Enum.Parse(typeof(SPBaseType), Xml.Attr("BaseType"));
        public SPListTemplateType BaseTemplate => (SPListTemplateType)Xml.Int("TemplateType", 100);
        public SPWeb ParentWeb => SPWeb.Get(Xml.Parent);
        public string ParentWebUrl => ParentWeb.ServerRelativeUrl;
        internal string ServerRelativeUrl => StandInFarm.CombineUrl(ParentWeb.ServerRelativeUrl, Xml.Attr("Url"));

        public SPFieldCollection Fields => new SPFieldCollection(Xml, () => Xml.Elements("Field"));
        public SPListItemCollection Items => new SPListItemCollection(this, AllItems().Where(i => i.Name != "Folder"));
        public int ItemCount => AllItems().Count();
        public SPListItem GetItemById(int id) => SPListItem.Get(AllItems().FirstOrDefault(i => i.Int("ID") == id)
            ?? throw new ArgumentException("Item does not exist. It may have been deleted by another user."));
        public SPListItem GetItemByUniqueId(Guid uniqueId) => SPListItem.Get(AllItems().FirstOrDefault(i => i.Id("UniqueId") == uniqueId)
            ?? throw new ArgumentException("Item does not exist. It may have been deleted by another user."));

        internal static readonly XName[] ItemNames = { "Item", "File", "Folder" };

        // items, files and folders at all depths
        internal IEnumerable<XElement> AllItems() => ItemsIn(Xml, true);

        internal static IEnumerable<XElement> ItemsIn(XElement container, bool recursive)
        {
            foreach (XElement e in container.Elements())
            {
                if (!ItemNames.Contains(e.Name)) continue;
                yield return e;
                if (recursive && e.Name == "Folder") foreach (XElement inner in ItemsIn(e, true)) yield return inner;
            }
        }

        internal int NextItemId()
        {
            int next = Math.Max(AllItems().Select(i => i.Int("ID")).DefaultIfEmpty(0).Max(), Xml.Int("LastId")) + 1;
            Xml.SetAttributeValue("LastId", next);
            return next;
        }

        internal static void Normalize(XElement list)
        {
            list.Id();
            if (list.Attribute("TemplateType") == null) list.SetAttributeValue("TemplateType", list.Attr("BaseType") == "DocumentLibrary" ? 101 : 100);
            if (list.Attribute("BaseType") == null)
            {
                int template = list.Int("TemplateType");
                bool library = template == 101 || template == 109 || template == 115 || template == 116 || template == 119 || template == 130;
                list.SetAttributeValue("BaseType", library ? "DocumentLibrary" : template == 102 ? "Survey" : template == 108 ? "DiscussionBoard" : template == 1100 ? "Issue" : "GenericList");
            }
            if (list.Attribute("Url") == null) list.SetAttributeValue("Url", (list.Attr("BaseType") == "DocumentLibrary" ? "" : "Lists/") + list.Attr("Title"));
            list.AddFirst(SPField.BuiltIn().Where(builtIn => !list.Elements("Field").Any(f => f.Attr("Name") == builtIn.Attr("Name"))).ToList());
            int next = ItemsIn(list, true).Select(i => i.Int("ID")).DefaultIfEmpty(0).Max();
            foreach (XElement item in ItemsIn(list, true).Where(i => i.Attribute("ID") == null)) item.SetAttributeValue("ID", ++next);
        }
    }

    public partial class SPDocumentLibrary : SPList
    {
        internal SPDocumentLibrary(XElement list) : base(list) { }
    }

    public partial class SPListCollection : SPBaseCollection
    {
        internal SPWeb Web { get; }
        internal SPListCollection(SPWeb web) { Web = web; }
        IEnumerable<XElement> Source() => Web.Xml.Elements("List");
        internal override IEnumerable Objects() => Source().Select(SPList.Get);

        public SPList this[int index] => SPList.Get(Source().ElementAt(index));
        public SPList this[Guid uniqueID] => SPList.Get(Source().FirstOrDefault(l => l.IsId(uniqueID))
            ?? throw new ArgumentException("There is no list with the id " + uniqueID + " in this web."));
        public SPList this[string strListName] => SPList.Get(Source().FirstOrDefault(l => string.Equals(l.Attr("Title"), strListName, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("List '" + strListName + "' does not exist at site with URL '" + Web.Url + "'."));
    }
}
