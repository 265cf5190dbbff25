// Stands in for SharePoint 2007: the search web service (search.asmx), the operations the search library calls.
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using Microsoft.Office.Server.Search.Administration;
using Microsoft.Office.Server.Search.Query;
using Microsoft.SharePoint;

namespace SharePointWebServices
{
    [WebService(Namespace = "urn:Microsoft.Search")]
    public class QueryService : WebService
    {
        const string QueryServiceNamespace = "http://microsoft.com/webservices/OfficeServer/QueryService";
        static readonly XNamespace QueryPacketNamespace = "urn:Microsoft.Search.Query";

        /// <summary>
        /// Runs the full-text SQL query of a query packet; the RelevantResults table holds the rows.
        /// </summary>
        [WebMethod]
        [SoapDocumentMethod(QueryServiceNamespace + "/QueryEx", RequestNamespace = QueryServiceNamespace, ResponseNamespace = QueryServiceNamespace)]
        public DataSet QueryEx(string queryXml)
        {
            XElement query = XElement.Parse(queryXml).Element(QueryPacketNamespace + "Query");
            // Only Range/Count is read; StartAt is ignored here, unlike the search service, which
            // starts the results at that row.
            XElement count = query.Element(QueryPacketNamespace + "Range")?.Element(QueryPacketNamespace + "Count");
            DataTable results = new DataTable(ResultType.RelevantResults.ToString());
            using (SPSite site = Global.OpenSite(Context))
            {
                FullTextSqlQuery fullTextSqlQuery = new FullTextSqlQuery(site);
                fullTextSqlQuery.ResultTypes = ResultType.RelevantResults;
                // The QueryText's type attribute is ignored here and the text always runs as
                // full-text SQL, unlike the search service, which also takes keyword queries.
                fullTextSqlQuery.QueryText = query.Element(QueryPacketNamespace + "Context").Element(QueryPacketNamespace + "QueryText").Value;
                if (count != null) fullTextSqlQuery.RowLimit = (int)count;
                results.Load(fullTextSqlQuery.Execute()[ResultType.RelevantResults]);
            }
            DataSet dataSet = new DataSet("Results");
            dataSet.Tables.Add(results);
            return dataSet;
        }

        /// <summary>
        /// Gets the names of the managed properties (table Properties) and of the scopes (table Scopes).
        /// </summary>
        [WebMethod]
        [SoapDocumentMethod(QueryServiceNamespace + "/GetSearchMetadata", RequestNamespace = QueryServiceNamespace, ResponseNamespace = QueryServiceNamespace)]
        public DataSet GetSearchMetadata()
        {
            DataSet dataSet = new DataSet("SearchMetadata");
            DataTable properties = dataSet.Tables.Add("Properties");
            DataTable scopes = dataSet.Tables.Add("Scopes");
            properties.Columns.Add("Name");
            scopes.Columns.Add("Name");
            using (SPSite site = Global.OpenSite(Context))
            {
                SearchContext context = SearchContext.GetContext(site);
                foreach (ManagedProperty property in new Schema(context).AllManagedProperties) properties.Rows.Add(property.Name);
                foreach (Scope scope in new Scopes(context).AllScopes) scopes.Rows.Add(scope.Name);
            }
            return dataSet;
        }
    }
}
