// Stands in for SharePoint 2007: SPQuery and SPSiteDataQuery, with the CAML they carry
// (Where: Eq, Neq, Gt, Geq, Lt, Leq, BeginsWith, Contains, IsNull, IsNotNull, And, Or; OrderBy; RowLimit and paging; Folder; Scope).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public partial class SPQuery
    {
        public string Query { get; set; }
        public string ViewFields { get; set; }
        public string ViewAttributes { get; set; }
        public uint RowLimit { get; set; }
        public SPListItemCollectionPosition ListItemCollectionPosition { get; set; }
        public SPFolder Folder { get; set; }
    }

    public partial class SPListItemCollectionPosition
    {
        public SPListItemCollectionPosition(string pagingInfo) { PagingInfo = pagingInfo; }
        internal string PagingInfo { get; }
    }

    public partial class SPSiteDataQuery
    {
        public string Query { get; set; }
        public string Lists { get; set; }
        public string Webs { get; set; }
        public string ViewFields { get; set; }
        public uint RowLimit { get; set; }
    }

    internal static class Caml
    {
        // a CAML fragment (<Where/><OrderBy/>, or a whole <Query>) as one element
        internal static XElement Parse(string fragment, string wrapper = "Query")
        {
            // A fragment already wrapped in <Query> is unwrapped and its conditions are applied,
            // whereas SharePoint ignores the conditions of an SPQuery.Query that carries its own
            // <Query> tags.
            XElement root = XElement.Parse("<" + wrapper + ">" + (fragment ?? "") + "</" + wrapper + ">");
            XElement inner = root.Elements().Count() == 1 ? root.Element(wrapper) : null;
            return inner ?? root;
        }

        // the list field a FieldRef names: by internal name, display name or ID
        internal static XElement Field(XElement list, XElement fieldRef)
        {
            string name = fieldRef.Attr("Name"), id = fieldRef.Attr("ID");
            if (id == null && Guid.TryParse(name, out Guid g)) id = g.ToString();
            return list.Elements("Field").FirstOrDefault(f => id != null ? f.IsId(new Guid(id), "ID") : f.Attr("Name") == name)
                ?? list.Elements("Field").FirstOrDefault(f => f.Attr("DisplayName") == name);
        }

        internal static IEnumerable<XElement> FieldRefs(XElement query) => query.Descendants("FieldRef");

        internal static bool Matches(XElement condition, SPListItem item)
        {
            if (condition == null) return true;
            switch (condition.Name.LocalName)
            {
                case "And": return condition.Elements().All(c => Matches(c, item));
                case "Or": return condition.Elements().Any(c => Matches(c, item));
            }
            XElement fieldRef = condition.Element("FieldRef");
            XElement field = Field(item.ParentList.Xml, fieldRef) ?? throw new SPException("One or more field types are not installed properly. Go to the list settings page to delete these fields.");
            object value = Read(item, field, fieldRef);
            bool empty = value == null || value as string == "";
            switch (condition.Name.LocalName)
            {
                case "IsNull": return empty;
                case "IsNotNull": return !empty;
            }
            XElement valueElement = condition.Element("Value");
            if (valueElement == null) throw new SPException("Cannot complete this action. The Value element is missing in " + condition.Name.LocalName + ".");
            if (empty) return condition.Name.LocalName == "Neq";
            object wanted = Convert(valueElement, value);
            bool dateOnly = value is DateTime && valueElement.Attr("IncludeTimeValue")?.ToUpperInvariant() != "TRUE";
            if (dateOnly) { value = ((DateTime)value).Date; wanted = ((DateTime)wanted).Date; }
            string text = System.Convert.ToString(value, CultureInfo.InvariantCulture), wantedText = System.Convert.ToString(wanted, CultureInfo.InvariantCulture);
            switch (condition.Name.LocalName)
            {
                case "Eq": return Compare(value, wanted) == 0;
                case "Neq": return Compare(value, wanted) != 0;
                case "Gt": return Compare(value, wanted) > 0;
                case "Geq": return Compare(value, wanted) >= 0;
                case "Lt": return Compare(value, wanted) < 0;
                case "Leq": return Compare(value, wanted) <= 0;
                case "BeginsWith": return text.StartsWith(wantedText, StringComparison.OrdinalIgnoreCase);
                case "Contains": return text.IndexOf(wantedText, StringComparison.OrdinalIgnoreCase) >= 0;
                // Any other element, DateRangesOverlap and Membership among them, throws here,
                // though SharePoint's CAML supports them.
                default: throw new SPException("Cannot complete this action. Unknown CAML element <" + condition.Name.LocalName + ">.");
            }
        }

        // an item's value for a FieldRef; a lookup or user value "5;#Text" gives its text, or its id with LookupId="TRUE"
        internal static object Read(SPListItem item, XElement field, XElement fieldRef = null)
        {
            object value = item.Value(field);
            if (value is string s && s.Contains(";#"))
            {
                string[] parts = s.Split(new[] { ";#" }, StringSplitOptions.None);
                return fieldRef?.Attr("LookupId")?.ToUpperInvariant() == "TRUE" ? (object)int.Parse(parts[0]) : parts[1];
            }
            return value;
        }

        // the <Value> text in the kind of the item's value
        static object Convert(XElement valueElement, object like)
        {
            string text = valueElement.Value;
            if (like is DateTime)
            {
                XElement today = valueElement.Element("Today");
                return today != null ? DateTime.Today.AddDays(today.Int("OffsetDays"))
                    : (DateTime)SPListItem.Typed("DateTime", text);
            }
            if (like is bool) return text == "1" || text.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
            if (like is int || like is double)
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (object)d : text;
            return text;
        }

        internal static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if ((a is int || a is double) && (b is int || b is double)) return System.Convert.ToDouble(a).CompareTo(System.Convert.ToDouble(b));
            if (a is DateTime da && b is DateTime db) return da.CompareTo(db);
            if (a is bool ba && b is bool bb) return ba.CompareTo(bb);
            return string.Compare(System.Convert.ToString(a, CultureInfo.InvariantCulture), System.Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        // sorts by the OrderBy field refs (by ID when there are none)
        internal static List<SPListItem> Order(IEnumerable<SPListItem> items, XElement query, Func<SPListItem, XElement, XElement> field)
        {
            List<XElement> orderBy = query.Element("OrderBy")?.Elements("FieldRef").ToList() ?? new List<XElement>();
            IOrderedEnumerable<SPListItem> sorted = items.OrderBy(i => 0);
            foreach (XElement fieldRef in orderBy)
            {
                bool descending = fieldRef.Attr("Ascending")?.ToUpperInvariant() == "FALSE";
                var comparer = Comparer<object>.Create(Compare);
                Func<SPListItem, object> key = i => { XElement f = field(i, fieldRef); return f == null ? null : Read(i, f, fieldRef); };
                sorted = descending ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer);
            }
            return sorted.ThenBy(i => i.ParentList.ID).ThenBy(i => i.ID).ToList();
        }

        internal static string Text(object value)
        {
            switch (value)
            {
                case null: return null;
                case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                default: return SPListItem.Raw(value);
            }
        }
    }

    public partial class SPList
    {
        public SPListItemCollection GetItems(SPQuery query)
        {
            XElement caml = Caml.Parse(query.Query);
            string scope = string.IsNullOrEmpty(query.ViewAttributes) ? null : XElement.Parse("<View " + query.ViewAttributes + "/>").Attr("Scope");
            XElement container = query.Folder?.Xml ?? Xml;
            IEnumerable<XElement> candidates = ItemsIn(container, scope == "RecursiveAll" || scope == "Recursive");
            if (scope == "Recursive" || scope == "FilesOnly") candidates = candidates.Where(i => i.Name != "Folder");
            XElement where = caml.Element("Where")?.Elements().FirstOrDefault();
            List<SPListItem> found = Caml.Order(candidates.Select(SPListItem.Get).Where(i => Caml.Matches(where, i)).ToList(), caml, (i, f) => Caml.Field(Xml, f));

            int start = 0;
            string paging = query.ListItemCollectionPosition?.PagingInfo;
            if (paging != null)
            {
                // Only p_ID is read, and the page resumes after that ID's place in the sorted
                // result; SharePoint's paging info also carries the sort field values it resumes
                // from.
                int after = int.Parse(paging.Split('&').First(p => p.StartsWith("p_ID=")).Substring(5));
                int at = found.FindIndex(i => i.ID == after);
                start = at >= 0 ? at + 1 : found.FindIndex(i => i.ID > after);
                if (start < 0) start = found.Count;
            }
            int count = query.RowLimit == 0 ? found.Count - start : (int)Math.Min(query.RowLimit, (uint)(found.Count - start));
            List<SPListItem> page = found.Skip(start).Take(count).ToList();
            var result = new SPListItemCollection(this, page.Select(i => i.Xml), container);
            result.ViewFields = string.IsNullOrEmpty(query.ViewFields) ? null : Caml.FieldRefs(Caml.Parse(query.ViewFields, "ViewFields")).Select(f => Caml.Field(Xml, f)).Where(f => f != null).ToList();
            // The position written holds only Paged and p_ID, with none of the sort field values
            // SharePoint adds.
            if (start + count < found.Count) result.ListItemCollectionPosition = new SPListItemCollectionPosition("Paged=TRUE&p_ID=" + page.Last().ID);
            return result;
        }
    }

    public partial class SPListItemCollection
    {
        internal List<XElement> ViewFields { get; set; }
        public SPListItemCollectionPosition ListItemCollectionPosition { get; internal set; }

        // one column per view field (all list fields when the query named none); null when there are no items
        public DataTable GetDataTable()
        {
            if (Count == 0) return null;
            var table = new DataTable();
            List<XElement> fields = ViewFields ?? List.Xml.Elements("Field").ToList();
            foreach (XElement field in fields)
            {
                if (table.Columns.Contains(field.Attr("Name"))) continue;
                switch (field.Attr("Type"))
                {
                    case "Counter": case "Integer": table.Columns.Add(field.Attr("Name"), typeof(int)); break;
                    case "Number": case "Currency": table.Columns.Add(field.Attr("Name"), typeof(double)); break;
                    case "DateTime": table.Columns.Add(field.Attr("Name"), typeof(DateTime)); break;
                    case "Boolean": table.Columns.Add(field.Attr("Name"), typeof(bool)); break;
                    default: table.Columns.Add(field.Attr("Name"), typeof(string)); break;
                }
            }
            foreach (SPListItem item in this)
            {
                DataRow row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    object value = item.Value(fields.First(f => f.Attr("Name") == column.ColumnName));
                    row[column] = value == null ? DBNull.Value : column.DataType == typeof(string) ? Caml.Text(value) : value;
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }

    public partial class SPWeb
    {
        // rows of the items of the chosen lists in the chosen webs: the ViewFields columns, then ListId and WebId
        public DataTable GetSiteData(SPSiteDataQuery query)
        {
            XElement websElement = string.IsNullOrEmpty(query.Webs) ? null : XElement.Parse(query.Webs);
            XElement listsElement = string.IsNullOrEmpty(query.Lists) ? new XElement("Lists") : XElement.Parse(query.Lists);
            string scope = websElement?.Attr("Scope");
            IEnumerable<XElement> webs = scope == "SiteCollection" ? Site.Xml.Descendants("Web") : scope == "Recursive" ? Xml.DescendantsAndSelf("Web") : new[] { Xml };

            List<Guid> ids = listsElement.Elements("List").Select(l => new Guid(l.Attr("ID"))).ToList();
            string template = listsElement.Attr("ServerTemplate"), baseType = listsElement.Attr("BaseType");
            bool hidden = listsElement.Attr("Hidden")?.ToUpperInvariant() == "TRUE";
            // The MaxListLimit attribute of <Lists> is not read, so any number of lists is
            // searched, whereas SharePoint caps the count (1000 by default).
            IEnumerable<XElement> lists = webs.SelectMany(w => w.Elements("List")).Where(l => ids.Count > 0 ? ids.Any(id => l.IsId(id))
                : (hidden || !l.Flag("Hidden")) && (template != null ? int.TryParse(template, out int t) && l.Int("TemplateType") == t
                    : (int)(SPBaseType)Enum.Parse(typeof(SPBaseType), l.Attr("BaseType")) == (baseType == null ? 0 : int.Parse(baseType))));

            XElement caml = Caml.Parse(query.Query);
            List<XElement> viewFields = Caml.FieldRefs(Caml.Parse(query.ViewFields, "ViewFields")).ToList();
            List<XElement> needed = Caml.FieldRefs(caml).Concat(viewFields.Where(f => f.Attr("Nullable")?.ToUpperInvariant() != "TRUE")).ToList();
            lists = lists.Where(l => needed.All(f => Caml.Field(l, f) != null));

            XElement where = caml.Element("Where")?.Elements().FirstOrDefault();
            IEnumerable<SPListItem> items = lists.SelectMany(l => SPList.ItemsIn(l, true)).Select(SPListItem.Get).Where(i => Caml.Matches(where, i));
            List<SPListItem> found = Caml.Order(items, caml, (i, f) => Caml.Field(i.ParentList.Xml, f));
            if (query.RowLimit > 0) found = found.Take((int)query.RowLimit).ToList();

            var table = new DataTable();
            foreach (XElement fieldRef in viewFields)
                if (!table.Columns.Contains(fieldRef.Attr("Name") ?? fieldRef.Attr("ID"))) table.Columns.Add(fieldRef.Attr("Name") ?? fieldRef.Attr("ID"), typeof(string));
            table.Columns.Add("ListId", typeof(string));
            table.Columns.Add("WebId", typeof(string));
            foreach (SPListItem item in found)
            {
                DataRow row = table.NewRow();
                foreach (XElement fieldRef in viewFields)
                {
                    XElement field = Caml.Field(item.ParentList.Xml, fieldRef);
                    row[fieldRef.Attr("Name") ?? fieldRef.Attr("ID")] = field == null ? "" : Caml.Text(item.Value(field)) ?? "";
                }
                row["ListId"] = item.ParentList.ID.ToString("B").ToUpperInvariant();
                row["WebId"] = item.ParentList.ParentWeb.ID.ToString("B").ToUpperInvariant();
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
