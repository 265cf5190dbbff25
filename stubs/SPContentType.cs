// Stands in for SharePoint 2007: content types (<ContentType ID= Name= Group=> with <FieldRef/> children, on a <Web> or a <List>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint.Workflow;

namespace Microsoft.SharePoint
{
    public struct SPContentTypeId
    {
        readonly string id;
        public SPContentTypeId(string id) { this.id = id.ToUpperInvariant().Replace("0X", "0x"); }
        internal SPContentTypeId Parent => new SPContentTypeId(id.Length > 36 && id.Substring(id.Length - 34, 2) == "00" ? id.Substring(0, id.Length - 34) : id.Substring(0, Math.Max(2, id.Length - 2)));
        internal bool IsChildOf(SPContentTypeId other) => id.StartsWith(other.id, StringComparison.OrdinalIgnoreCase);
        public override string ToString() => id;
        public override bool Equals(object obj) => obj is SPContentTypeId other && string.Equals(id, other.id, StringComparison.OrdinalIgnoreCase);
        public override int GetHashCode() => id.ToUpperInvariant().GetHashCode();
        public static bool operator ==(SPContentTypeId a, SPContentTypeId b) => a.Equals(b);
        public static bool operator !=(SPContentTypeId a, SPContentTypeId b) => !a.Equals(b);
    }

    public partial class SPContentType
    {
        internal XElement Xml { get; }
        readonly XElement owner;   // the web or list a new content type joins on Add

        internal SPContentType(XElement contentType) { Xml = contentType; }
        internal static SPContentType Get(XElement contentType) => StandInFarm.Wrap(contentType, e => new SPContentType(e));

        public SPContentType(SPContentType parentContentType, SPContentTypeCollection parentCollection, string name)
        {
            owner = parentCollection.Owner;
            Xml = new XElement("ContentType", new XAttribute("ID", parentContentType.Id + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant()),
                new XAttribute("Name", name), new XAttribute("Group", "Custom Content Types"), parentContentType.Xml.Elements("FieldRef").Select(f => new XElement(f)));
            Xml.AddAnnotation(this);
        }

        internal XElement Owner => Xml.Parent ?? owner;
        public SPContentTypeId Id => new SPContentTypeId(Xml.Attr("ID"));
        public string Name { get => Xml.Attr("Name"); set => Xml.SetAttributeValue("Name", value); }
        public string Description { get => Xml.Attr("Description") ?? ""; set => Xml.SetAttributeValue("Description", value); }
        public string Group { get => Xml.Attr("Group") ?? ""; set => Xml.SetAttributeValue("Group", value); }
        public bool Hidden { get => Xml.Flag("Hidden"); set => Xml.SetFlag("Hidden", value); }
        public bool ReadOnly { get => Xml.Flag("ReadOnly"); set => Xml.SetFlag("ReadOnly", value); }
        public bool Sealed { get => Xml.Flag("Sealed"); set => Xml.SetFlag("Sealed", value); }
        public int Version => Xml.Int("Version");
        public SPWeb ParentWeb => SPWeb.Get(Owner.AncestorsAndSelf("Web").First());
        public SPList ParentList => Owner.Name == "List" ? SPList.Get(Owner) : null;

        // the nearest content type whose ID this one extends: for a list content type the site one it was made from
        public SPContentType Parent
        {
            get
            {
                if (Id.ToString() == "0x") return this;
                SPContentTypeCollection available = ParentWeb.AvailableContentTypes;
                for (SPContentTypeId id = Id.Parent; ; id = id.Parent)
                {
                    SPContentType found = available[id];
                    if (found != null) return found;
                    if (id.ToString().Length <= 2) return null;
                }
            }
        }

        public SPFieldCollection Fields => new SPFieldCollection(Xml, () => Xml.Elements("FieldRef").Select(ResolveField).Where(f => f != null));
        public SPFieldLinkCollection FieldLinks => new SPFieldLinkCollection(this);
        public SPXmlDocumentCollection XmlDocuments => new SPXmlDocumentCollection(Xml);
        public SPEventReceiverDefinitionCollection EventReceivers => new SPEventReceiverDefinitionCollection(Xml);
        public SPWorkflowAssociationCollection WorkflowAssociations => new SPWorkflowAssociationCollection(Xml);

        // the field a FieldRef names: among the list's fields, else the site columns the web sees
        internal XElement ResolveField(XElement fieldRef)
        {
            IEnumerable<XElement> fields = Owner.Name == "List" ? Owner.Elements("Field") : SPWeb.AvailableFieldElements(Owner);
            return fields.FirstOrDefault(f => fieldRef.Attr("ID") != null && f.IsId(new Guid(fieldRef.Attr("ID")), "ID"))
                ?? fields.FirstOrDefault(f => f.Attr("Name") == fieldRef.Attr("Name"));
        }

