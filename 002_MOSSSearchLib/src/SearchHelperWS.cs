/*
 * Runs the same search options through the MOSS search web service proxy instead of the server
 * object model. GetQueryService points the proxy at the caller's site and sets its credentials;
 * the metadata lookups read names from the service's metadata DataSet, and Search wraps query
 * text, built by the instance's ToString unless given explicitly, in an XML query packet. These
 * static members hide the base ones of the same signature.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

public class SearchHelperWS : SearchHelper
{
    protected static MOSSSearchLib.MOSSSearchWS.QueryService GetQueryService(string url, System.Net.ICredentials credentials)
    {
        if (url.EndsWith("/")) url = url.Substring(0, url.Length - 1);
        MOSSSearchLib.MOSSSearchWS.QueryService queryService = new MOSSSearchLib.MOSSSearchWS.QueryService();

        queryService.Url = queryService.Url.Replace("http://moss", url);
        queryService.Credentials = credentials;
        return queryService;
    }

    /// <summary>
    /// Takes the Name column of the "Properties" table; if the service returns no such table, the
    /// result is an empty array.
    /// </summary>
    public static new string[] GetManagedProperties(string url, System.Net.ICredentials credentials)
    {
        List<string> properties = new List<string>();

        MOSSSearchLib.MOSSSearchWS.QueryService queryService = GetQueryService(url, credentials);
        DataSet ds = queryService.GetSearchMetadata();
        if (ds.Tables.Contains("Properties"))
        {
            for (int i = 0; i < ds.Tables["Properties"].Rows.Count; i++)
            {
                properties.Add(ds.Tables["Properties"].Rows[i]["Name"].ToString());
            }
        }

        properties.Sort();
        return properties.ToArray();
    }

    /// <summary>
    /// Reads the "Scopes" table the same way; a missing table yields an empty, sorted array.
    /// </summary>
    public static new string[] GetScopes(string url, System.Net.ICredentials credentials)
    {
        List<string> scopes = new List<string>();

        MOSSSearchLib.MOSSSearchWS.QueryService queryService = GetQueryService(url, credentials);
        DataSet ds = queryService.GetSearchMetadata();
        if (ds.Tables.Contains("Scopes"))
        {
            for (int i = 0; i < ds.Tables["Scopes"].Rows.Count; i++)
            {
                scopes.Add(ds.Tables["Scopes"].Rows[i]["Name"].ToString());
            }
        }

        scopes.Sort();
        return scopes.ToArray();
    }

    public static new DataTable Search(SearchHelper searchHelper, System.Net.ICredentials credentials)
    {
        return Search(searchHelper, null, credentials);
    }

    /// <summary>
    /// The query type is fixed to MSSQLFT with language en-US, and Count carries RowLimit; the
    /// first returned table is the result, or null when none comes back.
    /// </summary>
    public static new DataTable Search(SearchHelper searchHelper, string sql, System.Net.ICredentials credentials)
    {
        MOSSSearchLib.MOSSSearchWS.QueryService queryService = GetQueryService(searchHelper.WebUrl, credentials);

        if (string.IsNullOrEmpty(sql))
            sql = searchHelper.ToString();

        StringBuilder queryPacket = new StringBuilder();
        queryPacket.Append("<?xml version='1.0' encoding='utf-8' ?>");
        queryPacket.Append("<QueryPacket xmlns='urn:Microsoft.Search.Query'>");
        queryPacket.Append("  <Query>");
        queryPacket.Append("    <SupportedFormats>");
        queryPacket.Append("      <Format>urn:Microsoft.Search.Response.Document.Document</Format>");
        queryPacket.Append("    </SupportedFormats>");
        queryPacket.Append("    <Context>");
        // Each "]]>" in the query is split across two CDATA sections so it cannot end the section
        // early; a]]>b becomes a]]]]><![CDATA[>b and parses back to a]]>b.
        queryPacket.AppendFormat("      <QueryText language='en-US' type='MSSQLFT'><![CDATA[{0}]]></QueryText>", sql.Replace("]]>", "]]]]><![CDATA[>"));
        queryPacket.Append("    </Context>");
        queryPacket.AppendFormat("    <Range><Count>{0}</Count></Range>", searchHelper.RowLimit);
        queryPacket.Append("  </Query>");
        queryPacket.Append("</QueryPacket>");

        DataSet ds = queryService.QueryEx(queryPacket.ToString());
        if (ds != null && ds.Tables.Count > 0)
            return ds.Tables[0];
        else
            return null;
    }
}
