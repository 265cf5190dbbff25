/*
 * Declares metadata lookups and DataTable-returning searches that a search back end supplies, each
 * taking caller credentials.
 */
using System.Data;
using System.Net;

public interface ISearch
{
    string[] GetManagedProperties(string url, ICredentials credentials);
    string[] GetScopes(string url, ICredentials credentials);

    DataTable Search(SearchHelper searchHelper, ICredentials credentials);
    DataTable Search(SearchHelper searchHelper, string sql, ICredentials credentials);
}