        public string SchemaXml
        {
            get
            {
                var schema = new XElement("ContentType", Xml.Attributes(), new XElement("FieldRefs", Xml.Elements("FieldRef")));
                if (Xml.Elements("XmlDocument").Any()) schema.Add(new XElement("XmlDocuments", Xml.Elements("XmlDocument")));
                return schema.ToString(SaveOptions.DisableFormatting);
            }
        }

        public void Update() => Update(false);
        public void Update(bool updateChildren) => Update(updateChildren, true);

        // with updateChildren the field links reach every content type made from this one
        public void Update(bool updateChildren, bool throwOnSealedOrReadOnly)
        {
            Xml.SetAttributeValue("Version", Version + 1);
            foreach (XElement list in Xml.Parent?.Name == "List" ? new[] { Xml.Parent } : new XElement[0]) EnsureListFields(list, Xml);
            if (!updateChildren) return;
            foreach (XElement child in Children())
            {
                if (throwOnSealedOrReadOnly && (child.Flag("Sealed") || child.Flag("ReadOnly")))
                    throw new SPException("The content type \"" + child.Attr("Name") + "\" is read only.");
                foreach (XElement link in Xml.Elements("FieldRef"))
                {
                    XElement existing = child.Elements("FieldRef").FirstOrDefault(f => f.Attr("ID") == link.Attr("ID"));
                    if (existing != null) existing.ReplaceWith(new XElement(link)); else child.Add(new XElement(link));
                }
                if (child.Parent.Name == "List") EnsureListFields(child.Parent, child);
            }
        }

        // content types made from this one, in this web and below
        internal IEnumerable<XElement> Children() => ParentWeb.Xml.Descendants("ContentType")
            .Where(c => c != Xml && new SPContentTypeId(c.Attr("ID")).IsChildOf(Id));

        // a list holds a field for each FieldRef of its content types
        internal static void EnsureListFields(XElement list, XElement contentType)
        {
            foreach (XElement link in contentType.Elements("FieldRef"))
            {
                if (list.Elements("Field").Any(f => f.Attr("Name") == link.Attr("Name"))) continue;
                XElement column = SPWeb.AvailableFieldElements(list.Parent).FirstOrDefault(f => f.Attr("ID") == link.Attr("ID") || f.Attr("Name") == link.Attr("Name"));
                if (column == null) continue;
                var field = new XElement(column);
                field.SetAttributeValue("SourceID", list.Id().ToString("B"));
                list.Add(field);
            }
        }

        public void Delete()
        {
            // Only content types in webs that are made from this one block deletion, not list
            // content types made from it, whereas SharePoint refuses to delete a site content type
            // that lists still use.
            if (Children().Any(c => c.Parent.Name == "Web")) throw new SPException("The content type is part of an application feature or has children.");
            Xml.Remove();
        }

        /// <summary>
        /// The body is empty, so the changed association is not saved; SharePoint's method writes
        /// it to the content type.
        /// </summary>
        public void UpdateWorkflowAssociation(SPWorkflowAssociation associationUpdated) { }

        // gives every content type made from this one a copy of this one's workflow associations (by name)
        public void UpdateWorkflowAssociationsOnChildren()
        {
            foreach (XElement child in Children())
                foreach (XElement association in Xml.Elements("WorkflowAssociation"))
                {
                    child.Elements("WorkflowAssociation").Where(a => a.Attr("Name") == association.Attr("Name")).Remove();
                    var copy = new XElement(association);
                    copy.SetAttributeValue("Id", Guid.NewGuid().ToString("B"));
                    child.Add(copy);
                }
        }

        internal static void Normalize(XElement web)
        {
            if (web.Parent.Name == "Site")
            {
                web.AddFirst(SPField.BuiltIn().Where(f => !web.Elements("Field").Any(e => e.Attr("Name") == f.Attr("Name"))).ToList());
                XElement Make(string id, string name, string group, params string[] fields) => new XElement("ContentType", new XAttribute("ID", id),
                    new XAttribute("Name", name), new XAttribute("Group", group),
                    fields.Select(f => new XElement("FieldRef", new XAttribute("ID", StandInFarm.NameGuid(f).ToString("B")), new XAttribute("Name", f))));
                var builtIn = new[] { Make("0x", "System", "_Hidden"), Make("0x01", "Item", "List Content Types", "Title"),
                    Make("0x0101", "Document", "Document Content Types", "FileLeafRef", "Title"), Make("0x0120", "Folder", "Folder Content Types", "FileLeafRef") };
                builtIn[0].SetAttributeValue("Hidden", "TRUE");
                web.Add(builtIn.Where(c => !web.Elements("ContentType").Any(e => e.Attr("ID") == c.Attr("ID"))).ToList());
            }
            foreach (XElement fieldRef in web.Elements("ContentType").Concat(web.Elements("List").Elements("ContentType")).Elements("FieldRef").Where(f => f.Attribute("ID") == null))
            {
                XElement field = SPContentType.Get(fieldRef.Parent).ResolveField(fieldRef);
                if (field != null) fieldRef.SetAttributeValue("ID", field.Attr("ID"));
            }
            foreach (XElement list in web.Elements("List"))
            {
                if (!list.Elements("ContentType").Any())
                {
                    string parentId = list.Attr("BaseType") == "DocumentLibrary" ? "0x0101" : "0x01";
                    XElement parent = web.AncestorsAndSelf("Web").Last().Elements("ContentType").First(c => c.Attr("ID") == parentId);
                    var copy = new XElement(parent);
                    copy.SetAttributeValue("ID", parentId + "00" + list.Id().ToString("N").ToUpperInvariant());
                    list.Add(copy);
                }
                foreach (XElement contentType in list.Elements("ContentType")) EnsureListFields(list, contentType);
            }
        }
    }

