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
        internal string ServerRelativeUrl => StandInFarm.CombineUrl(ParentWeb.ServerRelativeUrl, Xml.Attr("Url"));

        public string SchemaXml => new XElement("List", Xml.Attributes(), new XAttribute("ListTemplateType", (int)BaseTemplate), new XElement("Fields", Xml.Elements("Field"))).ToString(SaveOptions.DisableFormatting);
        public Guid TemplateFeatureId => Xml.Attr("FeatureId") == null ? Guid.Empty : new Guid(Xml.Attr("FeatureId"));
        public bool OnQuickLaunch { get => Xml.Flag("OnQuickLaunch"); set => Xml.SetFlag("OnQuickLaunch", value); }
        public bool ContentTypesEnabled { get => Xml.Flag("ContentTypesEnabled"); set => Xml.SetFlag("ContentTypesEnabled", value); }
        public bool EnableFolderCreation { get => Xml.Flag("EnableFolderCreation", BaseType == SPBaseType.DocumentLibrary); set => Xml.SetFlag("EnableFolderCreation", value); }
        public bool EnableSyndication { get => Xml.Flag("EnableSyndication", true); set => Xml.SetFlag("EnableSyndication", value); }
        public bool AllowEveryoneViewItems { get => Xml.Flag("AllowEveryoneViewItems"); set => Xml.SetFlag("AllowEveryoneViewItems", value); }
        public bool NoCrawl { get => Xml.Flag("NoCrawl"); set => Xml.SetFlag("NoCrawl", value); }
        public bool EnableAttachments { get => Xml.Flag("EnableAttachments", BaseType != SPBaseType.DocumentLibrary); set => Xml.SetFlag("EnableAttachments", value); }
        public bool EnableVersioning { get => Xml.Flag("EnableVersioning"); set => Xml.SetFlag("EnableVersioning", value); }
        public bool EnableMinorVersions { get => Xml.Flag("EnableMinorVersions"); set => Xml.SetFlag("EnableMinorVersions", value); }
        public bool EnableModeration { get => Xml.Flag("EnableModeration"); set => Xml.SetFlag("EnableModeration", value); }
        public bool ForceCheckout { get => Xml.Flag("ForceCheckout"); set => Xml.SetFlag("ForceCheckout", value); }
        public int MajorVersionLimit { get => Xml.Int("MajorVersionLimit"); set => Xml.SetAttributeValue("MajorVersionLimit", value); }
        public DraftVisibilityType DraftVersionVisibility { get => (DraftVisibilityType)Xml.Int("DraftVersionVisibility"); set => Xml.SetAttributeValue("DraftVersionVisibility", (int)value); }

        public SPFolder RootFolder => SPFolder.Get(Xml);
        public SPListItemCollection Folders => new SPListItemCollection(this, AllItems().Where(i => i.Name == "Folder"));
        public SPContentTypeCollection ContentTypes => new SPContentTypeCollection(Xml, () => Xml.Elements("ContentType"));
        public SPViewCollection Views => new SPViewCollection(Xml);
        public SPFormCollection Forms => new SPFormCollection(Xml);
        public SPEventReceiverDefinitionCollection EventReceivers => new SPEventReceiverDefinitionCollection(Xml);
        public Workflow.SPWorkflowAssociationCollection WorkflowAssociations => new Workflow.SPWorkflowAssociationCollection(Xml);
        /// <summary>
        /// UpdateWorkflowAssociation and both Update overloads do nothing, because every setter
        /// writes to the list's XML at once, whereas SharePoint keeps such changes until Update is
        /// called.
        /// </summary>
        public void UpdateWorkflowAssociation(Workflow.SPWorkflowAssociation associationUpdated) { }
        public void Update() { }
        public void Update(bool bFromMigration) { }
        public void Delete() => Xml.Remove();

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
            string folder = list.Attr("Url") + (list.Attr("BaseType") == "DocumentLibrary" ? "/Forms/" : "/");
            if (!list.Elements("View").Any())
                list.Add(new XElement("View", new XAttribute("Title", "All Items"), new XAttribute("Url", folder + "AllItems.aspx"), new XAttribute("DefaultView", "TRUE")));
            if (!list.Elements("Form").Any())
                list.Add(new XElement("Form", new XAttribute("Type", "PAGE_DISPLAYFORM"), new XAttribute("Url", folder + "DispForm.aspx")),
                    new XElement("Form", new XAttribute("Type", "PAGE_EDITFORM"), new XAttribute("Url", folder + "EditForm.aspx")),
                    new XElement("Form", new XAttribute("Type", "PAGE_NEWFORM"), new XAttribute("Url", folder + (list.Attr("BaseType") == "DocumentLibrary" ? "Upload.aspx" : "NewForm.aspx"))));
            foreach (XElement view in list.Elements("View")) view.Id();
            int next = Math.Max(list.Int("LastId"), ItemsIn(list, true).Select(i => i.Int("ID")).DefaultIfEmpty(0).Max());
            foreach (XElement item in ItemsIn(list, true).Where(i => i.Attribute("ID") == null)) item.SetAttributeValue("ID", ++next);
            list.SetAttributeValue("LastId", next);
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

        // a new list from a template number; url is web-relative
        public Guid Add(string title, string description, string url, string featureId, int templateType, string docTemplateType)
        {
            if (Source().Any(l => string.Equals(l.Attr("Title"), title, StringComparison.OrdinalIgnoreCase) || string.Equals(l.Attr("Url"), url, StringComparison.OrdinalIgnoreCase)))
                throw new SPException("A list, survey, discussion board, or document library with the specified title already exists in this Web site.");
            var list = new XElement("List", new XAttribute("Id", Guid.NewGuid().ToString("B")), new XAttribute("Title", title), new XAttribute("Description", description ?? ""),
                new XAttribute("Url", url), new XAttribute("TemplateType", templateType), new XAttribute("FeatureId", featureId));
            Web.Xml.Add(list);
            SPList.Normalize(list);
            SPContentType.Normalize(Web.Xml);
            return list.Id();
        }
    }
}
