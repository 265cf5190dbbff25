// Stands in for SharePoint 2007: list templates and field type definitions a web offers
// (the farm's <ListTemplate Name Type BaseType FeatureId Language/> and <FieldType Name/>, besides the stock ones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public enum DraftVisibilityType { Reader = 0, Author = 1, Approver = 2 }

    public partial class SPListTemplate
    {
        internal XElement Xml { get; }
        internal SPListTemplate(XElement template) { Xml = template; }
        public string Name => Xml.Attr("Name");
    }

    public partial class SPListTemplateCollection : SPBaseCollection
    {
        // stock templates of an English (1033) web
        static readonly XElement stock = new XElement("Templates",
            new[] { (100, "Custom List"), (101, "Document Library"), (102, "Survey"), (103, "Links"), (104, "Announcements"), (105, "Contacts"),
                (106, "Calendar"), (107, "Tasks"), (108, "Discussion Board"), (109, "Picture Library"), (115, "Form Library"), (119, "Wiki Page Library"),
                (120, "Custom List in Datasheet View"), (1100, "Issue Tracking") }
            .Select(t => new XElement("ListTemplate", new XAttribute("Name", t.Item2), new XAttribute("Type", t.Item1), new XAttribute("Language", 1033),
                new XAttribute("BaseType", t.Item1 == 101 || t.Item1 == 109 || t.Item1 == 115 || t.Item1 == 119 ? "DocumentLibrary" : t.Item1 == 102 ? "Survey"
                    : t.Item1 == 108 ? "DiscussionBoard" : t.Item1 == 1100 ? "Issue" : "GenericList"),
                new XAttribute("FeatureId", StandInFarm.NameGuid("ListTemplate" + t.Item1).ToString("B")))));

        readonly SPWeb web;
        internal SPListTemplateCollection(SPWeb web) { this.web = web; }
        /// <summary>
        /// Only English (1033) stock templates exist, so a web in another language offers just the
        /// farm's templates, whereas SharePoint gives the stock ones in that language.
        /// </summary>
        IEnumerable<XElement> Source() => StandInFarm.Root.Elements("ListTemplate").Concat(stock.Elements()).Where(t => t.Int("Language", 1033) == web.Language);
        internal override IEnumerable Objects() => Source().Select(t => StandInFarm.Wrap(t, e => new SPListTemplate(e)));
        public SPListTemplate this[string strName] => Objects().Cast<SPListTemplate>().FirstOrDefault(t => t.Name == strName)
            ?? throw new ArgumentException("Value does not fall within the expected range.");
    }

    public partial class SPFieldTypeDefinition
    {
        internal string TypeName { get; }
        internal SPFieldTypeDefinition(string typeName) { TypeName = typeName; }
    }

    // the stock field types, and the farm's <FieldType Name=""/> (custom types installed by features)
    public partial class SPFieldTypeDefinitionCollection
    {
        internal SPFieldTypeDefinitionCollection() { }
        public SPFieldTypeDefinition this[string typeName] => Enum.GetNames(typeof(SPFieldType)).Concat(new[] { "UserMulti", "LookupMulti" })
            .Concat(StandInFarm.Root.Elements("FieldType").Select(t => t.Attr("Name"))).Contains(typeName) ? new SPFieldTypeDefinition(typeName) : null;
    }
}
