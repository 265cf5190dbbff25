// Stands in for SharePoint Server 2007 search: the query objects (FullTextSqlQuery, KeywordQuery) that run over the farm's list items.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Microsoft.SharePoint;

namespace Microsoft.Office.Server.Search.Query
{
    [Flags]
    public enum ResultType
    {
        RelevantResults = 1,
        SpecialTermResults = 2,
        RefinementResults = 4
    }

    public enum QueryAuthenticationType
    {
        NtAuthenticatedQuery
    }

    public abstract partial class Query
    {
        internal readonly SPSite Site;

        protected Query(SPSite site) { Site = site; }

        public ResultType ResultTypes { get; set; } = ResultType.RelevantResults;
        /// <summary>
        /// Matching never uses this flag in this stub, so only the literal word forms are found.
        /// SharePoint search also matches inflected forms of a term when stemming is on.
        /// </summary>
        public bool EnableStemming { get; set; }
        public bool TrimDuplicates { get; set; }
        public int RowLimit { get; set; } = int.MaxValue;
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
        public string QueryText { get; set; }

        public ResultTableCollection Execute()
        {
            if (string.IsNullOrWhiteSpace(QueryText)) throw new InvalidOperationException("The query text is empty.");
            SearchRequest request = Parse(QueryText);
            List<SearchDocument> found = SearchIndex.Documents().Where(request.Matches).ToList();
            // A keyword query sets no Order, so its rows keep the farm's document order.
            // SharePoint ranks relevant results by relevance.
            if (request.Order != null) found = request.Order(found);
            return new ResultTableCollection(ResultTypes, request.Columns, found.Take(RowLimit));
        }

        // reads the query text into the columns to return, the test each item must pass and the order of the rows
        internal abstract SearchRequest Parse(string queryText);
    }

    internal sealed class SearchRequest
    {
        public IList<string> Columns;
        public Func<SearchDocument, bool> Matches;
        public Func<List<SearchDocument>, List<SearchDocument>> Order;
    }

    public partial class KeywordQuery : Query
    {
        public KeywordQuery(SPSite site) : base(site) { }

        public QueryAuthenticationType AuthenticationType { get; set; }
        public StringCollection SelectProperties { get; } = new StringCollection();

        // keyword syntax: words and "phrases" (all must match, -term must not), property:value restrictions, site:url
        internal override SearchRequest Parse(string queryText)
        {
            List<Func<SearchDocument, bool>> tests = new List<Func<SearchDocument, bool>>();
            foreach (System.Text.RegularExpressions.Match token in System.Text.RegularExpressions.Regex.Matches(queryText,
                "(?<sign>[+-]?)(?:(?<property>\\w+):)?(?:\"(?<text>[^\"]*)\"|(?<text>\\S+))"))
            {
                string property = token.Groups["property"].Success ? token.Groups["property"].Value : null;
                string text = token.Groups["text"].Value;
                bool excluded = token.Groups["sign"].Value == "-";
                Func<SearchDocument, bool> test;
                if (string.Equals(property, "site", StringComparison.OrdinalIgnoreCase))
                    test = d => d.IsInWeb(text, true);
                else
                {
                    SearchTerm term = new SearchTerm(text);
                    test = d => d.Contains(property, term);
                }
                tests.Add(excluded ? d => !test(d) : test);
            }
            if (tests.Count == 0) throw new InvalidOperationException("The keyword query has no terms: " + queryText);
            return new SearchRequest
            {
                Columns = SelectProperties.Count > 0 ? SelectProperties.Cast<string>().ToList() : new List<string> { "Title", "Path" },
                Matches = d => tests.All(t => t(d))
            };
        }
    }
}
