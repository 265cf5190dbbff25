// Stands in for SharePoint 2007: fields, kept as Field schema XML (<Field ID= Name= StaticName= DisplayName= Type= Group= .../>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public enum SPFieldType
    {
        Invalid, Integer, Text, Note, DateTime, Counter, Choice, Lookup, Boolean, Number, Currency, URL, Computed, Threading, Guid,
        MultiChoice, GridChoice, Calculated, File, Attachments, User, Recurrence, CrossProjectLink, ModStat, Error, ContentTypeId,
        PageSeparator, ThreadIndex, WorkflowStatus, AllDayEvent, WorkflowEventType
    }

    public partial class SPField
    {
        internal XElement Xml { get; }
        internal SPField(XElement field) { Xml = field; }

        internal static SPField Get(XElement field) => StandInFarm.Wrap(field, e => Make(e));

        static SPField Make(XElement e)
        {
            switch (e.Attr("Type"))
            {
                default: return new SPField(e);
            }
        }

        public Guid Id => Xml.Id("ID");
        public string InternalName => Xml.Attr("Name");
        public string StaticName => Xml.Attr("StaticName") ?? InternalName;
        public string Title { get => Xml.Attr("DisplayName") ?? InternalName; set => Xml.SetAttributeValue("DisplayName", value); }
        public string Description { get => Xml.Attr("Description") ?? ""; set => Xml.SetAttributeValue("Description", value); }
        public string TypeAsString => Xml.Attr("Type") ?? "Text";
        public SPFieldType Type => Enum.TryParse(TypeAsString, out SPFieldType t) ? t : TypeAsString == "UserMulti" ? SPFieldType.User
            : TypeAsString == "LookupMulti" ? SPFieldType.Lookup : SPFieldType.Invalid;
        public string Group { get => Xml.Attr("Group") ?? ""; set => Xml.SetAttributeValue("Group", value); }
        public bool Required { get => Xml.Flag("Required"); set => Xml.SetFlag("Required", value); }
        public bool Hidden { get => Xml.Flag("Hidden"); set => Xml.SetFlag("Hidden", value); }
        public bool Sealed { get => Xml.Flag("Sealed"); set => Xml.SetFlag("Sealed", value); }
        public bool ReadOnlyField { get => Xml.Flag("ReadOnly"); set => Xml.SetFlag("ReadOnly", value); }
        public string DefaultValue { get => (string)Xml.Element("Default"); set => Xml.SetElementValue("Default", value); }
        public string SchemaXml => Xml.ToString(SaveOptions.DisableFormatting);

        internal static IEnumerable<XElement> BuiltIn()
        {
            XElement Make(string name, string title, string type, bool readOnly = false, bool hidden = false)
            {
                var f = new XElement("Field", new XAttribute("ID", StandInFarm.NameGuid(name).ToString("B")), new XAttribute("Name", name),
                    new XAttribute("StaticName", name), new XAttribute("DisplayName", title), new XAttribute("Type", type), new XAttribute("Group", "_Hidden"));
                if (readOnly) f.SetAttributeValue("ReadOnly", "TRUE");
                if (hidden) f.SetAttributeValue("Hidden", "TRUE");
                return f;
            }
            yield return Make("ID", "ID", "Counter", true);
            yield return Make("Title", "Title", "Text");
            yield return Make("ContentType", "Content Type", "Text", true);
            yield return Make("Created", "Created", "DateTime", true);
            yield return Make("Modified", "Modified", "DateTime", true);
            yield return Make("Author", "Created By", "User", true);
            yield return Make("Editor", "Modified By", "User", true);
            yield return Make("FileLeafRef", "Name", "File");
            yield return Make("FileRef", "URL Path", "Lookup", true, true);
            yield return Make("FSObjType", "Item Type", "Lookup", true, true);
            yield return Make("File_x0020_Size", "File Size", "Lookup", true, true);
            yield return Make("FileSizeDisplay", "File Size", "Computed", true);
            yield return Make("_ModerationStatus", "Approval Status", "ModStat", true, true);
        }
    }

    public partial class SPFieldCollection : SPBaseCollection
    {
        internal XElement Owner { get; }
        readonly Func<IEnumerable<XElement>> source;
        internal SPFieldCollection(XElement owner, Func<IEnumerable<XElement>> source) { Owner = owner; this.source = source; }
        internal override IEnumerable Objects() => source().Select(SPField.Get);

        XElement Find(string name) => source().FirstOrDefault(f => f.Attr("Name") == name) ?? source().FirstOrDefault(f => f.Attr("DisplayName") == name)
            ?? source().FirstOrDefault(f => f.Attr("StaticName") == name);

        public SPField this[int index] => SPField.Get(source().ElementAt(index));
        public SPField this[Guid id] => SPField.Get(source().FirstOrDefault(f => f.IsId(id, "ID")) ?? throw new ArgumentException("Value does not fall within the expected range."));
        public SPField this[string strDisplayName] => SPField.Get(source().FirstOrDefault(f => f.Attr("DisplayName") == strDisplayName)
            ?? throw new ArgumentException("Value does not fall within the expected range."));
        public SPField GetField(string strName) => SPField.Get(Find(strName) ?? throw new ArgumentException("Value does not fall within the expected range."));
        public SPField GetFieldByInternalName(string strName) => SPField.Get(source().FirstOrDefault(f => f.Attr("Name") == strName)
            ?? throw new ArgumentException("Value does not fall within the expected range."));
        public bool ContainsField(string strName) => Find(strName) != null;
    }
}
