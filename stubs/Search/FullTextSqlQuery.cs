// Stands in for SharePoint Server 2007 search: a full-text SQL query, read with a few regular expressions for the
// shapes the search library writes (SELECT ... FROM SCOPE() WHERE ... ORDER BY ...), run over the farm's list items.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.SharePoint;

namespace Microsoft.Office.Server.Search.Query
{
    public partial class FullTextSqlQuery : Query
    {
        public FullTextSqlQuery(SPSite site) : base(site) { }

        static readonly Regex statement = new Regex(@"^\s*SELECT\s+(?<columns>.*?)\s+FROM\s+SCOPE\(\)\s*(?:WHERE\s+(?<where>.*?))?\s*(?:ORDER\s+BY\s+(?<order>.*?))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex fullText = new Regex(@"^(?<function>CONTAINS|FREETEXT)\s*\(\s*(?:(?<column>[^,']*?)\s*,\s*)?'(?<text>(?:[^']|'')*)'\s*\)$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex comparison = new Regex(@"^(?<column>""?\w+""?)\s*(?<operator><>|!=|>=|<=|=|>|<)\s*(?<value>'(?:[^']|'')*'|[^\s']+)$",
            RegexOptions.Singleline);

        internal override SearchRequest Parse(string queryText)
        {
            Match match = statement.Match(queryText);
            if (!match.Success) throw new InvalidOperationException("The query is not a full-text SQL query: " + queryText);
            List<string> columns = match.Groups["columns"].Value.Split(',').Select(c => c.Trim().Trim('"')).Where(c => c.Length > 0).ToList();
            if (columns.Count == 0) throw new InvalidOperationException("The query selects no columns: " + queryText);
            if (match.Groups["where"].Success && match.Groups["where"].Value.Trim().Length == 0)
                throw new InvalidOperationException("The query has no condition after WHERE: " + queryText);
            SearchRequest request = new SearchRequest { Columns = columns, Matches = match.Groups["where"].Success ? Condition(match.Groups["where"].Value) : d => true };
            if (match.Groups["order"].Success)
                request.Order = Order(match.Groups["order"].Value);
            return request;
        }

        // a WHERE condition: OR binds looser than AND; NOT and parentheses; CONTAINS/FREETEXT; column comparisons
        static Func<SearchDocument, bool> Condition(string text)
        {
            text = text.Trim();
            if (text.Length == 0) throw new InvalidOperationException("The query has an empty condition.");
            List<string> parts = SplitAtWord(text, "OR");
            if (parts.Count > 1) { List<Func<SearchDocument, bool>> any = parts.Select(Condition).ToList(); return d => any.Any(test => test(d)); }
            parts = SplitAtWord(text, "AND");
            if (parts.Count > 1) { List<Func<SearchDocument, bool>> all = parts.Select(Condition).ToList(); return d => all.All(test => test(d)); }
            if (IsWordAt(text, 0, "NOT")) { Func<SearchDocument, bool> negated = Condition(text.Substring(3)); return d => !negated(d); }
            if (text.StartsWith("(") && text.EndsWith(")")) return Condition(text.Substring(1, text.Length - 2));

            Match match = fullText.Match(text);
            if (match.Success)
            {
                // CONTAINS and FREETEXT go through the same term match here, since the function
                // group is never read; in SharePoint FREETEXT matches words loosely while CONTAINS
                // takes exact terms, prefixes and operators such as NEAR.
                string column = match.Groups["column"].Value.Trim();
                string value = match.Groups["text"].Value.Replace("''", "'");
                if (column.Equals("Url", StringComparison.OrdinalIgnoreCase)) return d => d.IsInWeb(value, true);
                SearchTerms terms = new SearchTerms(value);
                string property = column.Length == 0 || column == "*" ? null : column;
                return d => terms.Match(d, property);
            }
            match = comparison.Match(text);
            if (match.Success)
            {
                string column = match.Groups["column"].Value.Trim('"'), compare = match.Groups["operator"].Value;
                string value = match.Groups["value"].Value;
                if (value.StartsWith("'")) value = value.Substring(1, value.Length - 2).Replace("''", "'");
                Func<int, bool> accept = Accept(compare);
                if (column.Equals("SCOPE", StringComparison.OrdinalIgnoreCase)) return d => accept(d.IsInScope(value) ? 0 : 1);
                if (column.Equals("SiteName", StringComparison.OrdinalIgnoreCase)) return d => accept(d.IsInWeb(value, false) ? 0 : 1);
                return d => d.Value(column) != null && accept(SearchDocument.Compare(d.Value(column), value));
            }
            // Predicates such as LIKE or DATEADD end here with NotSupportedException, though
            // SharePoint's full-text SQL syntax accepts them.
            throw new NotSupportedException("The search stand-in cannot read this condition: " + text);
        }

        static Func<int, bool> Accept(string compare)
        {
            switch (compare)
            {
                case "=": return c => c == 0;
                case "<>": case "!=": return c => c != 0;
                case ">": return c => c > 0;
                case ">=": return c => c >= 0;
                case "<": return c => c < 0;
                default: return c => c <= 0;
            }
        }

        // ORDER BY column [ASC|DESC], ...
        static Func<List<SearchDocument>, List<SearchDocument>> Order(string text)
        {
            var keys = text.Split(',').Select(k => k.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(k => k.Length > 0)
                .Select(k => new { Column = k[0].Trim('"'), Descending = k.Length > 1 && k[1].Equals("DESC", StringComparison.OrdinalIgnoreCase) }).ToList();
            // OrderBy is stable: the order of the items decides between equal keys
            return documents => documents.OrderBy(d => d, Comparer<SearchDocument>.Create((a, b) =>
            {
                foreach (var key in keys)
                {
                    int c = SearchDocument.Compare(a.Value(key.Column), b.Value(key.Column));
                    if (c != 0) return key.Descending ? -c : c;
                }
                return 0;
            })).ToList();
        }

        // splits at a keyword standing as a word outside quotes and parentheses
        internal static List<string> SplitAtWord(string text, string word)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            bool inSingle = false, inDouble = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'' && !inDouble) inSingle = !inSingle;
                else if (c == '"' && !inSingle) inDouble = !inDouble;
                else if (inSingle || inDouble) continue;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && IsWordAt(text, i, word))
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + word.Length;
                    i = start - 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        internal static bool IsWordAt(string text, int index, string word)
        {
            return string.Compare(text, index, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                && (index == 0 || !char.IsLetterOrDigit(text[index - 1]))
                && (index + word.Length == text.Length || !char.IsLetterOrDigit(text[index + word.Length]));
        }
    }
}
