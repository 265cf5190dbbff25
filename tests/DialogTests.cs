using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Navigation;
using MOSSControls;
using Xunit;

// The explorer's dialogs (issue 8) on tests/data/dialogs-farm.xml, each opened from the context menu as a user does:
// the CAML query (C12), editing items (C9), moving and copying items (C10), navigation (C20), properties and options
// (C7), a content type's workflow associations (C17), finding a content type or a column by ID (C13); then the rules
// they rest on: each comparison's clause, the web query, the batch XML, paging, and the branches around them.
public class DialogTests
{
    const string Root = "http://moss";
    static readonly string[] Home = { Root, "Sites", "Home" };
    const string Tasks = "Tasks (6 )", Milestones = "Milestones (2 )";

    static string[] At(params string[] path) => Home.Concat(path).ToArray();

    // a private field of a dialog, or of the explorer (the context-menu items that run its constructor's lambdas)
    static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    // a right click on the node, then the context-menu item, which the right click must have enabled
    static List<string> Choose(ExplorerHost host, TreeNode node, ToolStripItem item, params Action<Form>[] answers)
    {
        host.RightClick(node);
        Assert.True(item.Enabled, "not enabled on " + node.Text);
        failure = null;
        List<string> seen;
        try { seen = ExplorerHost.Answering(item.PerformClick, answers); }
        catch (InvalidOperationException) when (failure != null) { seen = null; }
        if (failure != null) throw new InvalidOperationException("an answer failed", failure);
        return seen;
    }

    static List<string> Choose(ExplorerHost host, TreeNode node, string handler, params Action<Form>[] answers) => Choose(host, node, host.Item(handler), answers);

    static ToolStripItem Lambda(ExplorerHost host, string field) => Field<ToolStripItem>(host.Explorer, field);

    static readonly Action<Form> Yes = ExplorerHost.Press("Yes"), No = ExplorerHost.Press("No"), OK = ExplorerHost.Press("OK");

    // the input dialog's property grid filled as the user types into it, then OK
    static Action<Form> Input<T>(Action<T> fill) => form =>
    {
        fill((T)((DialogInputForm)form).SelectedObject);
        OK(form);
    };

    static Action<Form> Ids(string ids) => Input<HelperContainerItemsSearch>(c => c.Ids = ids);

    // run once the answer that posts it has returned, so that the next answer takes what it opens; should it fail, its
    // form is closed and the failure kept for Choose
    static Exception failure;
    static void Later(Form form, Action act) => form.BeginInvoke((Action)(() =>
    {
        try { act(); }
        catch (Exception ex) { failure = ex; form.Close(); }
    }));

    // the answer to a dialog whose Load opens dialogs of its own (so it is seen, and answered, first): given once it is shown
    static Action<Form> Loaded(Action<Form> answer) => form => form.Shown += (sender, e) => Later(form, () => answer(form));

    // the modeless dialog a menu item showed last
    static T Shown<T>() where T : Form => Application.OpenForms.OfType<T>().Last();

