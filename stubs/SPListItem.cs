// Stands in for SharePoint 2007: list items (<Item>, <File> and <Folder> elements of a <List>; values are attributes named by field).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public partial class SPListItem
    {
        internal XElement Xml { get; }
        readonly SPList list;
        XElement pendingIn;   // container a new item joins on Update()

        internal SPListItem(XElement item, SPList list) { Xml = item; this.list = list; }
        internal static SPListItem Get(XElement item) => StandInFarm.Wrap(item, e => new SPListItem(e, SPList.Get(e.Ancestors("List").First())));
        internal static SPListItem New(SPList list, XElement container, XElement element)
        {
            var item = new SPListItem(element, list) { pendingIn = container };
            element.AddAnnotation(item);
            return item;
        }

        public SPList ParentList => Xml.Parent == null ? list : SPList.Get(Xml.Ancestors("List").First());
        public SPWeb Web => ParentList.ParentWeb;
        public SPFile File => Xml.Name == "File" ? SPFile.Get(Xml) : null;
        public SPModerationInformation ModerationInformation => ParentList.EnableModeration ? new SPModerationInformation(Xml) : null;
        public int ID => Xml.Int("ID");
        public Guid UniqueId => Xml.Id("UniqueId");
        public string Title => this["Title"] as string;
        public string Name => Xml.Name == "Item" ? ID + "_.000" : Xml.Attr("Name");
        internal string DisplayName => Xml.Name == "Item" ? Title : Xml.Attr("Name");
        public SPFieldCollection Fields => ParentList.Fields;
        public Workflow.SPWorkflowCollection Workflows => new Workflow.SPWorkflowCollection(Xml);

        // web-relative URL: the list's URL, its folders, then the item's name
        public string Url => string.Join("/", new[] { ParentList.Xml.Attr("Url") }.Concat(Xml.Ancestors("Folder").Reverse().Select(f => f.Attr("Name"))).Concat(new[] { Name }));
        internal string ServerRelativeUrl => StandInFarm.CombineUrl(ParentList.ParentWeb.ServerRelativeUrl, Url);

        public object this[string fieldName]
        {
            get => Value(FieldElement(fieldName));
            // Writes the value straight into the item's XML, so it shows at once and stays even
            // without Update(), whereas SharePoint holds such changes until Update() or
            // SystemUpdate() is called.
            set => SetValue(FieldElement(fieldName), value);
        }

        public object this[Guid fieldId]
        {
            get => Value(ParentList.Fields[fieldId].Xml);
            set => SetValue(ParentList.Fields[fieldId].Xml, value);
        }

        XElement FieldElement(string name)
        {
            XElement f = ParentList.Xml.Elements("Field").FirstOrDefault(e => e.Attr("Name") == name) ?? ParentList.Xml.Elements("Field").FirstOrDefault(e => e.Attr("DisplayName") == name);
            return f ?? throw new ArgumentException("Value does not fall within the expected range.");
        }

        internal object Value(XElement field)
        {
            string name = field.Attr("Name");
            switch (name)
            {
                case "ID": return ID;
                case "FileLeafRef": return Name;
                case "FileRef": return ServerRelativeUrl;
                case "FSObjType": return Xml.Name == "Folder" ? "1" : "0";
                case "ContentType": return Xml.Attr("ContentType") ?? DefaultContentType();
                case "File_x0020_Size": return Xml.Name == "File" ? (object)Xml.Int("Size") : null;
                case "FileSizeDisplay": return Xml.Name == "File" ? Xml.Int("Size").ToString(CultureInfo.InvariantCulture) : null;
            }
            return Typed(field.Attr("Type"), Xml.Attr(name));
        }

        string DefaultContentType() => Xml.Name == "Folder" ? "Folder" : ParentList.Xml.Elements("ContentType").Select(c => c.Attr("Name")).FirstOrDefault()
            ?? (ParentList.BaseType == SPBaseType.DocumentLibrary ? "Document" : "Item");

        internal static object Typed(string type, string raw)
        {
            if (raw == null) return null;
            switch (type)
            {
                case "Counter":
                case "Integer": return int.Parse(raw, CultureInfo.InvariantCulture);
                case "Number":
                case "Currency": return double.Parse(raw, CultureInfo.InvariantCulture);
                case "Boolean": return raw == "1" || raw.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
                case "DateTime":
                    DateTime d = DateTime.Parse(raw, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    return d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d;
                default: return raw;
            }
        }

        internal static string Raw(object value)
        {
            switch (value)
            {
                case null: return null;
                case DateTime d: return (d.Kind == DateTimeKind.Unspecified ? d : d.ToUniversalTime()).ToString(d.Kind == DateTimeKind.Unspecified ? "yyyy-MM-ddTHH:mm:ss" : "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                case bool b: return b ? "1" : "0";
                case SPPrincipal p: return p.ID + ";#" + p.Name;
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        void SetValue(XElement field, object value)
        {
            string name = field.Attr("Name");
            if (name == "FileLeafRef" && Xml.Name != "Item") name = "Name";
            Xml.SetAttributeValue(name, Raw(value));
        }

        /// <summary>
        /// Sets only Created (for a new item) and Modified; unlike SharePoint it sets no Author or
        /// Editor and keeps no versions.
        /// </summary>
        public void Update()
        {
            string now = Raw(DateTime.Now);
            if (pendingIn != null)
            {
                Xml.SetAttributeValue("ID", ParentList.NextItemId());
                if (Xml.Attribute("Created") == null) Xml.SetAttributeValue("Created", now);
                pendingIn.Add(Xml);
                pendingIn = null;
            }
            Xml.SetAttributeValue("Modified", now);
        }

        /// <summary>
        /// The argument is ignored, as this stub keeps no versions, and an item already in the list
        /// is left as it is, since its values were written when they were set.
        /// </summary>
        public void SystemUpdate(bool incrementListItemVersion)
        {
            if (pendingIn != null) Update();
        }

        public void UpdateOverwriteVersion() => Update();

        public void Delete() => Xml.Remove();

        // copies the item to a list or folder URL (server-relative, or absolute)
        public void CopyTo(string destinationUrl)
        {
            XElement container = string.IsNullOrEmpty(destinationUrl) ? null : StandInFarm.FindByPath(destinationUrl);
            if (container == null || (container.Name != "List" && container.Name != "Folder"))
                throw new ArgumentException("The destination \"" + destinationUrl + "\" is not a list or folder.");
            var copy = new XElement(Xml);
            copy.SetAttributeValue("UniqueId", null);
            container.Add(copy);
            copy.SetAttributeValue("ID", SPList.Get(container.AncestorsAndSelf("List").First()).NextItemId());
        }
    }

    /// <summary>
    /// Only File is defined, unlike SharePoint's enum, which also has Folder among others.
    /// </summary>
    public enum SPFileSystemObjectType { File }

    public partial class SPListItemCollection : SPBaseCollection
    {
        internal SPList List { get; }
        readonly List<XElement> items;
        readonly XElement container;
        internal SPListItemCollection(SPList list, IEnumerable<XElement> items, XElement container = null)
        {
            List = list; this.items = items.ToList(); this.container = container ?? list.Xml;
        }
        internal override IEnumerable Objects() => items.Select(SPListItem.Get);
        public override int Count => items.Count;
        public SPListItem this[int index] => SPListItem.Get(items[index]);
        public SPListItem Add() => SPListItem.New(List, container, new XElement("Item"));

        // a new item in the folder (or the list's root folder) at a server-relative URL
        public SPListItem Add(string folderUrl, SPFileSystemObjectType underlyingObjectType) => SPListItem.New(List,
            StandInFarm.FindByPath(folderUrl) ?? throw new ArgumentException("There is no folder at \"" + folderUrl + "\"."), new XElement("Item"));
    }
}
