/*
 * Checks the search library against the farm in search-farm.xml, whose path the constructor puts
 * in the MOSS_FARM environment variable. The first tests compare the text that SearchHelper,
 * QuickSearch and KeywordSearchHelper build in ToString against exact query strings. Then they run
 * searches and read the returned DataTable's columns through Column. Later tests pin down the
 * rules the query text rests on: where the web scope clause goes, how quotes are doubled, how
 * AddWildCards and ParseSearchTerms treat terms, and the row limit. The last test runs the example
 * program as its own process.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

// The search library on tests/data/search-farm.xml: the site "/" (Announcements, Shared Documents, sub-web
// "projects" with Tasks) and the site "/sites/team"; four items hold a word starting with "budget".
public class SearchTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so every test starts with MOSS_FARM set to the
    /// farm file in the data folder beside the test assembly.
    /// </summary>
    public SearchTests()
    {
        Environment.SetEnvironmentVariable("MOSS_FARM", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "search-farm.xml"));
    }

    /// <summary>
    /// Gives each row's value in the named column as text, in row order, so ordered results can be
    /// compared with an array; a DBNull value becomes an empty string through ToString.
    /// </summary>
    static string[] Column(DataTable table, string name) => table.Rows.Cast<DataRow>().Select(r => r[name].ToString()).ToArray();

    // the jobs, as the example calls them

    [Fact]
    public void ToStringBuildsTheFullTextSqlQueryFromTheProperties()
    {
        SearchHelper search = new SearchHelper
        {
            SelectProperties = "Title, Path", Scopes = "All Sites,Projects", ContentTypes = "Document,Item",
            SearchTerms = "CONTAINS('\"plan\"')", ExtraWhereClause = "Size > 0", OrderBy = "Write DESC"
        };
        // Each comma-separated scope becomes a "SCOPE" = '...' test, joined by OR and bracketed;
        // the content types are handled the same way with ContentType. The search terms and then
        // the extra clause follow with AND, and the text ends with a space after the ORDER BY
        // part.
        Assert.Equal("SELECT Title, Path FROM SCOPE() WHERE (\"SCOPE\" = 'All Sites' OR \"SCOPE\" = 'Projects') "
            + "AND (ContentType = 'Document' OR ContentType = 'Item') AND CONTAINS('\"plan\"') AND Size > 0 ORDER BY Write DESC ", search.ToString());
    }

    [Fact]
    public void QuickSearchPutsTheTermsWithWildcardsIntoTheQuery()
    {
        QuickSearch search = new QuickSearch { WebUrl = "http://moss/projects", WebScope = WebScopeEnum.SelectedWebSubSites, SelectProperties = "Title, Path", SearchTerms = "budget fore" };
        // With SelectedWebSubSites the CONTAINS(Url, ...) clause comes first. Each bare term gets
        // double quotes and a trailing *, and the terms are joined by AND over all columns.
        // SearchTerms still reads back as it was set, so the wildcards exist only in the built
        // query.
        Assert.Equal("SELECT Title, Path FROM SCOPE() WHERE CONTAINS(Url, 'http://moss/projects') AND CONTAINS (*, '\"budget*\" AND \"fore*\"') ", search.ToString());
        Assert.Equal("budget fore", search.SearchTerms);
    }

    [Fact]
    public void KeywordSearchHelperBuildsKeywordSyntax()
    {
        KeywordSearchHelper search = new KeywordSearchHelper
        {
            WebUrl = "http://moss/projects", WebScope = WebScopeEnum.SelectedWeb, SearchTerms = "budget", ExtraWhereClause = "Priority:High",
            SelectProperties = "Title", Scopes = "Projects", OrderBy = "Title"
        };
        // In keyword syntax the terms come first, then the extra clause, then site: with the URL
        // for SelectedWeb. SelectProperties, Scopes and OrderBy leave no trace in the text.
        Assert.Equal("budget Priority:High site:http://moss/projects", search.ToString());
    }

    [Fact]
    public void SearchReturnsTheMatchingItemsOfTheWebAndItsSubWebs()
    {
        QuickSearch search = new QuickSearch { WebUrl = "http://moss/", WebScope = WebScopeEnum.SelectedWebSubSites, SelectProperties = "Title, Path", SearchTerms = "budget" };
        DataTable rows = SearchHelper.Search(search);
        Assert.Equal("Relevant Results", rows.TableName);
        // The table's columns are exactly the selected properties, in the order SelectProperties
        // names them.
        Assert.Equal(new[] { "Title", "Path" }, rows.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(new[] { "Budget review", "Budget 2008", "Budget forecast" }, Column(rows, "Title"));
        Assert.Equal("http://moss/Shared Documents/Budget2008.xls", rows.Rows[1]["Path"]);
    }

    [Fact]
    public void KeywordSearchReturnsTheSelectedPropertiesOfTheMatchingItems()
    {
        KeywordSearchHelper search = new KeywordSearchHelper { WebUrl = "http://moss/projects", WebScope = WebScopeEnum.SelectedWebSubSites, SelectProperties = "Title, Priority", SearchTerms = "budget" };
        // The three-argument overload with null and the default credentials must give the same
        // single row as the one-argument overload below; Priority shows that selected properties
        // beyond Title are filled.
        DataTable rows = KeywordSearchHelper.Search(search, null, CredentialCache.DefaultCredentials);
        Assert.Equal(new[] { "Budget forecast" }, Column(rows, "Title"));
        Assert.Equal(new[] { "High" }, Column(rows, "Priority"));
        Assert.Equal(new[] { "Budget forecast" }, Column(KeywordSearchHelper.Search(search), "Title"));
    }

    [Fact]
    public void SearchExampleRefusesKeywordSyntaxThroughTheWebService()
    {
        string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SearchExample.exe");
        // Starts SearchExample.exe under mono with both output streams redirected, asking for
        // keyword syntax through the web service.
        var start = new ProcessStartInfo("mono", "\"" + program + "\" --keyword --ws http://moss/ budget") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
        using (Process example = Process.Start(start))
        {
            // Standard error is read to its end before WaitForExit, so the test does not wait on a
            // child that is blocked writing to a full pipe.
            string error = example.StandardError.ReadToEnd();
            example.WaitForExit();
            // Exit code 2 together with the message marks the refusal of keyword syntax through
            // the web service, as opposed to a crash.
            Assert.Equal(2, example.ExitCode);
            Assert.Contains("the web-service search takes full-text SQL", error);
        }
    }

    [Fact]
    public void GetManagedPropertiesListsThemSorted()
    {
        Assert.Equal(new[] { "Author", "Path", "Title", "Write" }, SearchHelper.GetManagedProperties("http://moss/"));
    }

    [Fact]
    public void GetScopesListsThemSorted()
    {
        Assert.Equal(new[] { "All Sites", "Projects" }, SearchHelper.GetScopes("http://moss/"));
    }

    [Fact]
    public void GetContentSourcesListsThemSorted()
    {
        Assert.Equal(new[] { "File Shares", "Local Office SharePoint Server sites" }, SearchHelper.GetContentSources("http://moss/"));
    }

    // the rules query building rests on

    [Theory]
    [InlineData(WebScopeEnum.AllSites, "SELECT Title FROM SCOPE() WHERE FREETEXT(Title, 'party') ")]
    [InlineData(WebScopeEnum.SelectedWeb, "SELECT Title FROM SCOPE() WHERE SiteName='http://moss/o''k' AND FREETEXT(Title, 'party') ")]
    [InlineData(WebScopeEnum.SelectedWebSubSites, "SELECT Title FROM SCOPE() WHERE CONTAINS(Url, 'http://moss/o''k') AND FREETEXT(Title, 'party') ")]
    public void WebScopeAddsItsClauseFirstWithTheUrlsQuotesDoubled(WebScopeEnum scope, string expected)
    {
        // The apostrophe in the URL is doubled inside each quoted literal. AllSites adds no URL
        // clause, SelectedWeb adds SiteName='...' and SelectedWebSubSites adds CONTAINS(Url, ...),
        // each placed before the terms.
        SearchHelper search = new SearchHelper { WebUrl = "http://moss/o'k", WebScope = scope, SelectProperties = "Title", SearchTerms = "FREETEXT(Title, 'party')" };
        Assert.Equal(expected, search.ToString());
    }

    [Fact]
    public void AllSitesWithNothingToFilterWritesNoWhereAndFindsEveryItem()
    {
        // WebScope is left unset and the expected text has no URL clause. With no terms, scopes or
        // extra clause no WHERE is written, and all eight items of both site collections come back
        // sorted by Title.
        SearchHelper search = new SearchHelper { WebUrl = "http://moss/", SelectProperties = "Title", OrderBy = "Title" };
        Assert.Equal("SELECT Title FROM SCOPE() ORDER BY Title ", search.ToString());
        Assert.Equal(new[] { "Budget 2008", "Budget forecast", "Budget review", "Holiday party", "Lunch with O'Hara", "Project plan", "Team budgeting", "Write specs" },
            Column(SearchHelper.Search(search), "Title"));
    }

    [Fact]
    public void QuickSearchFindsATermWithAnApostrophe()
    {
        // The match on o'hara works only if the apostrophe is doubled inside the quoted CONTAINS
        // text, as the o''hara case of AddWildCards below shows.
        QuickSearch search = new QuickSearch { WebUrl = "http://moss/", SelectProperties = "Title", SearchTerms = "o'hara" };
        Assert.Equal(new[] { "Lunch with O'Hara" }, Column(SearchHelper.Search(search), "Title"));
    }

    [Fact]
    public void OrderByThatAlreadySaysOrderByIsKeptAsGiven()
    {
        SearchHelper search = new SearchHelper { SelectProperties = "Title", ExtraWhereClause = "Size > 0", OrderBy = "Order By Write" };
        // An OrderBy that already begins with Order By, even in different case, is appended as
        // given rather than prefixed again; the double space comes from the extra clause's
        // trailing space.
        Assert.Equal("SELECT Title FROM SCOPE() WHERE Size > 0  Order By Write ", search.ToString());
    }

    [Theory]
    [InlineData("plan \"yearly budget\" fore*", "Title", "CONTAINS (Title, '\"plan*\" AND \"yearly budget\" AND fore*')")]
    [InlineData("budget plan", null, "CONTAINS ('\"budget*\" AND \"plan*\"')")]
    [InlineData("budget", "Title,", "CONTAINS (Title,'\"budget*\"')")]
    [InlineData("budget AND plan", "*", "CONTAINS (*, 'budget AND plan')")]
    [InlineData("o'hara AND budget", "*", "CONTAINS (*, 'o''hara AND budget')")]
    [InlineData("CONTAINS(Title, 'a') OR CONTAINS(Body, 'b')", "*", "CONTAINS(Title, 'a') OR CONTAINS(Body, 'b')")]
    [InlineData("", "*", "")]
    public void AddWildCardsWrapsTermsInContains(string terms, string columns, string expected)
    {
        // Plain words get quotes and a trailing *, a quoted phrase stays whole, and a term that
        // already holds * is left without quotes. A null column list writes no column argument,
        // and "Title," is used as given, with no space after the comma. Text holding AND is kept
        // as syntax with only its quotes doubled, text that is already a CONTAINS expression
        // passes through whole, and empty text stays empty.
        Assert.Equal(expected, SearchHelper.AddWildCards(terms, columns));
    }

    [Fact]
    public void TermParsingRefusesNoTerms()
    {
        // Both the check and the parser throw ArgumentNullException, for an empty string as well
        // as for null.
        Assert.Throws<ArgumentNullException>(() => SearchHelper.IsSearchTermsParsable(""));
        Assert.Throws<ArgumentNullException>(() => SearchHelper.ParseSearchTerms(null));
    }

    [Fact]
    public void ParseSearchTermsKeepsQuotedPhrasesWhole()
    {
        // Runs of spaces between terms and the trailing space are dropped, while the quoted phrase
        // keeps its quotes and its inner double space.
        Assert.Equal(new[] { "a", "\"b  c\"", "d" }, SearchHelper.ParseSearchTerms("a  \"b  c\" d "));
    }

    [Fact]
    public void SearchRunsTheGivenSqlInsteadOfTheBuiltOne()
    {
        // The SQL given as the second argument replaces the query the QuickSearch would build:
        // budget alone would match several items, yet only the party item comes back.
        DataTable rows = SearchHelper.Search(new QuickSearch { WebUrl = "http://moss/", SearchTerms = "budget" }, "SELECT Title FROM SCOPE() WHERE CONTAINS(Title, 'party')");
        Assert.Equal(new[] { "Holiday party" }, Column(rows, "Title"));
    }

    [Fact]
    public void SearchStopsAtTheRowLimit()
    {
        // More than two items match budget, so a RowLimit of 2 must cut the result to exactly two
        // rows.
        QuickSearch search = new QuickSearch { WebUrl = "http://moss/", SelectProperties = "Title", SearchTerms = "budget", RowLimit = 2 };
        Assert.Equal(2, SearchHelper.Search(search).Rows.Count);
    }
}
