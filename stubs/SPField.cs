// Stands in for SharePoint 2007: fields, kept as Field schema XML (<Field ID= Name= StaticName= DisplayName= Type= Group= .../>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Xml;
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
                case "Text": return new SPFieldText(e);
                case "Note": return new SPFieldMultiLineText(e);
                case "Choice": return new SPFieldChoice(e);
                case "MultiChoice": return new SPFieldMultiChoice(e);
                case "Lookup":
                case "LookupMulti": return new SPFieldLookup(e);
                case "User":
                case "UserMulti": return new SPFieldUser(e);
                case "DateTime": return new SPFieldDateTime(e);
                case "Number": return new SPFieldNumber(e);
                case "URL": return new SPFieldUrl(e);
                default: return new SPField(e);
            }
        }

        public Guid Id => Xml.Id("ID");
        public string InternalName => Xml.Attr("Name");
        public string StaticName => Xml.Attr("StaticName") ?? InternalName;
        public string Title { get => Xml.Attr("DisplayName") ?? InternalName; set => Xml.SetAttributeValue("DisplayName", value); }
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

        /// <summary>
        /// Does nothing, because the setters above write straight into the field's XML and changes
        /// show at once, whereas in SharePoint a field's changes are saved only by Update.
        /// </summary>
        public void Update() { }

        // pushes the column's settings to the list fields made from it in this web and below
        public void Update(bool pushChangesToLists)
        {
            if (!pushChangesToLists || Xml.Parent?.Name != "Web") return;
            foreach (XElement copy in Xml.Parent.Descendants("List").Elements("Field").Where(f => f.IsId(Id, "ID")))
            {
                foreach (XAttribute a in Xml.Attributes().Where(a => a.Name != "SourceID")) copy.SetAttributeValue(a.Name, a.Value);
                copy.Elements().Remove();
                copy.Add(Xml.Elements());
            }
        }

        public void Delete() => Xml.Remove();

        /// <summary>
        /// Yields only these thirteen fields, far fewer than SharePoint adds to a list. Their IDs
        /// come from StandInFarm.NameGuid on the name rather than the fixed GUIDs SharePoint uses
        /// for its built-in fields.
        /// </summary>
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

    public enum SPChoiceFormatType { Dropdown, RadioButtons }
    public enum SPDateTimeFieldFormatType { DateOnly, DateTime }
    public enum SPNumberFormatTypes { Automatic, NoDecimal, OneDecimal, TwoDecimals, ThreeDecimals, FourDecimals, FiveDecimals }
    public enum SPUrlFieldFormatType { Hyperlink, Image }
    public enum SPFieldUserSelectionMode { PeopleOnly, PeopleAndGroups }
    public enum SPRichTextMode { Compatible, FullHtml, HtmlAsXml, ThemeHtml }

    public partial class SPFieldText : SPField
    {
        internal SPFieldText(XElement field) : base(field) { }
        public int MaxLength { get => Xml.Int("MaxLength", 255); set => Xml.SetAttributeValue("MaxLength", value); }
    }

    public partial class SPFieldMultiLineText : SPField
    {
        internal SPFieldMultiLineText(XElement field) : base(field) { }
        public bool RichText { get => Xml.Flag("RichText"); set => Xml.SetFlag("RichText", value); }
        public SPRichTextMode RichTextMode => Enum.TryParse(Xml.Attr("RichTextMode"), out SPRichTextMode m) ? m : SPRichTextMode.Compatible;
        public bool UnlimitedLengthInDocumentLibrary => Xml.Flag("UnlimitedLengthInDocumentLibrary");
    }

    public partial class SPFieldMultiChoice : SPField
    {
        internal SPFieldMultiChoice(XElement field) : base(field) { }
        public bool FillInChoice { get => Xml.Flag("FillInChoice"); set => Xml.SetFlag("FillInChoice", value); }
        public StringCollection Choices
        {
            get { var choices = new StringCollection(); choices.AddRange(Xml.Elements("CHOICES").Elements("CHOICE").Select(c => c.Value).ToArray()); return choices; }
        }
    }

    public partial class SPFieldChoice : SPFieldMultiChoice
    {
        internal SPFieldChoice(XElement field) : base(field) { }
        public SPChoiceFormatType EditFormat => Xml.Attr("Format") == "RadioButtons" ? SPChoiceFormatType.RadioButtons : SPChoiceFormatType.Dropdown;
    }

    public partial class SPFieldLookup : SPField
    {
        internal SPFieldLookup(XElement field) : base(field) { }
        public bool AllowMultipleValues => Xml.Flag("Mult") || TypeAsString.EndsWith("Multi");
        public string LookupField => Xml.Attr("ShowField") ?? "Title";
        public string LookupList => Xml.Attr("List");
        public Guid LookupWebId => Xml.Attr("WebId") == null ? Guid.Empty : new Guid(Xml.Attr("WebId"));
    }

    public partial class SPFieldUser : SPFieldLookup
    {
        internal SPFieldUser(XElement field) : base(field) { }
        public SPFieldUserSelectionMode SelectionMode => Xml.Attr("UserSelectionMode") == "PeopleAndGroups" || Xml.Attr("UserSelectionMode") == "1"
            ? SPFieldUserSelectionMode.PeopleAndGroups : SPFieldUserSelectionMode.PeopleOnly;
        public int SelectionGroup => Xml.Int("UserSelectionScope");
    }

    public partial class SPFieldDateTime : SPField
    {
        internal SPFieldDateTime(XElement field) : base(field) { }
        public SPDateTimeFieldFormatType DisplayFormat => Xml.Attr("Format") == "DateOnly" ? SPDateTimeFieldFormatType.DateOnly : SPDateTimeFieldFormatType.DateTime;
    }

    public partial class SPFieldNumber : SPField
    {
        internal SPFieldNumber(XElement field) : base(field) { }
        public SPNumberFormatTypes DisplayFormat => Xml.Attr("Decimals") == null ? SPNumberFormatTypes.Automatic : (SPNumberFormatTypes)(Xml.Int("Decimals") + 1);
        public double MaximumValue => Xml.Attr("Max") == null ? double.MaxValue : double.Parse(Xml.Attr("Max"), CultureInfo.InvariantCulture);
        public double MinimumValue => Xml.Attr("Min") == null ? double.MinValue : double.Parse(Xml.Attr("Min"), CultureInfo.InvariantCulture);
        public bool ShowAsPercentage => Xml.Flag("Percentage");
    }

    public partial class SPFieldUrl : SPField
    {
        internal SPFieldUrl(XElement field) : base(field) { }
        public SPUrlFieldFormatType DisplayFormat => Xml.Attr("Format") == "Image" ? SPUrlFieldFormatType.Image : SPUrlFieldFormatType.Hyperlink;
    }

    public static class SPBuiltInFieldId
    {
        /// <summary>
        /// Holds only these two IDs, made from the names in the same way as the fields of BuiltIn,
        /// whereas SharePoint's class lists fixed GUIDs for all of its built-in fields.
        /// </summary>
        public static readonly Guid File_x0020_Size = StandInFarm.NameGuid("File_x0020_Size");
        public static readonly Guid FileSizeDisplay = StandInFarm.NameGuid("FileSizeDisplay");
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
        public bool Contains(Guid id) => source().Any(f => f.IsId(id, "ID"));

        // adds the Field schema XML to the web or list that owns the collection; returns the internal name
        public string AddFieldAsXml(string strXml)
        {
            XElement field = XElement.Parse(strXml);
            if (field.Attr("ID") != null && source().Any(f => f.IsId(new Guid(field.Attr("ID")), "ID")))
                throw new SPException("A duplicate field name \"" + field.Attr("Name") + "\" was found.");
            string name = field.Attr("Name") ?? XmlConvert.EncodeLocalName(field.Attr("DisplayName") ?? "Field");
            string unique = name;
            for (int n = 0; source().Any(f => f.Attr("Name") == unique); n++) unique = name + n;
            field.SetAttributeValue("Name", unique);
            if (field.Attr("StaticName") == null) field.SetAttributeValue("StaticName", unique);
            if (field.Attr("DisplayName") == null) field.SetAttributeValue("DisplayName", unique);
            field.Id("ID");
            if (Owner.Name == "List") field.SetAttributeValue("SourceID", Owner.Id().ToString("B"));
            Owner.Add(field);
            return unique;
        }
    }
}
