// Stands in for SharePoint Server 2007 search: the "index", which is the farm's list items read as they stand, and how
// a search term matches an item's text fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.SharePoint;

namespace Microsoft.Office.Server.Search.Query
{
    internal static class SearchIndex
    {
        // every item and file (not folders) of every list in the farm
        internal static IEnumerable<SearchDocument> Documents() =>
            StandInFarm.Sites.SelectMany(site => site.Descendants("Web")).SelectMany(web => web.Elements("List"))
                .SelectMany(list => SPList.Get(list).AllItems().Where(item => item.Name != "Folder"))
                .Select(item => new SearchDocument(SPListItem.Get(item)));

        internal static XElement Search => StandInFarm.Root.Element("Search");

        static readonly string[] textTypes = { "Text", "Note", "Choice", "MultiChoice", "File" };
        internal static bool IsText(XElement field) => textTypes.Contains(field.Attr("Type"));
    }

    internal sealed class SearchDocument
    {
        readonly SPListItem item;

        internal SearchDocument(SPListItem item) { this.item = item; }

        internal string Path => StandInFarm.CombineUrl(item.Web.Url, item.Url);

        // in the web of url (host not compared), or, with sub-webs, in that web or one of its sub-webs; a url that is
        // no web's (a list, a folder) holds the items below it
        internal bool IsInWeb(string url, bool withSubWebs)
        {
            string path = StandInFarm.PathOf(url);
            if (!withSubWebs) return string.Equals(item.Web.ServerRelativeUrl, path, StringComparison.OrdinalIgnoreCase);
            XElement web = item.Web.Xml.AncestorsAndSelf("Web").FirstOrDefault(w => string.Equals(w.Attr("Url"), path, StringComparison.OrdinalIgnoreCase));
            return web != null || StandInFarm.Under(item.ServerRelativeUrl, path) && !StandInFarm.Sites.Descendants("Web").Any(w => string.Equals(w.Attr("Url"), path, StringComparison.OrdinalIgnoreCase));
        }

        // a scope of the farm's <Search>; one with a Url holds the items of that web and its sub-webs
        internal bool IsInScope(string name)
        {
            XElement scope = SearchIndex.Search?.Elements("Scope").FirstOrDefault(s => string.Equals(s.Attr("Name"), name, StringComparison.OrdinalIgnoreCase));
            return scope != null && (scope.Attr("Url") == null || IsInWeb(scope.Attr("Url"), true));
        }

        // a managed property: Path, Url and SiteName from where the item is; any other is the item's field of that
        // name (internal or display name), or the field a <ManagedProperty Name Field> of the farm's <Search> names
        internal string Value(string property)
        {
            if (property.Equals("Path", StringComparison.OrdinalIgnoreCase) || property.Equals("Url", StringComparison.OrdinalIgnoreCase)) return Path;
            if (property.Equals("SiteName", StringComparison.OrdinalIgnoreCase)) return item.Web.Url;
            string name = SearchIndex.Search?.Elements("ManagedProperty")
                .FirstOrDefault(p => string.Equals(p.Attr("Name"), property, StringComparison.OrdinalIgnoreCase))?.Attr("Field") ?? property;
            XElement field = Fields.FirstOrDefault(f => string.Equals(f.Attr("Name"), name, StringComparison.OrdinalIgnoreCase))
                ?? Fields.FirstOrDefault(f => string.Equals(f.Attr("DisplayName"), name, StringComparison.OrdinalIgnoreCase));
            return field == null ? null : Text(item.Value(field));
        }

        IEnumerable<XElement> Fields => item.ParentList.Xml.Elements("Field");

        static string Text(object value) => value is DateTime date ? date.ToString("s", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);

        // the term is in the named property, or (property null) in any text field of the item
        internal bool Contains(string property, SearchTerm term)
        {
            if (property != null) return term.Matches(Value(property));
            return Fields.Where(SearchIndex.IsText).Any(field => term.Matches(Text(item.Value(field))));
        }

        // numbers as numbers, dates as dates, else text without case
        internal static int Compare(string left, string right)
        {
            if (left == null || right == null) return left == null ? (right == null ? 0 : -1) : 1;
            if (double.TryParse(left, NumberStyles.Float, CultureInfo.InvariantCulture, out double a) && double.TryParse(right, NumberStyles.Float, CultureInfo.InvariantCulture, out double b))
                return a.CompareTo(b);
            if (DateTime.TryParse(left, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime x) && DateTime.TryParse(right, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime y))
                return x.CompareTo(y);
            return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
        }
    }

    // one word or phrase; a trailing * matches words that start with it
    internal sealed class SearchTerm
    {
        readonly Regex pattern;

        internal SearchTerm(string text)
        {
            text = text.Trim();
            bool prefix = text.EndsWith("*");
            string[] words = text.TrimEnd('*').Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            pattern = new Regex("(?<!\\w)" + string.Join("\\s+", words.Select(Regex.Escape)) + (prefix ? "" : "(?!\\w)"), RegexOptions.IgnoreCase);
        }

        internal bool Matches(string value) => value != null && pattern.IsMatch(value);
    }

    // the text of CONTAINS or FREETEXT: words and "phrases" that must all match; AND and NEAR join, NOT excludes the
    // next one, OR starts another set of terms
    internal sealed class SearchTerms
    {
        readonly List<List<KeyValuePair<SearchTerm, bool>>> alternatives = new List<List<KeyValuePair<SearchTerm, bool>>>();

        internal SearchTerms(string text)
        {
            List<KeyValuePair<SearchTerm, bool>> terms = new List<KeyValuePair<SearchTerm, bool>>();
            alternatives.Add(terms);
            bool excluded = false;
            foreach (Match token in Regex.Matches(text, "\"(?<phrase>[^\"]*)\"|(?<word>[^\\s()]+)"))
            {
                string word = token.Groups["word"].Value.ToUpperInvariant();
                if (word == "AND" || word == "NEAR") continue;
                if (word == "NOT") { excluded = true; continue; }
                if (word == "OR") { terms = new List<KeyValuePair<SearchTerm, bool>>(); alternatives.Add(terms); continue; }
                string term = token.Groups["phrase"].Success ? token.Groups["phrase"].Value : token.Groups["word"].Value;
                if (term.Trim('*', ' ').Length == 0) continue;
                terms.Add(new KeyValuePair<SearchTerm, bool>(new SearchTerm(term), excluded));
                excluded = false;
            }
            alternatives.RemoveAll(a => a.Count == 0);
            if (alternatives.Count == 0) throw new InvalidOperationException("The query has no search terms: " + text);
        }

        internal bool Match(SearchDocument document, string property) =>
            alternatives.Any(terms => terms.All(term => document.Contains(property, term.Key) != term.Value));
    }
}
