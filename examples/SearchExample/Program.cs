// Search example: builds a query with the search library, runs it on the farm and prints the query text and the rows.
//   SearchExample [--keyword] [--ws] [--scope all|web|subsites] [--select "Title, Path"] [--order TEXT] SITE-URL TERM...
// Full-text SQL with wildcards (QuickSearch) by default; --keyword builds keyword syntax (KeywordSearchHelper);
// --ws runs it through the search web service of the site (SearchHelperWS) instead of the object model; that service
// takes full-text SQL, so --keyword and --ws don't go together.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;

static class Program
{
    static int Main(string[] args)
    {
        bool keyword = false, ws = false;
        WebScopeEnum scope = WebScopeEnum.SelectedWebSubSites;
        string select = "Title, Path", order = null;
        List<string> rest = new List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--keyword") keyword = true;
            else if (args[i] == "--ws") ws = true;
            else if (args[i] == "--scope" && i + 1 < args.Length)
                scope = new Dictionary<string, WebScopeEnum> { { "all", WebScopeEnum.AllSites }, { "web", WebScopeEnum.SelectedWeb }, { "subsites", WebScopeEnum.SelectedWebSubSites } }[args[++i]];
            else if (args[i] == "--select" && i + 1 < args.Length) select = args[++i];
            else if (args[i] == "--order" && i + 1 < args.Length) order = args[++i];
            else rest.Add(args[i]);
        }
        if (rest.Count < 2)
        {
            Console.Error.WriteLine("usage: SearchExample [--keyword] [--ws] [--scope all|web|subsites] [--select COLUMNS] [--order TEXT] SITE-URL TERM...");
            return 2;
        }
        if (keyword && ws)
        {
            Console.Error.WriteLine("SearchExample: the web-service search takes full-text SQL; --keyword can't be used with --ws.");
            return 2;
        }
        string url = rest[0];

        ICredentials credentials = CredentialCache.DefaultCredentials;
        if (ws)
        {
            Console.WriteLine("Managed properties: " + string.Join(", ", SearchHelperWS.GetManagedProperties(url, credentials)));
            Console.WriteLine("Scopes: " + string.Join(", ", SearchHelperWS.GetScopes(url, credentials)));
        }
        else
        {
            Console.WriteLine("Managed properties: " + string.Join(", ", SearchHelper.GetManagedProperties(url)));
            Console.WriteLine("Scopes: " + string.Join(", ", SearchHelper.GetScopes(url)));
            Console.WriteLine("Content sources: " + string.Join(", ", SearchHelper.GetContentSources(url)));
        }

        SearchHelper search = keyword ? new KeywordSearchHelper() : new QuickSearch();
        search.WebUrl = url;
        search.WebScope = scope;
        search.SelectProperties = select;
        search.OrderBy = order;
        search.SearchTerms = string.Join(" ", rest.Skip(1));
        Console.WriteLine("Query: " + search);

        DataTable rows = ws ? SearchHelperWS.Search(search, null, credentials)
            : keyword ? KeywordSearchHelper.Search(search, null, credentials) : SearchHelper.Search(search);
        Console.WriteLine(rows.Rows.Count + " row(s) in \"" + rows.TableName + "\"");
        Console.WriteLine(string.Join(" | ", rows.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
        foreach (DataRow row in rows.Rows)
            Console.WriteLine(string.Join(" | ", row.ItemArray));
        return 0;
    }
}
