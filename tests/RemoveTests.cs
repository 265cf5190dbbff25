using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SharePoint;
using MOSSControls;
using Xunit;

// Removing and deleting (issue 7) on tests/data/remove-farm.xml: Remove from the toolbar on the selected node or on the
// checked nodes (C6), a list item by its ID from the list's context menu (C8), deleting a list's items by typed IDs, by a
// query or all at once (C11); then the batch and error paths they rest on.
public class RemoveTests
{
    const string Root = "http://moss";
    static readonly string[] Home = { Root, "Sites", "Home" };

    static string[] At(params string[] path) => Home.Concat(path).ToArray();

    // Remove and the item-by-ID items run lambdas of the control's constructor, so they are found by field:
    // Remove is the toolbar button "sj"; export, edit and delete an item by ID are "sq", "th" and "tj"
    static ToolStripItem Field(ExplorerHost host, string name) =>
        (ToolStripItem)typeof(SPSiteExplorer).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Explorer);

    // a left click selects the node, then the toolbar's Remove
    static void Remove(ExplorerHost host, TreeNode node, params Action<Form>[] answers)
    {
        host.Click(node);
        ExplorerHost.Answering(Field(host, "sj").PerformClick, answers);
    }

    // a right click on the node, then the context-menu item, which the right click must have enabled
    static List<string> Choose(ExplorerHost host, TreeNode node, ToolStripItem item, params Action<Form>[] answers)
    {
        host.RightClick(node);
        Assert.True(item.Enabled, "not enabled on " + node.Text);
        return ExplorerHost.Answering(item.PerformClick, answers);
    }

    static readonly Action<Form> Yes = ExplorerHost.Press("Yes"), No = ExplorerHost.Press("No"), OK = ExplorerHost.Press("OK");

    // the input dialog's property grid filled as the user types into it, then OK
    static Action<Form> Input<T>(Action<T> fill) => form =>
    {
        fill((T)((DialogInputForm)form).SelectedObject);
        OK(form);
    };

    static Action<Form> Id(int id) => Input<HelperContainerBase>(c => c.Id = id);

    static Action<Form> Ids(string ids) => Input<HelperContainerItemsSearch>(c => c.Ids = ids);

    static T Named<T>(Form form, string name) where T : Control => ExplorerHost.All<T>(form).First(c => c.Name == name);

    static TreeNode Child(TreeNode parent, string textStart) => parent.Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith(textStart));

    // a folder whose children a double click builds
    static TreeNode Opened(ExplorerHost host, params string[] path)
    {
        TreeNode node = host.Node(path);
        host.DoubleClick(node);
        return node;
    }

    static SPWeb Web(string url = "http://moss/") => new SPSite(url).OpenWeb();

    static int[] ItemIds(string list) => Web().Lists[list].Items.Cast<SPListItem>().Select(item => item.ID).OrderBy(id => id).ToArray();

    [Fact]
    public void RemoveTakesTheSelectedColumnGroupAndRefreshesTheTree()
    {
        using (var host = new ExplorerHost("remove-farm.xml"))
        {
            int refreshes = 0;
            host.Explorer.OnSiteRefreshEnd += (sender, e) => refreshes++;
            Opened(host, At("Columns"));
            var messages = new List<string>();

            Remove(host, host.Node(At("Columns", "Old Columns")), ExplorerHost.Say(messages, "Yes"));

            Assert.Equal(new[] { "Are you sure you want to remove Old Columns?" }, messages);
            SPFieldCollection fields = Web().Fields;
            Assert.False(fields.ContainsField("Budget") || fields.ContainsField("Owner"));
            Assert.True(fields.ContainsField("Region"));
            Assert.Equal(1, refreshes);
        }
    }

    [Fact]
    public void ItemByIdIsExportedOpenedForEditingAndDeleted()
    {
        using (var host = new ExplorerHost("remove-farm.xml"))
        {
            XmlDocument exported = null;
            host.Explorer.OnExportPreview += (sender, e) => exported = e.Xml;
            Choose(host, host.Node(At("Lists", "Tasks (5 )")), Field(host, "sq"), Id(2));
            Assert.Equal("Write", exported.SelectSingleNode("//SPListItem/SPItem[@Name='Title']/Value").InnerText);

            Action<Form> edit = form =>
            {
                ComboBox fields = Named<ComboBox>(form, "cmbFields");
                fields.SelectedItem = fields.Items.Cast<WrapperClasses.FieldWrapper>().First(f => f.Field.InternalName == "Title");
                Named<TextBox>(form, "txtValue").Text = "Written";
                Named<Button>(form, "btnAdd").PerformClick();
                // Commit shows a message box: pressed once this answer has returned, so the next answer can close it
                form.BeginInvoke((Action)Named<Button>(form, "btnCommit").PerformClick);
            };
            Choose(host, host.Node(At("Lists", "Tasks (5 )")), Field(host, "th"),
                Input<HelperContainerBase>(c => c.UniqueId = new Guid("7d1c0a2e-3b5f-4d7a-9b2e-000000000f02")), edit, OK);
            Assert.Equal("Written", Web().Lists["Tasks"].GetItemById(2).Title);

            var messages = new List<string>();
            Choose(host, host.Node(At("Lists", "Tasks (5 )")), Field(host, "tj"), Id(3), ExplorerHost.Say(messages, "OK"));
            Assert.Equal(new[] { "Item has been deleted." }, messages);
            Assert.Equal(new[] { 1, 2, 4, 5 }, ItemIds("Tasks"));
        }
    }

    [Fact]
    public void ItemsOfAListAreDeletedByTypedIdsByAQueryAndAllAtOnce()
    {
        using (var host = new ExplorerHost("remove-farm.xml"))
        {
            ToolStripItem deleteItems = host.Item("tsmiSPWebs_Click");
            Choose(host, host.Node(At("Lists", "Tasks (5 )")), deleteItems, Yes, Ids("1, 4"));
            Assert.Equal(new[] { 2, 3, 5 }, ItemIds("Tasks"));

            Action<Form> query = form =>
            {
                ComboBox fields = Named<ComboBox>(form, "cbFieldsQuery");
                fields.SelectedItem = fields.Items.Cast<WrapperClasses.FieldWrapper>().First(f => f.Field.InternalName == "Title");
                Named<ComboBox>(form, "cbValue").Text = "Review";
                Named<Button>(form, "btClause").PerformClick();
                Named<Button>(form, "btOK").PerformClick();
            };
            Choose(host, host.Node(At("Lists", "Tasks (5 )")), deleteItems, No, query);
            Assert.Equal(new[] { 2, 5 }, ItemIds("Tasks"));

            Choose(host, host.Node(At("Document Libraries", "Docs (3 )")), deleteItems, Yes, Ids("1\r\n3"));
            Assert.Equal(new[] { 2 }, ItemIds("Docs"));

            host.Click(host.Node(At("Document Libraries", "Docs (3 )")));
            host.Menu("tsmDeleteAllListItems_Click", Yes);
            Assert.Empty(ItemIds("Docs"));
            Assert.Equal(new[] { 2, 5 }, ItemIds("Tasks"));
        }
    }

    // Remove's branches: a group of content types, a list's items, a file, an alert, a list, a site collection, a web
    // with its sub-webs; each success refreshes the tree, so each node is found anew
    [Fact]
    public void RemoveTakesEachKindOfNode()
    {
        using (var host = new ExplorerHost("remove-farm.xml"))
        {
            Opened(host, At("Content Types"));
            Remove(host, host.Node(At("Content Types", "Old Types")), Yes);
            Assert.Equal(new[] { "Contract" }, Web().ContentTypes.Cast<SPContentType>().Select(ct => ct.Name).Where(name => name.StartsWith("Old") || name == "Contract"));

            TreeNode items = Opened(host, At("Lists", "Tasks (5 )", "Items"));
            Remove(host, items, Yes);
            Assert.Empty(ItemIds("Tasks"));

            TreeNode files = Opened(host, At("Document Libraries", "Docs (3 )", "Files"));
            Remove(host, Child(files, "ID: 2,"), Yes);
            Assert.Equal(new[] { 1, 3 }, ItemIds("Docs"));

            TreeNode alerts = Opened(host, At("Alerts"));
            Remove(host, Child(alerts, "Tasks"), Yes);
            Assert.Empty(Web().Alerts.Cast<SPAlert>());

            Remove(host, host.Node(At("Lists", "Tasks (0 )")), Yes);
            Assert.DoesNotContain(Web().Lists.Cast<SPList>(), list => list.Title == "Tasks");

            Remove(host, host.Node(Root, "Web Application (SharePoint - 80)", "Site Collections", "http://moss/sites/old"), Yes);
            Assert.Equal(new[] { "http://moss" }, Web().Site.WebApplication.Sites.Cast<SPSite>().Select(site => site.Url));

            Remove(host, host.Node(At("Sub Sites (1)", "Team")), Yes, Yes);
            Assert.Empty(Web().Webs.Cast<SPWeb>());
        }
    }

    [Fact]
    public void RemoveOfAWebWhoseSubWebsTheUserKeepsFailsAndLeavesTheTree()
    {
        using (var host = new ExplorerHost("remove-farm.xml"))
        {
            int refreshes = 0;
            host.Explorer.OnSiteRefreshEnd += (sender, e) => refreshes++;
            var messages = new List<string>();

            Remove(host, host.Node(At("Sub Sites (1)", "Team")), Yes, No, ExplorerHost.Say(messages, "OK"));

            Assert.Contains("subsites", Assert.Single(messages));
            Assert.Equal("Sub", Web("http://moss/team/sub").Title);
            Assert.Equal(0, refreshes);
        }
    }

    // checked nodes go one by one, each confirmed; the failures are listed, and the tree is refreshed after the
    // batch, also when every node went
    [Fact]
    public void CheckedNodesAreRemovedOneByOneTheFailuresListedAndTheTreeRefreshed()
    {
        using (var host = new ExplorerHost("remove-farm.xml"))
        {
            int refreshes = 0;
            host.Explorer.OnSiteRefreshEnd += (sender, e) => refreshes++;
            host.Tree.CheckBoxes = true;
            host.Node(At("Sub Sites (1)", "Team")).Checked = true;
            Child(Opened(host, At("Sub Sites (1)", "Team", "Sub Sites (1)")), "Sub").Checked = true;
            var messages = new List<string>();

            ExplorerHost.Answering(Field(host, "sj").PerformClick, Yes, No, OK, Yes, ExplorerHost.Say(messages, "OK"));

            Assert.StartsWith("Unable to remove the following Nodes:\r\n\r\nCannot Remove Node Team" + Environment.NewLine + "\r\nUnable to remove 1 of 2 nodes.", Assert.Single(messages));
            Assert.Equal(new[] { "Team" }, Web().Webs.Cast<SPWeb>().Select(web => web.Title));
            Assert.Empty(Web().Webs.Cast<SPWeb>().Single().Webs.Cast<SPWeb>());
            Assert.Equal(1, refreshes);

            TreeNode items = Opened(host, At("Lists", "Tasks (5 )", "Items"));
            Child(items, "ID: 1,").Checked = true;
            Child(items, "ID: 5,").Checked = true;
            ExplorerHost.Answering(Field(host, "sj").PerformClick, Yes, Yes);
            Assert.Equal(new[] { 2, 3, 4 }, ItemIds("Tasks"));
            Assert.Equal(2, refreshes);
        }
    }

    [Fact]
    public void AnItemByAnIdThatDoesNotExistIsReportedAndNothingIsDeleted()
    {
        using (var host = new ExplorerHost("remove-farm.xml"))
        {
            var messages = new List<string>();
            Choose(host, host.Node(At("Lists", "Tasks (5 )")), Field(host, "tj"), Id(42), ExplorerHost.Say(messages, "OK"));

            Assert.Contains("Item does not exist", Assert.Single(messages));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ItemIds("Tasks"));
        }
    }

    // typed IDs: one that does not exist leaves the others to go, in a list's batch and in a library's one-by-one
    // removal; a single ID with no separator is refused
    [Fact]
    public void TypedIdsThatDoNotExistAreSkippedAndASingleIdIsRefused()
    {
        using (var host = new ExplorerHost("remove-farm.xml"))
        {
            ToolStripItem deleteItems = host.Item("tsmiSPWebs_Click");
            // only the question and the IDs' dialog open: no error is shown
            Assert.Equal(2, Choose(host, host.Node(At("Lists", "Tasks (5 )")), deleteItems, Yes, Ids("2,99")).Count);
            Assert.Equal(new[] { 1, 3, 4, 5 }, ItemIds("Tasks"));

            Assert.Equal(2, Choose(host, host.Node(At("Document Libraries", "Docs (3 )")), deleteItems, Yes, Ids("99\n2")).Count);
            Assert.Equal(new[] { 1, 3 }, ItemIds("Docs"));

            var messages = new List<string>();
            Choose(host, host.Node(At("Lists", "Tasks (5 )")), deleteItems, Yes, Ids("3"), ExplorerHost.Say(messages, "OK"));
            Assert.Equal(new[] { "There are no delimiters between the ids. This method needs a comma or new line delimiter." }, messages);
            Assert.Equal(new[] { 1, 3, 4, 5 }, ItemIds("Tasks"));
        }
    }
}
