/*
 * Builds MOSS search query text from a set of options and runs it against a SharePoint site
 * through the server object model, returning relevant results as a DataTable. A caller fills a
 * SearchHelper and passes it to a static Search overload. The shorter overloads add default
 * credentials and a null query, and the full one opens the site at WebUrl, runs either explicit
 * query text or the instance's ToString, and copies the results. Since ToString is virtual, the
 * instance type picks the syntax: full-text SQL, keyword text, or wildcarded terms. Other static
 * helpers list site metadata and rewrite free-text terms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.Office.Server;

using Microsoft.Office.Server.Search.Administration;
using QueryClass = Microsoft.Office.Server.Search.Query;
using System.Net;

/// <summary>
/// Chooses how ToString limits results by site: AllSites adds no condition, SelectedWeb adds an
/// equality test on SiteName, and SelectedWebSubSites adds CONTAINS on Url; the keyword subclass
/// writes the same site: filter for both non-AllSites values.
/// </summary>
public enum WebScopeEnum 
{
    AllSites,
    SelectedWeb,
    SelectedWebSubSites
}

/// <summary>
/// The static members read an instance only as input and never change it, so one instance can be
/// reused across calls; subclasses change the query text only by overriding ToString.
/// </summary>
public class SearchHelper
{
    /// <summary>
    /// Wraps the SCOPE column name and wildcard terms in query text; ParseSearchTerms uses its
    /// first character as the phrase delimiter.
    /// </summary>
    public const string DOUBLE_QUOTES = "\"";
    public const string SINGLE_QUOTE = "'";

    private string _webUrl;
    private WebScopeEnum _webScope;
    private string _searchTerms;
    private string _selectProperties;
    private string _extraWhereClause;
    private string _contentTypes;
    private string _orderBy;
    private string _scopes;

    /// <summary>
    /// Defaults are no duplicate trimming, no stemming and a row limit of 99999, which reaches
    /// FullTextSqlQuery and the web service Count; the keyword search sets its own limit instead.
    /// </summary>
    private bool _trimDuplicates = false;
    private bool _enableStemming = false;
    private int _rowLimit = 99999;
    /// <summary>
    /// When null or empty, Search leaves the query culture unset; otherwise it must be a name
    /// CultureInfo accepts, or Search throws before any query runs.
    /// </summary>
    private string _cultureName;

    /// <summary>
    /// The Url for the scope of the search
    /// </summary>
    public string WebUrl
    {
        get { return _webUrl; }
        set { _webUrl = value; }
    }

    /// <summary>
    /// The setting for the scope of the search
    /// </summary>
    public WebScopeEnum WebScope
    {
        get { return _webScope; }
        set { _webScope = value; }
    }

    /// <summary>
    /// The terms that will be searched
    /// </summary>
    public string SearchTerms
    {
        get { return _searchTerms; }
        set { _searchTerms = value; }
    }

    /// <summary>
    /// The properties in the search index to return
    /// </summary>
    public string SelectProperties
    {
        get { return _selectProperties; }
        set { _selectProperties = value; }
    }


    /// <summary>
    /// A statement to restrict the search
    /// </summary>
    public string ExtraWhereClause
    {
        get { return _extraWhereClause; }
        set { _extraWhereClause = value; }
    }

    /// <summary>
    /// Content types to query on
    /// </summary>
    public string ContentTypes
    {
        get { return _contentTypes; }
        set { _contentTypes = value; }
    }

    /// <summary>
    /// Column to oder by
    /// </summary>
    public string OrderBy
    {
        get { return _orderBy; }
        set { _orderBy = value; }
    }

    /// <summary>
    /// Scope(s) to search on
    /// </summary>
    public string Scopes
    {
        get { return _scopes; }
        set { _scopes = value; }
    }

    /// <summary>
    /// Trim duplicate entries in search index
    /// </summary>
    public bool TrimDuplicates
    {
        get { return _trimDuplicates; }
        set { _trimDuplicates = value; }
    }

    /// <summary>
    /// Enable stemming
    /// </summary>
    public bool EnableStemming
    {
        get { return _enableStemming; }
        set { _enableStemming = value; }
    }

    /// <summary>
    /// Culture name
    /// </summary>
    public string CultureName
    {
        get { return _cultureName; }
        set { _cultureName = value; }
    }

    /// <summary>
    /// Maximum number of rows to return
    /// </summary>
    public int RowLimit
    {
        get { return _rowLimit; }
        set { _rowLimit = value; }
    }

    /// <summary>
    /// Doubles each single quote so a value fits inside a single-quoted literal, e.g. O'Neil
    /// becomes O''Neil; null passes through and is then formatted as empty text.
    /// </summary>
    private static string EscapeQuotes(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Overrides ToString() to build MOSS SQL statement.
    /// </summary>
    /// <returns>The MOSS SQL Statement based on the properties that were set</returns>
    public override string ToString()
    {
        // Example of a MOSS SQL statement
        // select Title, Description from SCOPE() where CONTAINS(Keywords,"training")
        StringBuilder sqlBuilder = new StringBuilder();

        // Tracks whether a condition has been written, so the first condition gets WHERE and each
        // later one AND; every block below must set it after appending.
        bool hasWhereClause = false;
        // SelectProperties is inserted verbatim; a null value formats as empty and leaves no
        // column list between SELECT and FROM.
        sqlBuilder.AppendFormat("SELECT {0} FROM SCOPE() ", _selectProperties);

        // Example: SelectedWeb with WebUrl U starts the conditions with WHERE SiteName='U';
        // AllSites and any unlisted value add nothing.
        switch (_webScope)
        {
            case WebScopeEnum.AllSites:
            default:
                break;
            case WebScopeEnum.SelectedWeb:
                sqlBuilder.AppendFormat("{0}SiteName='{1}' ", hasWhereClause ? "AND " : "WHERE ", EscapeQuotes(_webUrl));
                hasWhereClause = true;
                break;
            case WebScopeEnum.SelectedWebSubSites:
                sqlBuilder.AppendFormat("{0}CONTAINS(Url, '{1}') ", hasWhereClause ? "AND " : "WHERE ", EscapeQuotes(_webUrl));
                hasWhereClause = true;
                break;
        }

        if (!string.IsNullOrEmpty(_scopes))
        {
            // Split does not trim, so "A, B" yields " B", and its leading space ends up inside the
            // quoted literal.
            string[] scopes = _scopes.Split(',');
            if (scopes != null && scopes.Length > 0)
            {
                sqlBuilder.AppendFormat("{0}(", hasWhereClause ? "AND " : "WHERE ");
                for (int i = 0; i < scopes.Length; i++)
                {
                    // Every scope but the last is followed by OR, e.g. "Docs,People" gives
                    // ("SCOPE" = 'Docs' OR "SCOPE" = 'People') as one grouped condition.
                    if (i < scopes.Length - 1)
                        sqlBuilder.AppendFormat("{1}SCOPE{1} = '{0}' OR ", EscapeQuotes(scopes[i]), DOUBLE_QUOTES);
                    else
                        sqlBuilder.AppendFormat("{1}SCOPE{1} = '{0}'", EscapeQuotes(scopes[i]), DOUBLE_QUOTES);
                }
                sqlBuilder.Append(") ");
                hasWhereClause = true;
            }
        }

        if (!string.IsNullOrEmpty(_contentTypes))
        {
            // Same pattern as scopes: "Doc,Page" gives (ContentType = 'Doc' OR ContentType =
            // 'Page'), joined to earlier conditions with AND.
            string[] contentTypes = _contentTypes.Split(',');
            if (contentTypes != null && contentTypes.Length > 0)
            {
                sqlBuilder.AppendFormat("{0}(", hasWhereClause ? "AND " : "WHERE ");
                for (int i = 0; i < contentTypes.Length; i++)
                {
                    if (i < contentTypes.Length - 1)
                        sqlBuilder.AppendFormat("ContentType = '{0}' OR ", EscapeQuotes(contentTypes[i]));
                    else
                        sqlBuilder.AppendFormat("ContentType = '{0}'", EscapeQuotes(contentTypes[i]));
                }
                sqlBuilder.Append(") ");
                hasWhereClause = true;
            }
        }

        if (!string.IsNullOrEmpty(_searchTerms))
        {
            // SearchTerms is appended without escaping, so it must already be a complete condition
            // such as a CONTAINS clause; QuickSearch builds one through AddWildCards.
            sqlBuilder.AppendFormat("{0}{1} ", hasWhereClause ? "AND " : "WHERE ", _searchTerms);
            hasWhereClause = true;
        }

        if (!string.IsNullOrEmpty(_extraWhereClause))
        {
            // ExtraWhereClause is also appended verbatim, after the search terms.
            sqlBuilder.AppendFormat("{0}{1} ", hasWhereClause ? "AND " : "WHERE ", _extraWhereClause);
            hasWhereClause = true;
        }

        // Add the orderby clause
        if (!string.IsNullOrEmpty(_orderBy))
        {
            // "Rank DESC" becomes ORDER BY Rank DESC, while text that already starts with "order
            // by" in any case is kept as written; no WHERE or AND is involved.
            if (_orderBy.Trim().StartsWith("order by", StringComparison.InvariantCultureIgnoreCase))
                sqlBuilder.AppendFormat(" {0} ", _orderBy);
            else
                sqlBuilder.AppendFormat("ORDER BY {0} ", _orderBy);
        }

        // Example: properties "Title", SelectedWeb with U, scopes "S" and terms T give SELECT
        // Title FROM SCOPE() WHERE SiteName='U' AND ("SCOPE" = 'S') AND T.
        return sqlBuilder.ToString();
    }

    #region MOSS Functions
    /// <summary>
    /// Each overload without credentials passes CredentialCache.DefaultCredentials to its full
    /// form.
    /// </summary>
    public static string[] GetManagedProperties(string url)
    {
        return GetManagedProperties(url, CredentialCache.DefaultCredentials);
    }

    /// <summary>
    /// Get MOSS managed properties
    /// <see cref="http://msdn.microsoft.com/en-us/library/bb448077.aspx" />
    /// </summary>
    /// <param name="url">MOSS Site Url</param>
    /// <param name="credentials">Credentials</param>
    /// <returns></returns>
    public static string[] GetManagedProperties(string url, ICredentials credentials)
    {
        // here we instantiate a List object to store them.
        List<string> allManagedProperties = new List<string>();

        // now we create our context and schema objects, from which we can enumerate the properties
        using (SPSite site = new Microsoft.SharePoint.SPSite(url))
        {
            // The schema comes from the search context of the site collection at url, and all
            // names are copied before the using block disposes the SPSite.
            Schema schema = new Schema(SearchContext.GetContext(site));
            ManagedPropertyCollection properties = schema.AllManagedProperties;

            // loop through the returned managed properties, and output string each of their names
            foreach (ManagedProperty data in properties)
                allManagedProperties.Add(data.Name);
        }

        // Sorted with the default string comparer, so callers get a stable alphabetical list.
        allManagedProperties.Sort();
        return allManagedProperties.ToArray();
    }

    public static string[] GetContentSources(string url)
    {
        return GetContentSources(url, CredentialCache.DefaultCredentials);
    }

    // http://msdn.microsoft.com/en-us/library/ms548140.aspx
    public static string[] GetContentSources(string url, ICredentials credentials)
    {
        // here we instantiate a List object to store them.
        List<string> allContentSources = new List<string>();

        // now we create our context and content objects, from which we can enumerate the content sources
        using (SPSite site = new Microsoft.SharePoint.SPSite(url))
        {
            // Content sources are read through the same kind of search context, and their names
            // are copied before the site is disposed.
            Content content = new Content(SearchContext.GetContext(site));
            ContentSourceCollection contentSources = content.ContentSources;

            foreach (ContentSource data in contentSources)
                allContentSources.Add(data.Name);
        }

        allContentSources.Sort();
        return allContentSources.ToArray();
    }

    public static string[] GetScopes(string url)
    {
        return GetScopes(url, CredentialCache.DefaultCredentials);
    }

    public static string[] GetScopes(string url, ICredentials credentials)
    {
        // here we instantiate a List object to store them.
        List<string> allScopes = new List<string>();

        // now we create our context and scopes objects, from which we can enumerate the scopes
        using (SPSite site = new Microsoft.SharePoint.SPSite(url))
        {
            // Every scope known to the site's search context is listed by name, then sorted like
            // the other lists.
            Scopes scopes = new Scopes(SearchContext.GetContext(site));
            foreach (Scope data in scopes.AllScopes)
                allScopes.Add(data.Name);
        }

        allScopes.Sort();
        return allScopes.ToArray();
    }
    #endregion

    #region Search Functions
    /// <summary>
    /// Chain: Search(h) adds default credentials, the credentials overload adds a null sql, and the
    /// full overload then builds the text from h.ToString().
    /// </summary>
    public static DataTable Search(SearchHelper searchHelper)
    {
        return Search(searchHelper, CredentialCache.DefaultCredentials);
    }

    public static DataTable Search(SearchHelper searchHelper, ICredentials credentials)
    {
        return Search(searchHelper, null, credentials);
    }

    /// <summary>
    /// Search the search index based on the options set.
    /// </summary>
    /// <param name="searchHelper">Search options</param>
    /// <param name="sql">If not null/empty, the string is passed to the MOSS search engine. If it is empty, the 
    /// SearchHelper.ToString() will be called to build the SQL statement</param>
    /// <returns>A DataTable with the found results based on the searchHelper options</returns>
    public static DataTable Search(SearchHelper searchHelper, string sql)
    {
        return Search(searchHelper, sql, CredentialCache.DefaultCredentials);
    }

    public static DataTable Search(SearchHelper searchHelper, string sql, ICredentials credentials)
    {
        using (SPSite ss = new SPSite(searchHelper.WebUrl))
        {
            // The query is bound to the site collection at WebUrl, so the helper's WebUrl both
            // locates the search service and, for scoped searches, filters results.
            QueryClass.FullTextSqlQuery q = new QueryClass.FullTextSqlQuery(ss);

            // Only relevant results are requested, matching the single table read back after
            // Execute.
            q.ResultTypes = QueryClass.ResultType.RelevantResults;

            q.EnableStemming = searchHelper.EnableStemming;
            q.TrimDuplicates = searchHelper.TrimDuplicates;
            q.RowLimit = searchHelper.RowLimit;

            if (!string.IsNullOrEmpty(searchHelper.CultureName))
                q.Culture = new System.Globalization.CultureInfo(searchHelper.CultureName);

            // An empty sql falls back to the instance's virtual ToString, so a QuickSearch or
            // KeywordSearchHelper passed here supplies its own syntax.
            if (string.IsNullOrEmpty(sql))
                q.QueryText = searchHelper.ToString();
            else
                q.QueryText = sql;

            QueryClass.ResultTableCollection rt = q.Execute();
            QueryClass.ResultTable relevant = rt[QueryClass.ResultType.RelevantResults];


            // The rows are converted inside the using block, so they are copied before the SPSite
            // is disposed.
            return GetDataTableFromResultTable(relevant);
        }
    }

    /// <summary>
    /// Reads the result table as a data reader through DataTable.Load, which copies all rows and
    /// creates columns from the reader's schema; the table name is fixed.
    /// </summary>
    public static DataTable GetDataTableFromResultTable(QueryClass.ResultTable rt)
    {
        //table with results
        DataTable myTable = new DataTable();
        myTable.TableName = "Relevant Results";

        //copy all rows from result table
        myTable.Load(rt, LoadOption.OverwriteChanges);
        return myTable;
    }
    #endregion

    #region Static Helper Functions
    /// <summary>
    /// Checks if the search terms can be parsed to add the wildcard
    /// </summary>
    /// <param name="terms">Search terms</param>
    /// <returns></returns>
    public static bool IsSearchTermsParsable(string terms)
    {
        // Null or empty input throws ArgumentNullException even though empty is not null.
        if (!string.IsNullOrEmpty(terms))
        {
            // The checks are case-sensitive substring tests, so "NORTH" contains OR and is
            // rejected, while lowercase "and" passes as a plain word.
            if (terms.IndexOf("NEAR") > -1) return false;
            if (terms.IndexOf("AND") > -1) return false;
            if (terms.IndexOf("OR") > -1) return false;
            if (terms.IndexOf("NOT") > -1) return false;

            return true;
        }
        else
            throw new ArgumentNullException("terms");
    }

    /// <summary>
    /// Splits terms on spaces outside double quotes and keeps the quotes in each token, e.g. foo
    /// "bar baz" qux gives foo, "bar baz" and qux.
    /// </summary>
    public static string[] ParseSearchTerms(string terms)
    {
        if (!string.IsNullOrEmpty(terms))
        {
            if (terms.IndexOf(DOUBLE_QUOTES) > -1)
            {
                List<string> others = new List<string>();
                StringBuilder currentBuilder = new StringBuilder();
                // Each quote flips this flag, so spaces between a pair of quotes stay inside the
                // current token.
                bool insideDoubleQuotes = false;
                for (int i = 0; i < terms.Length; i++)
                {
                    if (terms[i] != ' ' && terms[i] != DOUBLE_QUOTES[0])
                    {
                        currentBuilder.Append(terms[i]);
                    }
                    else
                    {
                        // A quote never ends a token, so a"b c" stays one token.
                        if (terms[i] == DOUBLE_QUOTES[0])
                        {
                            insideDoubleQuotes = !insideDoubleQuotes;
                            currentBuilder.Append(terms[i]);
                        }
                        else if (terms[i] == ' ' && insideDoubleQuotes)
                        {
                            currentBuilder.Append(terms[i]);
                        }
                        else
                        {
                            // A space outside quotes ends the token, and empty tokens from
                            // repeated spaces are dropped.
                            if (currentBuilder.Length > 0)
                                others.Add(currentBuilder.ToString());
                            currentBuilder = new StringBuilder();
                        }
                    }
                }
                // The last token is flushed here; with an unbalanced quote, everything after that
                // quote stays in one token.
                if (currentBuilder.Length > 0)
                    others.Add(currentBuilder.ToString());
                return others.ToArray();
            }
            else
            {
                // Without quotes, runs of spaces collapse and all-space input yields an empty
                // array.
                return terms.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
        else
            throw new ArgumentNullException("terms");
    }

    /// <summary>
    /// Adds the wildcard character - (*) - to each term separated by a space
    /// </summary>
    /// <param name="terms"></param>
    /// <returns></returns>
    public static string AddWildCards(string terms, string containsTargetColumns)
    {
        // Null or empty terms are returned unchanged rather than throwing.
        if (!string.IsNullOrEmpty(terms))
        {
            
            // A column list gets ", " appended unless it already ends with a comma, so "*" becomes
            // "*, "; null stays null and formats as empty.
            if (!string.IsNullOrEmpty(containsTargetColumns) && !containsTargetColumns.Trim().EndsWith(","))
                containsTargetColumns += ", ";

            if (IsSearchTermsParsable(terms))
            {
                string[] searchTerms = ParseSearchTerms(terms);
                for (int i = 0; i < searchTerms.Length; i++)
                {
                    // A term already ending in * or in a quote, such as a quoted phrase, is kept;
                    // any other term is wrapped as "term*".
                    if (!searchTerms[i].EndsWith("*") && !searchTerms[i].EndsWith(DOUBLE_QUOTES))
                        searchTerms[i] = string.Format("{1}{0}*{1}", searchTerms[i], DOUBLE_QUOTES);
                }
                // All-space input parses to no terms, so the terms are returned unchanged.
                if (searchTerms != null && searchTerms.Length > 0)
                {
                    // Example: "sales report" with columns "*" gives CONTAINS (*, '"sales*" AND
                    // "report*"'); the joined text is quote-escaped to fit the single-quoted
                    // literal.
                    terms = string.Format("CONTAINS ({1}{2}{0}{2})", EscapeQuotes(string.Join(" AND ", searchTerms)), containsTargetColumns, SINGLE_QUOTE);
                }
            }
            else
            {
                // if the search terms are not parsable, verify it contains CONTAINS
                // if not, add CONTAINS(
                if (terms.IndexOf("CONTAINS") == -1)
                {
                    // Text with an operator is wrapped whole unless it already contains the
                    // case-sensitive word CONTAINS, in which case it passes through untouched.
                    terms = string.Format("CONTAINS ({1}{2}{0}{2})", EscapeQuotes(terms), containsTargetColumns, SINGLE_QUOTE);
                }
            }
        }

        return terms;
    }
    #endregion
}

/// <summary>
/// Runs the same options as a keyword query; its static Search members hide the base ones, so the
/// class name used at the call site decides which query type runs.
/// </summary>
public class KeywordSearchHelper : SearchHelper
{
    public static new DataTable Search(SearchHelper searchHelper)
    {
        return Search(searchHelper, CredentialCache.DefaultCredentials);
    }

    public static new DataTable Search(SearchHelper searchHelper, ICredentials credentials)
    {
        return Search(searchHelper, null, credentials);
    }

    public static new DataTable Search(SearchHelper searchHelper, string sql)
    {
        return Search(searchHelper, sql, CredentialCache.DefaultCredentials);
    }

    /// <summary>
    /// Calls inside this class to Search resolve to these overloads, not the base FullTextSqlQuery
    /// path.
    /// </summary>
    public static new DataTable Search(SearchHelper searchHelper, string sql, ICredentials credentials)
    {
        using (SPSite ss = new SPSite(searchHelper.WebUrl))
        {
            QueryClass.KeywordQuery q = new QueryClass.KeywordQuery(ss);

            // Special-term and refinement results are requested, but only the relevant-results
            // table is returned.
            q.ResultTypes = QueryClass.ResultType.RelevantResults | QueryClass.ResultType.SpecialTermResults | QueryClass.ResultType.RefinementResults;

            q.AuthenticationType = QueryClass.QueryAuthenticationType.NtAuthenticatedQuery;

            q.EnableStemming = searchHelper.EnableStemming;
            q.TrimDuplicates = searchHelper.TrimDuplicates;
            // The helper's RowLimit is not used here; 10000 is always requested.
            q.RowLimit = 10000; //start off with 10,000
            // SelectProperties is split on commas and spaces with empty entries dropped, e.g.
            // "Title, Path" gives Title and Path; null adds none.
            string[] selectProperties = (searchHelper.SelectProperties ?? "").Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            q.SelectProperties.AddRange(selectProperties);

            if (!string.IsNullOrEmpty(searchHelper.CultureName))
                q.Culture = new System.Globalization.CultureInfo(searchHelper.CultureName);

            // When the passed instance is a base SearchHelper rather than this class, ToString
            // yields SQL text, not keyword text.
            if (string.IsNullOrEmpty(sql))
                q.QueryText = searchHelper.ToString();
            else
                q.QueryText = sql;

            QueryClass.ResultTableCollection rt = q.Execute();
            QueryClass.ResultTable relevant = rt[QueryClass.ResultType.RelevantResults];


            return GetDataTableFromResultTable(relevant);
        }
    }

    /// <summary>
    /// Example: terms "budget", SelectedWeb and WebUrl U give "budget site:U"; AllSites or an empty
    /// WebUrl adds no site filter.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sqlBuilder = new StringBuilder();
        if (!string.IsNullOrEmpty(SearchTerms))
            sqlBuilder.AppendFormat("{0} ", SearchTerms);

        if (!string.IsNullOrEmpty(ExtraWhereClause))
            sqlBuilder.AppendFormat("{0} ", ExtraWhereClause);

        if (!string.IsNullOrEmpty(WebUrl))
        {
            switch (WebScope)
            {
                case WebScopeEnum.AllSites:
                default:
                    break;
                case WebScopeEnum.SelectedWeb:
                    sqlBuilder.AppendFormat("site:{0}", WebUrl);
                    break;
                case WebScopeEnum.SelectedWebSubSites:
                    sqlBuilder.AppendFormat("site:{0}", WebUrl);
                    break;
            }
        }

        return sqlBuilder.ToString();
    }
}

/// <summary>
/// Runs as a full-text SQL search whose free-text terms are turned into a wildcard CONTAINS over
/// all columns.
/// </summary>
public class QuickSearch : SearchHelper
{
    public override string ToString()
    {
        // SearchTerms is swapped for the wildcard form only while the base builds the SQL, then
        // restored so repeated calls don't wrap it again and the property still reads as set.
        string tmpSearchTerms = SearchTerms;
        if (!string.IsNullOrEmpty(SearchTerms))
        {
            SearchTerms = SearchHelper.AddWildCards(SearchTerms, "*");
            string sql = base.ToString();
            SearchTerms = tmpSearchTerms;
            return sql;
        }
        else
            return base.ToString();
    }
}