    public partial class SPContentTypeCollection : SPBaseCollection
    {
        internal XElement Owner { get; }
        readonly Func<IEnumerable<XElement>> source;
        internal SPContentTypeCollection(XElement owner, Func<IEnumerable<XElement>> source) { Owner = owner; this.source = source; }
        internal override IEnumerable Objects() => source().Select(SPContentType.Get);

        public SPContentType this[int index] => SPContentType.Get(source().ElementAt(index));
        public SPContentType this[SPContentTypeId id] => SPContentType.Get(source().FirstOrDefault(c => new SPContentTypeId(c.Attr("ID")) == id));
        public SPContentType this[string name] => SPContentType.Get(source().FirstOrDefault(c => c.Attr("Name") == name));

        // a web takes the new content type itself; a list takes a copy of a site content type with a list-specific ID
        public SPContentType Add(SPContentType contentType)
        {
            XElement element = contentType.Xml;
            if (Owner.Name == "List")
            {
                element = new XElement(contentType.Xml);
                element.SetAttributeValue("ID", contentType.Id + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant());
            }
            if (source().Any(c => c.Attr("Name") == element.Attr("Name")))
                throw new SPException("A content type with the name \"" + element.Attr("Name") + "\" already exists.");
            Owner.Add(element);
            if (Owner.Name == "List") SPContentType.EnsureListFields(Owner, element);
            return SPContentType.Get(element);
        }

        public void Delete(SPContentTypeId id) => this[id]?.Delete();
    }

    public partial class SPFieldLink
    {
        internal XElement Xml { get; }
        internal SPFieldLink(XElement fieldRef) { Xml = fieldRef; }
        public SPFieldLink(SPField field) { Xml = new XElement("FieldRef", new XAttribute("ID", field.Id.ToString("B")), new XAttribute("Name", field.InternalName)); }
        public Guid Id => new Guid(Xml.Attr("ID"));
        public string Name => Xml.Attr("Name");
        public string DisplayName { get => Xml.Attr("DisplayName"); set => Xml.SetAttributeValue("DisplayName", value); }
        public bool Required { get => Xml.Flag("Required"); set => Xml.SetFlag("Required", value); }
        public bool Hidden { get => Xml.Flag("Hidden"); set => Xml.SetFlag("Hidden", value); }
    }

    public partial class SPFieldLinkCollection : SPBaseCollection
    {
        readonly SPContentType contentType;
        internal SPFieldLinkCollection(SPContentType contentType) { this.contentType = contentType; }
        internal override IEnumerable Objects() => contentType.Xml.Elements("FieldRef").Select(f => StandInFarm.Wrap(f, e => new SPFieldLink(e)));
        public void Add(SPFieldLink fieldLink)
        {
            if (Objects().Cast<SPFieldLink>().Any(l => l.Id == fieldLink.Id)) throw new SPException("The field \"" + fieldLink.Name + "\" is already in the content type.");
            contentType.Xml.Add(fieldLink.Xml);
        }
    }

    // <XmlDocument NamespaceURI="..."> children of a content type
    public partial class SPXmlDocumentCollection : IEnumerable
    {
        readonly XElement contentType;
        internal SPXmlDocumentCollection(XElement contentType) { this.contentType = contentType; }
        IEnumerable<XElement> Documents() => contentType.Elements("XmlDocument");
        public int Count => Documents().Count();
        public string this[string namespaceURI] => Documents().FirstOrDefault(d => d.Attr("NamespaceURI") == namespaceURI)?.Elements().FirstOrDefault()?.ToString(SaveOptions.DisableFormatting);
        public void Delete(string namespaceURI) => Documents().Where(d => d.Attr("NamespaceURI") == namespaceURI).Remove();
        public IEnumerator GetEnumerator() => Documents().Select(d => d.Elements().FirstOrDefault()?.ToString(SaveOptions.DisableFormatting)).ToList().GetEnumerator();
    }
}