    // the node reached by these texts (a list by its title, whatever its item count)
    static TreeNode Node(TreeView tree, params string[] texts)
    {
        TreeNodeCollection nodes = tree.Nodes;
        TreeNode node = null;
        foreach (string text in texts)
        {
            node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == text || n.Tag is SPList && n.Text.StartsWith(text + " ("))
                ?? throw new InvalidOperationException("no node '" + text + "' among: " + string.Join(", ", nodes.Cast<TreeNode>().Select(n => n.Text)));
            nodes = node.Nodes;
        }
        return node;
    }

    static void Raise(Control control, string method, EventArgs args) =>
        control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null).Invoke(control, new object[] { args });

    // a key pressed while the control has the focus, as the window procedure hands it on (the form may preview it)
    static void Key(Control control, Keys key)
    {
        object[] message = { Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero) };
        typeof(Control).GetMethod("ProcessKeyMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, message);
    }

    // a value typed into the property grid's row of that label, which raises the grid's value-changed event
    static void Type(PropertyGrid grid, string label, object value)
    {
        GridItem root = grid.SelectedGridItem;
        while (root.Parent != null) root = root.Parent;
        IEnumerable<GridItem> Rows(GridItem item) => item.GridItems.Cast<GridItem>().SelectMany(i => new[] { i }.Concat(Rows(i)));
        GridItem row = Rows(root).First(i => i.Label == label);
        object[] args = { value, null };
        Assert.True((bool)row.GetType().GetMethod("SetValue", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(row, args), (string)args[1]);
    }

    static SPWeb Web(string url = "http://moss/") => new SPSite(url).OpenWeb();

    static SPListItem[] Items(string list) => Web().Lists[list].Items.Cast<SPListItem>().Where(i => i.File == null).OrderBy(i => i.ID).ToArray();

    static string[] Titles(string list) => Items(list).Select(i => i.ID + " " + i.Title).ToArray();

    #region CAML dialog moves

    static void Pick(ComboBox fields, string internalName) =>
        fields.SelectedItem = fields.Items.Cast<WrapperClasses.FieldWrapper>().First(f => f.Field.InternalName == internalName);

    // picks the field, the comparison and the value, then presses Clause
    static void Clause(DialogCAMLQueryForm form, string field, string comparison, string value = "")
    {
        Pick(Field<ComboBox>(form, "cbFieldsQuery"), field);
        ComboBox comparisons = Field<ComboBox>(form, "cbComparison");
        comparisons.SelectedItem = comparisons.Items.Cast<string>().First(c => c.StartsWith("[:" + comparison + "]"));
        Field<ComboBox>(form, "cbValue").Text = value;
        Field<Button>(form, "btClause").PerformClick();
    }

    static void ViewFields(DialogCAMLQueryForm form, params string[] fields)
    {
        foreach (string field in fields)
        {
            Pick(Field<ComboBox>(form, "cbFieldsQuery"), field);
            Field<Button>(form, "btViewField").PerformClick();
        }
    }

    static DataTable Results(DialogCAMLQueryForm form) => (DataTable)Field<DataGridView>(form, "gridResults").DataSource;

    static string[] Column(DataTable table, string column) => table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray();

    // the query builder (run from another dialog or the Items node): a clause, then OK
    static Action<Form> Builder(string field, string comparison, string value, bool recursive = false) => form =>
    {
        var query = (DialogCAMLQueryForm)form;
        Clause(query, field, comparison, value);
        Field<CheckBox>(query, "cbRecursive").Checked = recursive;
        Field<Button>(query, "btOK").PerformClick();
    };

    #endregion

    // C12: a query run on the checked lists (a clause, view fields, F5) shows its rows, count and debug text; a linked
    // query joins its rows; as a builder on a list's Items node it lists the matching items
    [Fact]
    public void CamlQueryRunsOnTheCheckedListsJoinsALinkedQueryAndFillsAListsItemsNode()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            host.Node(At("Lists", Tasks)).Checked = true;
            host.Node(At("Lists", Milestones)).Checked = true;
            Choose(host, host.Node(At("Lists", Tasks)), "tsmQuery_Click");
            DialogCAMLQueryForm query = Shown<DialogCAMLQueryForm>();
            ComboBox lists = Field<ComboBox>(query, "cbLists");
            Assert.Equal(new[] { "Tasks", "Milestones" }, lists.Items.Cast<object>().Select(lists.GetItemText));

            Clause(query, "Priority", "Eq", "High");
            ViewFields(query, "Title", "Effort");
            ExplorerHost.Answering(() => Key(Field<TextBox>(query, "tbQuery"), Keys.F5));
            Assert.Equal(new[] { "Plan", "Review" }, Column(Results(query), "Title"));
            Assert.StartsWith("2 rows returned in ", Field<Label>(query, "lbResults").Text);
            string debug = Regex.Replace(Field<TextBox>(query, "tbQueryDebug").Text, @">\s+<", "><");
            Assert.Contains("Query: <Where><Eq><FieldRef Name=\"Priority\" /><Value Type=\"Choice\" >High</Value></Eq></Where>", debug);
            Assert.Contains("Lists: <Lists><List ID=\"" + Web().Lists["Tasks"].ID + "\" /></Lists>", debug);

            // the linked query: milestones whose task is one of these rows, with the task's title beside them, whichever
            // table is the parent
            Field<TabControl>(query, "tabControl").SelectedTab = Field<TabPage>(query, "tpLinkedQuery");
            CheckedListBox columns = Field<CheckedListBox>(query, "checkedlbColumns");
            columns.SetItemChecked(columns.Items.IndexOf("Title"), true);
            Field<TextBox>(query, "tbAliasTable").Text = "Task_";
            DialogCAMLQueryForm Linked(bool parent)
            {
                Field<CheckBox>(query, "cbParentTable").Checked = parent;
                Field<Button>(query, "btLinkedQuery").PerformClick();
                DialogCAMLQueryForm linked = Application.OpenForms.OfType<DialogCAMLQueryForm>().Single(f => f.LinkedQuery);
                Field<ComboBox>(linked, "cbLists").SelectedIndex = 1;
                ViewFields(linked, "Title");
                ListBox mapped = Field<ListBox>(linked, "listMappedDataSourceField");
                mapped.SelectedItem = mapped.Items.Cast<WrapperClasses.FieldWrapper>().First(f => f.Field.InternalName == "Task");
                Field<ListBox>(linked, "listDataSource").SelectedItem = "Title";
                Field<Button>(linked, "btAddField").PerformClick();
                return linked;
            }
            foreach (bool parent in new[] { true, false })
            {
                DialogCAMLQueryForm linked = Linked(parent);
                ExplorerHost.Answering(Field<Button>(linked, "btOK").PerformClick);
                DataTable joined = Results(linked);
                Assert.Equal(new[] { "Alpha Plan Plan", "Beta Review Review" }, joined.Rows.Cast<DataRow>().Select(r => r["Title"] + " " + r["Task"] + " " + r["Task_Title"]));
                linked.Close();
            }

            // OK pressed again while the linked query joins (here one finding nothing) starts no second run
            DialogCAMLQueryForm stopped = Linked(true);
            Clause(stopped, "Title", "Eq", "Nothing");
            Button ok = Field<Button>(stopped, "btOK");
            var messages = new List<string>();
            Assert.Single(ExplorerHost.Answering(() => { stopped.BeginInvoke((Action)ok.PerformClick); ok.PerformClick(); }, ExplorerHost.Say(messages)));
            Assert.Equal(new[] { "The query returned no results." }, messages);
            stopped.Close();
            query.Close();

            // as a builder on a list's Items node: the matching items become its nodes, a folder's too when recursive
            TreeNode items = host.Node(At("Lists", Tasks, "Items"));
            Choose(host, items, "tsmQuery_Click", Builder("Effort", "Gt", "4", recursive: true));
            Assert.Equal(new[] { 2, 3, 6 }, items.Nodes.Cast<TreeNode>().Select(n => ((SPListItem)n.Tag).ID));
        }
    }

    // C9: one item's text, number, date, yes/no and person saved with Update; items updated by typed IDs; items created
    // with sequential and random values (the fields picked after the hidden-fields option is toggled)
    [Fact]
    public void EditItemDialogSavesOneItemUpdatesItemsByIdsAndCreatesItems()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            TreeNode tasks = host.Node(At("Lists", Tasks));
            var messages = new List<string>();
            Action<Form> edit = form =>
            {
                foreach ((string field, string value) in new[] { ("Title", "Draft"), ("Effort", "7"), ("Due", "2008-04-01 10:30"), ("Done", "True"), ("Owner", @"MOSS\jdoe") })
                {
                    Pick(Field<ComboBox>(form, "cmbFields"), field);
                    Field<TextBox>(form, "txtValue").Text = value;
                    Field<Button>(form, "btnAdd").PerformClick();
                }
                Field<RadioButton>(form, "rbUpdateVersion").Checked = true;
                Later(form, Field<Button>(form, "btnCommit").PerformClick);
            };
            Choose(host, tasks, Lambda(host, "th"), Input<HelperContainerBase>(c => c.Id = 2), edit, ExplorerHost.Say(messages));
            SPListItem written = Web().Lists["Tasks"].GetItemById(2);
            Assert.Equal(new object[] { "Draft", 7.0, new DateTime(2008, 4, 1, 10, 30, 0), true, @"1;#John Doe" },
                new[] { written["Title"], written["Effort"], written["Due"], written["Done"], written["Owner"] });

            Action<Form> effort = form =>
            {
                Pick(Field<ComboBox>(form, "cmbFields"), "Effort");
                Field<TextBox>(form, "txtValue").Text = "9";
                Field<Button>(form, "btnAdd").PerformClick();
                Later(form, Field<Button>(form, "btnCommit").PerformClick);
            };
            Choose(host, tasks, Lambda(host, "tp"), No, Ids("1, 3"), effort, ExplorerHost.Say(messages));
            Assert.Equal(new object[] { 9.0, 7.0, 9.0, 1.0 }, Items("Tasks").Take(4).Select(i => i["Effort"]));

            Action<Form> create = form =>
            {
                Field<TextBox>(form, "numRowLimit").Text = "3";
                Field<CheckBox>(form, "chbInvisibleFields").Checked = false;
                foreach ((string field, string value) in new[] { ("Title", "Task {seq}"), ("Effort", "{random}") })
                {
                    Pick(Field<ComboBox>(form, "cmbFields"), field);
                    Field<TextBox>(form, "txtValue").Text = value;
                    Field<Button>(form, "btnAdd").PerformClick();
                }
                Field<Button>(form, "btnCommit").PerformClick();
            };
            Choose(host, tasks, Lambda(host, "ti"), create);
            SPListItem[] created = Items("Tasks").Skip(5).ToArray();
            Assert.Equal(new[] { "7 Task 0", "8 Task 1", "9 Task 2" }, created.Select(i => i.ID + " " + i.Title));
            Assert.All(created, i => Assert.IsType<double>(i["Effort"]));
            Assert.Equal(new[] { "Item saved.", "2 item(s) modified." }, messages);
        }
    }

    // the move dialog's answer: the settings (which may open a folder), the target picked in its own explorer, the row
    // limit, then OK; its log kept
    static Action<Form> Target(string[] target, List<string> log, string rowLimit = "100", Action<Form> settings = null) => form =>
    {
        settings?.Invoke(form);
        TreeView tree = ExplorerHost.All<TreeView>(Field<SPSiteExplorer>(form, "siteExplorerP")).Single();
        tree.SelectedNode = Node(tree, target);
        Field<TextBox>(form, "tbRowLimit").Text = rowLimit;
        Later(form, () =>
        {
            Field<Button>(form, "btnOK").PerformClick();
            log.Add(Field<TextBox>(form, "tbMessages").Text);
            form.Close();
        });
    };

    // C10: items copied by a query, a page at a time, and items moved by typed IDs, into another list picked in the
    // dialog's explorer; the moved items take the next free IDs there
    [Fact]
    public void MoveAndCopyDialogsCopyItemsByAQueryAndMoveItemsByIdsIntoAnotherList()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            TreeNode tasks = host.Node(At("Lists", Tasks));
            string[] milestones = At("Lists", "Milestones");
            var log = new List<string>();
            var messages = new List<string>();

            // a copy of the low-priority tasks, one per page
            Choose(host, tasks, Lambda(host, "tq"), Loaded(Target(milestones, log, "1")), No, Builder("Priority", "Eq", "Low"), ExplorerHost.Say(messages));
            Assert.Equal(new[] { "1 Alpha", "2 Beta", "3 Write", "4 Print" }, Titles("Milestones"));

            Choose(host, tasks, "tsmiMoveItems_Click", Loaded(Target(milestones, log)), Yes, Ids("1,3"), ExplorerHost.Say(messages));
            Assert.Equal(new[] { "2 Write", "4 Print", "6 Ship" }, Titles("Tasks"));
            Assert.Equal(new[] { "1 Alpha", "2 Beta", "3 Write", "4 Print", "5 Plan", "6 Review" }, Titles("Milestones"));
            Assert.Equal(new[] { "2 item(s) processed, 0 failed.", "2 item(s) processed, 0 failed." }, messages);
            Assert.Equal(2, Regex.Matches(log[1], " -> /Lists/Milestones/" + Environment.NewLine).Count);
        }
    }

    // C20: a link to a web from the dialog's explorer, an item and a heading from the context menu, an edit, a rename, a
    // move up and a removal, each saved to the web
    [Fact]
    public void NavigationDialogAddsEditsRenamesMovesAndRemovesTheWebsLinks()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            Choose(host, host.Node(Home), "tsmNavigationManager_Click");
            var form = Shown<DialogManageNavigationForm>();
            TreeView navigation = Field<TreeView>(form, "treeView1");
            TreeView explorer = ExplorerHost.All<TreeView>(Field<SPSiteExplorer>(form, "spSiteExplorer1")).Single();
            Assert.Equal(new[] { "QuickLaunch", "TopNavigationBar" }, navigation.Nodes.Cast<TreeNode>().Select(n => n.Text));

            // a link to a web picked in the dialog's explorer, under the quick launch
            navigation.SelectedNode = navigation.Nodes["QuickLaunch"];
            explorer.SelectedNode = Node(explorer, Root, "Sites", "Home", "Sub Sites (1)", "Team");
            ExplorerHost.Answering(Field<Button>(form, "btnAddNode").PerformClick, Input<WrapperClasses.NavigationNodeWrapperClass>(n => Assert.Equal("http://moss/team", n.Url)));
            // an item and a heading from the context menu
            navigation.SelectedNode = navigation.Nodes["TopNavigationBar"];
            ExplorerHost.Answering(Field<ToolStripItem>(form, "toolStripMenuItem1").PerformClick,
                Input<WrapperClasses.NavigationNodeWrapperClass>(n => { n.Title = "Help"; n.Url = "/help.aspx"; }));
            navigation.SelectedNode = navigation.Nodes["QuickLaunch"];
            ExplorerHost.Answering(Field<ToolStripItem>(form, "toolStripMenuItem1").PerformClick,
                Input<WrapperClasses.NavigationNodeWrapperClass>(n => { n.Title = "Reports"; n.IsHeading = true; }));
            // an edit by a double click, a rename in place, a move up, a removal
            TreeNode tasks = navigation.Nodes.Find("2002", true).Single();
            ExplorerHost.Answering(() => Raise(navigation, "OnNodeMouseDoubleClick", new TreeNodeMouseClickEventArgs(tasks, MouseButtons.Left, 2, 0, 0)),
                Input<WrapperClasses.NavigationNodeWrapperClass>(n => { n.Title = "All Tasks"; n.TargetAudience = @"MOSS\readers"; }));
            Raise(navigation, "OnAfterLabelEdit", new NodeLabelEditEventArgs(navigation.Nodes.Find("2003", true).Single(), "Goals"));
            navigation.SelectedNode = navigation.Nodes.Find("2004", true).Single();
            Field<Button>(form, "btnMoveNodeUp").PerformClick();
            navigation.SelectedNode = navigation.Nodes.Find("2010", true).Single();
            Field<Button>(form, "btnRemoveNode").PerformClick();
            form.Close();

            SPNavigation saved = Web().Navigation;
            Assert.Equal(new[] { "Lists: All Tasks Requests Goals", "Team: ", "Reports: " },
                saved.QuickLaunch.Cast<SPNavigationNode>().Select(n => n.Title + ": " + string.Join(" ", n.Children.Cast<SPNavigationNode>().Select(c => c.Title))));
            Assert.Equal(new[] { "Help /help.aspx" }, saved.TopNavigationBar.Cast<SPNavigationNode>().Select(n => n.Title + " " + n.Url));
            Assert.Equal("Heading", saved.QuickLaunch[2].Properties["NavigationNodeType"]);
            Assert.Equal(@"SPT_AudienceClaimType#MOSS\readers#SPT_AudienceCompilationType#AS001", saved.GetNodeById(2002).Properties["Microsoft.SharePoint.Navigation.NodeAudience"]);
        }
    }

    // C7: the options dialog allows updates; then a content type's description changed in its properties is saved,
    // with its children
    [Fact]
    public void OptionsAllowUpdatesAndThePropertiesDialogSavesAContentType()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            Action<Form> allow = form =>
            {
                Type(ExplorerHost.All<PropertyGrid>(form).Single(), "AllowUpdateProperties", true);
                Field<Button>(form, "updateButton").PerformClick();
            };
            Choose(host, host.Node(At("Lists", Tasks)), Lambda(host, "sv"), allow);

            Choose(host, host.Node(Root, "Content Types", "Dialog Types", "Order"), Lambda(host, "sp"));
            var properties = Shown<DialogShowItemPropertiesForm>();
            Assert.True(Field<Button>(properties, "updateButton").Enabled);
            Type(ExplorerHost.All<PropertyGrid>(properties).Single(), "Description", "Orders");
            Type(ExplorerHost.All<PropertyGrid>(properties).Single(), "Description", "Orders of goods");
            Assert.Equal("Orders of goods", properties.ChangedProperties["Description"].NewValue);
            ExplorerHost.Answering(Field<Button>(properties, "updateButton").PerformClick, Yes);

            SPContentTypeCollection types = Web().ContentTypes;
            SPContentType order = types.Cast<SPContentType>().Single(ct => ct.Name == "Order");
            Assert.Equal("Orders of goods", order.Description);
            Assert.Equal(0, order.XmlDocuments.Count);
            // updated with its children, which now hold its columns
            Assert.Equal(new[] { "Title", "Region" }, types.Cast<SPContentType>().Single(ct => ct.Name == "Rush Order").Fields.Cast<SPField>().Select(f => f.InternalName));
        }
    }

    // C17: the dialog lists each association of the content type with its running instances
    [Fact]
    public void WorkflowAssociationsOfAContentTypeAreListedWithTheirRunningInstances()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            object[] listed = null;
            Choose(host, host.Node(Root, "Content Types", "Dialog Types", "Order"), "tsmAssociations_Click",
                form => { listed = ExplorerHost.All<ListBox>(form).Single().Items.Cast<object>().ToArray(); form.Close(); });
            Assert.Equal(new[] { "Order Approval 1", "Order Archive 0" },
                listed.Select(a => a.GetType().GetProperty("Name").GetValue(a) + " " + a.GetType().GetProperty("RunningInstances").GetValue(a)));
        }
    }

    // C13: a content type by its ID, a column by its ID, each shown in a message
    [Fact]
    public void ContentTypeAndColumnAreFoundByTheirIds()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            var messages = new List<string>();
            Choose(host, host.Node(Root, "Content Types"), "tsmiGetContentTypeById_Click",
                Input<HelperContainerBase>(c => c.Title = "0x01008E2D1B3F4C6A4E8B8C3F000000000A01"), ExplorerHost.Say(messages));
            Choose(host, host.Node(Root, "Columns"), "tsmiGetFieldById_Click",
                Input<HelperContainerBase>(c => c.UniqueId = new Guid("8e2d1b3f-4c6a-4e8b-8c3f-000000000501")), ExplorerHost.Say(messages));
            Assert.Equal(new[] { "Name: Order\r\nGroup: Dialog Types", "Title: Sales Region\r\nInternalName: Region\r\nGroup: Dialog Columns" }, messages);
        }
    }

    #region rules

    // each comparison of the clause builder: the clause it puts inside Where, and the items the list query then finds
    [Fact]
    public void EachComparisonBuildsItsClauseInsideWhereAndTheQueryFindsItsItems()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            Choose(host, host.Node(At("Lists", Tasks)), "tsmQuery_Click");
            DialogCAMLQueryForm query = Shown<DialogCAMLQueryForm>();
            Field<CheckBox>(query, "cbSiteDataQuery").Checked = false;
            ViewFields(query, "ID");
            TextBox text = Field<TextBox>(query, "tbQuery");
            string blank = text.Text;
            foreach ((string field, string comparison, string value, string clause, int[] ids) in new[] {
                ("Effort", "Eq", "5", "<Eq><FieldRef Name=\"Effort\" /><Value Type=\"Number\" >5</Value></Eq>", new[] { 2 }),
                ("Effort", "Neq", "5", "<Neq><FieldRef Name=\"Effort\" /><Value Type=\"Number\" >5</Value></Neq>", new[] { 1, 3, 4, 5 }),
                ("Effort", "Gt", "5", "<Gt><FieldRef Name=\"Effort\" /><Value Type=\"Number\" >5</Value></Gt>", new[] { 3 }),
                ("Effort", "Geq", "5", "<Geq><FieldRef Name=\"Effort\" /><Value Type=\"Number\" >5</Value></Geq>", new[] { 2, 3 }),
                ("Effort", "Lt", "3", "<Lt><FieldRef Name=\"Effort\" /><Value Type=\"Number\" >3</Value></Lt>", new[] { 4 }),
                ("Effort", "Leq", "3", "<Leq><FieldRef Name=\"Effort\" /><Value Type=\"Number\" >3</Value></Leq>", new[] { 1, 4 }),
                ("Title", "BeginsWith", "Pr", "<BeginsWith><FieldRef Name=\"Title\" /><Value Type=\"Text\" >Pr</Value></BeginsWith>", new[] { 4 }),
                ("Title", "Contains", "i", "<Contains><FieldRef Name=\"Title\" /><Value Type=\"Text\" >i</Value></Contains>", new[] { 2, 3, 4 }),
                ("Due", "IsNull", "", "<IsNull><FieldRef Name=\"Due\" /></IsNull>", new[] { 4, 5 }),
                ("Due", "IsNotNull", "", "<IsNotNull><FieldRef Name=\"Due\" /></IsNotNull>", new[] { 1, 2, 3 }),
                ("Due", "Lt", "2008-03-05", "<Lt><FieldRef Name=\"Due\" /><Value Type=\"DateTime\" IncludeTimeValue=\"TRUE\">2008-03-05T00:00:00Z</Value></Lt>", new[] { 1 }),
                ("Priority", "Eq", "Low", "<Eq><FieldRef Name=\"Priority\" /><Value Type=\"Choice\" >Low</Value></Eq>", new[] { 2, 4 }) })
            {
                text.Text = blank;
                Clause(query, field, comparison, value);
                Assert.Equal("<Query><Where>" + clause + "</Where></Query>", Regex.Replace(text.Text, @">\s+<", "><"));
                Field<Button>(query, "btOK").PerformClick();
                Assert.Equal(ids, Column(Results(query), "ID").Select(int.Parse));
            }
            query.Close();
        }
    }

    // F5 runs the query from any of the form's controls, once (a query finding nothing says so once)
    [Fact]
    public void F5RunsTheQueryOnceFromAnyControl()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            Choose(host, host.Node(At("Lists", Tasks)), "tsmQuery_Click");
            DialogCAMLQueryForm query = Shown<DialogCAMLQueryForm>();
            Clause(query, "Title", "Eq", "Nothing");
            var messages = new List<string>();
            foreach (string control in new[] { "tbQuery", "cbFieldsQuery" })
                Assert.Single(ExplorerHost.Answering(() => Key(Field<Control>(query, control), Keys.F5), ExplorerHost.Say(messages)));
            Assert.Equal(new[] { "The query returned no results.", "The query returned no results." }, messages);
            query.Close();
        }
    }

    // on a web the query reads the chosen list type (its template) in the web alone, or in the web and its sub-webs
    [Fact]
    public void AWebsQueryReadsTheChosenListTypeInTheChosenWebs()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            Choose(host, host.Node(Home), "tsmQuery_Click");
            DialogCAMLQueryForm query = Shown<DialogCAMLQueryForm>();
            Assert.Equal("Home", Field<ComboBox>(query, "cbWeb").Text);
            Field<ComboBox>(query, "cbLists").SelectedItem = "Tasks";
            ViewFields(query, "Title");
            ComboBox scope = Field<ComboBox>(query, "cbWebScope");
            foreach ((int index, string webs, int lists) in new[] { (0, "", 1), (1, "<Webs Scope=\"Recursive\" />", 2) })
            {
                scope.SelectedIndex = index;
                Field<Button>(query, "btOK").PerformClick();
                Assert.Equal(lists, Column(Results(query), "ListId").Distinct().Count());
                string debug = Field<TextBox>(query, "tbQueryDebug").Text;
                Assert.Contains("Lists: <Lists ServerTemplate=\"107\" />", debug);
                Assert.Contains("Webs: " + webs + Environment.NewLine, debug);
            }
            query.Close();
        }
    }

    // the Items node of a folder offers no query: the query handler reads its list from the node's parent
    [Fact]
    public void QueryIsNotOfferedOnAFoldersItemsNode()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            TreeNode folders = host.Node(At("Lists", Tasks, "Folders"));
            host.DoubleClick(folders);
            host.RightClick(folders.Nodes.Cast<TreeNode>().Single(n => n.Text == "ntagi: 1842911773"));
            Assert.False(host.Item("tsmQuery_Click").Enabled);
        }
    }

    // a document checked out by the edit is checked in again, then approved; a list item, which has no file, is approved
    // too
    [Fact]
    public void EditChecksADocumentOutAndInAndApprovesDocumentsAndListItems()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            var messages = new List<string>();
            Action<Form> Edit(bool checkOut) => form =>
            {
                Pick(Field<ComboBox>(form, "cmbFields"), "Title");
                Field<TextBox>(form, "txtValue").Text = "Edited";
                Field<Button>(form, "btnAdd").PerformClick();
                Field<CheckBox>(form, "chbCheckOut").Checked = checkOut;
                Field<ComboBox>(form, "cmbCheckInType").SelectedItem = "Major";
                Later(form, Field<Button>(form, "btnCommit").PerformClick);
            };
            Choose(host, host.Node(At("Document Libraries", "Docs (2 )")), Lambda(host, "th"), Input<HelperContainerBase>(c => c.Id = 1), Edit(true), ExplorerHost.Say(messages));
            Choose(host, host.Node(At("Lists", "Requests (1 )")), Lambda(host, "th"), Input<HelperContainerBase>(c => c.Id = 1), Edit(false), ExplorerHost.Say(messages));

            Assert.Equal(new[] { "Item saved.", "Item saved." }, messages);
            SPListItem document = Web().Lists["Docs"].GetItemById(1), request = Web().Lists["Requests"].GetItemById(1);
            Assert.Equal(SPFile.SPCheckOutStatus.None, document.File.CheckOutStatus);
            Assert.Equal(new[] { "Edited", "Edited" }, new[] { document.Title, request.Title });
            Assert.Equal(new[] { SPModerationStatusType.Approved, SPModerationStatusType.Approved }, new[] { document.ModerationInformation.Status, request.ModerationInformation.Status });
        }
    }

    // a batch update by a query, page by page: each value written as the batch XML carries it (a date in ISO 8601, a
    // yes/no as 1, text escaped); approval asked for on a list without moderation is skipped
    [Fact]
    public void BatchUpdateByAQueryWritesEachPageThroughProcessBatchData()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            var messages = new List<string>();
            Action<Form> batch = form =>
            {
                Field<CheckBox>(form, "chbUpdByPartionsCondition").Checked = true;
                Field<TextBox>(form, "numRowLimit").Text = "1";
                Field<CheckBox>(form, "chbApproveAll").Checked = true;
                foreach ((string field, string value) in new[] { ("Title", "a<b & c"), ("Due", "2008-05-01 08:00"), ("Done", "True"), ("Effort", "4") })
                {
                    Pick(Field<ComboBox>(form, "cmbFields"), field);
                    Field<TextBox>(form, "txtValue").Text = value;
                    Field<Button>(form, "btnAdd").PerformClick();
                }
                Later(form, Field<Button>(form, "btnCommit").PerformClick);
            };
            Choose(host, host.Node(At("Lists", Tasks)), Lambda(host, "tp"), Yes, Loaded(batch), Builder("Priority", "Eq", "Low"), ExplorerHost.Say(messages));

            Assert.Equal(new[] { "2 item(s) modified." }, messages);
            Assert.Equal(new[] { "1 Plan", "2 a<b & c", "3 Review", "4 a<b & c", "6 Ship" }, Titles("Tasks"));
            foreach (SPListItem item in Items("Tasks").Where(i => i.Title == "a<b & c"))
                Assert.Equal(new object[] { new DateTime(2008, 5, 1, 8, 0, 0), true, 4.0 }, new[] { ((DateTime)item["Due"]).ToUniversalTime(), item["Done"], item["Effort"] });
        }
    }

    // documents copied by a query into another library, the copies (not the documents) saved again with the chosen
    // update; list items moved by typed IDs (one a line) into a folder of their list, saved again too; a single ID
    // without a separator is refused
    [Fact]
    public void CopyOfDocumentsIntoALibraryMoveIntoAFolderAndASingleIdRefused()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            var log = new List<string>();
            var messages = new List<string>();
            Action<Form> saveAgain = form =>
            {
                Field<CheckBox>(form, "isSystemUpdate").Checked = true;
                Field<RadioButton>(form, "rbtnUpdateItem").Checked = true;
            };
            Choose(host, host.Node(At("Document Libraries", "Docs (2 )")), Lambda(host, "tq"),
                Loaded(Target(At("Document Libraries", "Archive"), log, settings: saveAgain)), No, Builder("Title", "IsNotNull", ""), ExplorerHost.Say(messages));
            Assert.Equal(new[] { "a.doc True", "b.doc True" }, Web().Lists["Archive"].Items.Cast<SPListItem>().Select(i => i.Name + " " + (i["Modified"] != null)).OrderBy(n => n));
            Assert.Equal(new object[] { null, null }, Web().Lists["Docs"].Items.Cast<SPListItem>().Select(i => i["Modified"]));

            Action<Form> update = form =>
            {
                OpenTaskFolders(form);
                saveAgain(form);
            };
            Choose(host, host.Node(At("Lists", Tasks)), "tsmiMoveItems_Click",
                Loaded(Target(At("Lists", "Tasks", "Folders", "Later (Lists/Tasks/Later)"), log, settings: update)), Yes, Ids("2\n4"), ExplorerHost.Say(messages));
            Assert.Equal(new[] { "Lists/Tasks/1_.000", "Lists/Tasks/3_.000", "Lists/Tasks/Later/2_.000", "Lists/Tasks/Later/4_.000", "Lists/Tasks/Later/6_.000" },
                Items("Tasks").Select(i => i.Url).OrderBy(u => u));
            Assert.Equal(new[] { true, true, false }, Items("Tasks").Where(i => i.Url.Contains("/Later/")).Select(i => i["Modified"] != null));

            Choose(host, host.Node(At("Lists", Tasks)), "tsmiMoveItems_Click", Loaded(form => form.Close()), Yes, Ids("2"), ExplorerHost.Say(messages));
            Assert.Equal(new[] { "2 item(s) processed, 0 failed.", "2 item(s) processed, 0 failed.", "Item IDs must be separated by commas or new lines." }, messages);
        }
    }

    // the move dialog's explorer shows the folders of Tasks (a double click expands their node)
    static void OpenTaskFolders(Form form)
    {
        TreeView tree = ExplorerHost.All<TreeView>(Field<SPSiteExplorer>(form, "siteExplorerP")).Single();
        Raise(tree, "OnNodeMouseDoubleClick", new TreeNodeMouseClickEventArgs(Node(tree, At("Lists", "Tasks", "Folders")), MouseButtons.Left, 2, 0, 0));
    }

    // list items copied by typed IDs into a folder land in that folder, not in the list's root
    [Fact]
    public void CopyOfListItemsIntoAFolderLandsInTheFolder()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            var log = new List<string>();
            Choose(host, host.Node(At("Lists", Tasks)), Lambda(host, "tq"),
                Loaded(Target(At("Lists", "Tasks", "Folders", "Later (Lists/Tasks/Later)"), log, settings: OpenTaskFolders)), Yes, Ids("1,3"), ExplorerHost.Say(new List<string>()));
            Assert.Equal(new[] { "7 Plan Lists/Tasks/Later/7_.000", "8 Review Lists/Tasks/Later/8_.000" }, Items("Tasks").Where(i => i.ID > 6).Select(i => i.ID + " " + i.Title + " " + i.Url));
            Assert.Contains(" -> /Lists/Tasks/Later/", log[0]);
        }
    }

    // a rename left unchanged (the tree hands on no label) keeps the title; a node with children is not removed; the
    // second node moved up becomes the first
    [Fact]
    public void NavigationKeepsAnUnchangedTitleAndANodeWithChildrenAndMovesTheSecondNodeFirst()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            Choose(host, host.Node(Home), "tsmNavigationManager_Click");
            var form = Shown<DialogManageNavigationForm>();
            TreeView navigation = Field<TreeView>(form, "treeView1");
            Raise(navigation, "OnAfterLabelEdit", new NodeLabelEditEventArgs(navigation.Nodes.Find("2003", true).Single(), null));
            navigation.SelectedNode = navigation.Nodes.Find("2001", true).Single();
            var messages = new List<string>();
            ExplorerHost.Answering(Field<Button>(form, "btnRemoveNode").PerformClick, ExplorerHost.Say(messages));
            navigation.SelectedNode = navigation.Nodes.Find("2003", true).Single();
            Field<Button>(form, "btnMoveNodeUp").PerformClick();
            form.Close();

            Assert.Equal(new[] { "Please remove child nodes first" }, messages);
            Assert.Equal(new[] { "Milestones", "Tasks", "Requests" }, Web().Navigation.GetNodeById(2001).Children.Cast<SPNavigationNode>().Select(n => n.Title));
        }
    }

    // the add button with nothing picked in the dialog's explorer adds nothing and asks nothing
    [Fact]
    public void NavigationAddWithNothingPickedInTheExplorerAddsNothing()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            Choose(host, host.Node(Home), "tsmNavigationManager_Click");
            var form = Shown<DialogManageNavigationForm>();
            TreeView navigation = Field<TreeView>(form, "treeView1");
            ExplorerHost.All<TreeView>(Field<SPSiteExplorer>(form, "spSiteExplorer1")).Single().SelectedNode = null;
            navigation.SelectedNode = navigation.Nodes["QuickLaunch"];
            Assert.Empty(ExplorerHost.Answering(Field<Button>(form, "btnAddNode").PerformClick));
            form.Close();

            Assert.Equal(new[] { "Lists" }, Web().Navigation.QuickLaunch.Cast<SPNavigationNode>().Select(n => n.Title));
        }
    }

    // a site column's properties reach the lists' copies when the user says so; a workflow association's reach the
    // content types made from its own
    [Fact]
    public void PropertiesOfAColumnAndOfAWorkflowAssociationAreSavedThroughTheirHandlers()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            host.Explorer.AllowUpdateProperties = true;
            void Save(TreeNode node, string label, string value)
            {
                Choose(host, node, Lambda(host, "sp"));
                var properties = Shown<DialogShowItemPropertiesForm>();
                Type(ExplorerHost.All<PropertyGrid>(properties).Single(), label, value);
                ExplorerHost.Answering(Field<Button>(properties, "updateButton").PerformClick, Yes);
            }
            Save(host.Node(Root, "Columns", "Dialog Columns", "Sales Region (Region)"), "Title", "Area");
            TreeNode associations = host.Node(Root, "Content Types", "Dialog Types", "Order", "Workflow Associations");
            host.DoubleClick(associations);
            Save(associations.Nodes[1], "Name", "Order Storage");

            Assert.Equal("Area", Web().Lists["Milestones"].Fields.GetFieldByInternalName("Region").Title);
            Assert.Contains("Order Storage", Web().ContentTypes.Cast<SPContentType>().Single(ct => ct.Name == "Rush Order").WorkflowAssociations.Cast<Microsoft.SharePoint.Workflow.SPWorkflowAssociation>().Select(a => a.Name));
        }
    }

    // the properties dialog is modeless: a column's change is saved on that column after another node was selected
    [Fact]
    public void PropertiesSaveTheirOwnObjectAfterTheSelectionMoved()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            host.Explorer.AllowUpdateProperties = true;
            Choose(host, host.Node(Root, "Columns", "Dialog Columns", "Sales Region (Region)"), Lambda(host, "sp"));
            var properties = Shown<DialogShowItemPropertiesForm>();
            host.Click(host.Node(Root, "Content Types", "Dialog Types", "Order"));
            Type(ExplorerHost.All<PropertyGrid>(properties).Single(), "Title", "Area");
            var messages = new List<string>();
            ExplorerHost.Answering(Field<Button>(properties, "updateButton").PerformClick, ExplorerHost.Say(messages, "Yes"));

            Assert.Equal(new[] { "Do you want to also update all the subitems to adopt the change of properties?" }, messages);
            Assert.Equal("Area", Web().Lists["Milestones"].Fields.GetFieldByInternalName("Region").Title);
        }
    }

    // a column by its display name or else its internal name; unknown IDs say so
    [Fact]
    public void ColumnIsFoundByDisplayOrInternalNameAndUnknownIdsSaySo()
    {
        using (var host = new ExplorerHost("dialogs-farm.xml"))
        {
            var messages = new List<string>();
            foreach (string title in new[] { "Sales Region", "Region", "Nothing" })
                Choose(host, host.Node(Root, "Columns"), "tsmiGetFieldById_Click", Input<HelperContainerBase>(c => c.Title = title), ExplorerHost.Say(messages));
            Choose(host, host.Node(Root, "Content Types"), "tsmiGetContentTypeById_Click", Input<HelperContainerBase>(c => c.Title = "0x0199"), ExplorerHost.Say(messages));
            string region = "Title: Sales Region\r\nInternalName: Region\r\nGroup: Dialog Columns";
            Assert.Equal(new[] { region, region, "ntagi: 1842919491", "ntagi: 1842919838" }, messages);
        }
    }

    #endregion
}
