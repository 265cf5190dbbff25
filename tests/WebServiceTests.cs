/*
 * Tests the explorer's web-service mode and the web-service search helpers against a separate
 * web-services process. xUnit creates one Server fixture for the whole class. The fixture picks a
 * free loopback port, launches the program under mono with the farm file in an environment
 * variable, and waits for its first output line. The constructor hands each test the server's URL,
 * and Dispose kills the process once all tests finish.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using MOSSControls;
using Xunit;

// The web-service jobs (issue 11) on tests/data/webservices-farm.xml: the web "/" (Announcements, the hidden
// Workflow History, Shared Documents, the site column Region, the content type Sales Report) and its sub-web
// "projects" (Tasks), through the stand-in web services started on a free localhost port and stopped after.
public class WebServiceTests : IClassFixture<WebServiceTests.Server>
{
    public class Server : IDisposable
    {
        readonly Process process;
        public readonly string Url;

        public Server()
        {
            // Set before Process.Start so the child process inherits the farm file path.
            Environment.SetEnvironmentVariable("MOSS_FARM", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "webservices-farm.xml"));
            // Binding to port 0 lets the OS pick a free port, which is read back and released for
            // the server to bind.
            TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            int port = ((IPEndPoint)freePort.LocalEndpoint).Port;
            freePort.Stop();
            string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SharePointWebServices.exe");
            // The program path is quoted so a path with spaces stays one argument; the port is the
            // second argument.
            process = Process.Start(new ProcessStartInfo("mono", "\"" + program + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadLine(); // "Listening on ..." once it serves
            Url = "http://localhost:" + port + "/";
        }

        public void Dispose()
        {
            // Killing and then waiting ensures the process has exited before its handle is
            // disposed.
            process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }

    readonly string url;

    public WebServiceTests(Server server)
    {
        url = server.Url;
    }

    /// <summary>
    /// Returns the texts of the node's direct children in tree order.
    /// </summary>
    static string[] Texts(TreeNode node) => node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

    [Fact]
    public void WebServiceRefreshFindsTheListsLibrariesColumnsAndContentTypes()
    {
        using (ExplorerHost host = new ExplorerHost("webservices-farm.xml", null))
        {
            host.Explorer.UseWebServices = true;
            // no message box: the refresh reaches its end
            Assert.Empty(ExplorerHost.Answering(() => host.Explorer.RefreshTree(url)));
            // Path to the root web's node: URL, the available content sites group, then "Home".
            string[] web = { url, Messages.SPE_AVAILABLECONTENTSITES, "Home" };
            // List labels carry the item count, and a hidden list carries "hidden" as well.
            Assert.Equal(new[] { "Announcements (2 )", "Workflow History (0 hidden )" }, Texts(host.Node(web.Concat(new[] { "Lists" }).ToArray())));
            // Hidden lists are drawn in gray.
            Assert.Equal(Color.Gray, host.Node(web.Concat(new[] { "Lists", "Workflow History (0 hidden )" }).ToArray()).ForeColor);
            Assert.Equal(new[] { "Shared Documents (1 )" }, Texts(host.Node(web.Concat(new[] { "Libraries" }).ToArray())));
            // Site columns and content types sit under the URL node, grouped by their group name.
            Assert.Equal(new[] { "Region" }, Texts(host.Node(url, Messages.SPE_COLUMN, "Sales Columns")));
            Assert.Equal(new[] { "Sales Report" }, Texts(host.Node(url, Messages.SPE_CONTENTTYPE, "Sales Content Types")));
        }
    }

    [Fact]
    public void WebServiceSearchReturnsTheRowsOfTheObjectModelSearch()
    {
        QuickSearch search = new QuickSearch { WebUrl = url, WebScope = WebScopeEnum.SelectedWebSubSites, SelectProperties = "Title, Path", SearchTerms = "budget" };
        DataTable found = SearchHelperWS.Search(search, CredentialCache.DefaultCredentials);
        // The same query is then run through the object-model SearchHelper on the farm's own URL,
        // and the rows must match value for value.
        search.WebUrl = "http://moss/";
        DataTable expected = SearchHelper.Search(search);
        Assert.Equal(3, found.Rows.Count);
        Assert.Equal(expected.Rows.Cast<DataRow>().Select(row => row.ItemArray), found.Rows.Cast<DataRow>().Select(row => row.ItemArray));
    }

    [Fact]
    public void WebServiceGivesTheManagedPropertiesAndScopes()
    {
        // Expected names, in order, from the web-service calls for the managed properties and the
        // search scopes.
        Assert.Equal(new[] { "Path", "Title" }, SearchHelperWS.GetManagedProperties(url, CredentialCache.DefaultCredentials));
        Assert.Equal(new[] { "All Sites", "Projects" }, SearchHelperWS.GetScopes(url, CredentialCache.DefaultCredentials));
    }
}
