/*
 * Drives the explorer control through ExplorerHost on the farm in tree-farm.xml and checks the
 * tree it builds. The checks cover which object each node carries in its Tag, what a refresh, the
 * address box and double clicks add, and which context-menu items a right click leaves available
 * and enabled. Helpers turn caption paths into node lookups: At for paths below the home web,
 * Application for paths below the web application. Other helpers read child captions, raise KeyUp
 * through reflection, and reach menu items that have no named handler by their non-public field.
 * MenuOn reports the pickable items under sorted names, so each case compares against a Set built
 * the same way. The later tests walk the double-click handler and the context menu one kind of
 * node at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using MOSSControls;
using Xunit;

// The explorer's tree (issues 4 and 5) on tests/data/tree-farm.xml: the tree a refresh builds and the address box (C1),
// double clicks that expand a node (C2), the context menu, the host's events, copying and check boxes (C3), the farm
// tree (C18), a sub-site node, the properties dialog and the files size report (C22); then the branches of the double
// click handler and of the context menu.
public class TreeTests
{
    const string Root = "http://moss";
    /// <summary>
    /// The captions from the root node through the Sites folder down to the home web; At appends
    /// further captions to this path.
    /// </summary>
    static readonly string[] Home = { Root, "Sites", "Tree Home" };

    // context menu items that run lambdas of the control's constructor, by their field
    const string ImportPreview = "sl", Import = "sm", Export = "sn", ExportToFile = "so", ItemProperties = "sp", Options = "sv",
        ExportItemById = "sq", DeleteItemById = "tj", EditItemById = "th", BatchUpdate = "tp", BatchCreate = "ti", CopyItems = "tq";

    static string[] At(params string[] path) => Home.Concat(path).ToArray();

    /// <summary>
    /// The port-80 web application's node hangs directly under the root node, so its paths start
    /// with these two captions.
    /// </summary>
    static string[] Application(params string[] path) => new[] { Root, "Web Application (SharePoint - 80)" }.Concat(path).ToArray();

    /// <summary>
    /// Matches the caption exactly; First throws when no child has it, so a missing node fails the
    /// test at the lookup.
    /// </summary>
    static TreeNode Child(TreeNode node, string text) => node.Nodes.Cast<TreeNode>().First(n => n.Text == text);

    static string[] Texts(TreeNode node) => node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

    /// <summary>
    /// OnKeyUp is protected, so it is invoked through reflection to raise KeyUp on the control as
    /// if the key had just been released.
    /// </summary>
    static void KeyUp(Control control, Keys keys) =>
        typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(keys) });

    /// <summary>
    /// Reads a non-public instance field of the explorer by name and casts it to a ToolStripItem.
    /// </summary>
    static ToolStripItem Field(ExplorerHost host, string name) =>
        (ToolStripItem)typeof(SPSiteExplorer).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Explorer);

    /// <summary>
    /// host.Item finds an item by one of these handler names, and MenuOn then reports that item
    /// under the handler name instead of its field name.
    /// </summary>
    static readonly string[] NamedHandlers = { "tsmQuery_Click", "tsmiSPWebs_Click", "tsmiGetContentTypeById_Click", "tsmiGetFieldById_Click",
        "tsmEmptyRecycleBin_Click", "tsmRecycleAll_Click", "tsmAddJobDefinition_Click", "tsmDeleteJobDefinition_Click", "tsmRunJobDefinition_Click",
        "tsmAddEventHandler_Click", "tsmRemoveEventHandler_Click", "tsmAssociations_Click", "tsmSearchUser_Click", "tsmItemSecurity_MouseUp",
        "AddtsmItemSecurity_Click", "tsmNavigationManager_Click", "tsmFeatures_Click", "tsmRemoveFeature_Click", "AddSubSiteMenuItem_Click",
        "PropertiesMenuItem_Click", "CalculateFilesSizeMenuItem_Click", "tsmiMoveItems_Click" };

    // the context menu's items a user can pick now: by their handler, or by their field when they run a lambda
    static string[] MenuOn(ExplorerHost host)
    {
        ContextMenuStrip menu = host.Tree.ContextMenuStrip;
        // Fails at once if the tree has no context menu attached.
        Assert.NotNull(menu);
        // Maps each named item back to its handler; ToDictionary throws if two handler names yield
        // the same item.
        Dictionary<ToolStripItem, string> named = NamedHandlers.ToDictionary(host.Item, handler => handler);
        // Walks every non-public instance field of the explorer and keeps the menu items owned by
        // this menu that are both Available and Enabled. The as cast drops separators and other
        // non-menu items. Each item is named by its handler when it has one and by its field
        // otherwise, and the names are sorted so that field order does not matter.
        return typeof(SPSiteExplorer).GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .Select(f => new { f.Name, Item = f.GetValue(host.Explorer) as ToolStripMenuItem })
            .Where(x => x.Item != null && x.Item.Owner == menu && x.Item.Available && x.Item.Enabled)
            .Select(x => named.TryGetValue(x.Item, out string handler) ? handler : x.Name)
            .OrderBy(name => name).ToArray();
    }

    /// <summary>
    /// Uses the same default string ordering as MenuOn, so an expected set and the actual list line
    /// up element by element.
    /// </summary>
    static string[] Set(params string[] names) => names.OrderBy(name => name).ToArray();

    static void Expands(ExplorerHost host, string[] path, string child)
    {
        TreeNode node = host.Node(path);
        host.DoubleClick(node);
        Assert.Contains(child, Texts(node));
    }

    // the grid the files size report shows (modeless), closed after reading
    static string[] Report()
    {
        // Takes the most recently opened GridForm, because the report is modeless and is not
        // returned by the call. The DataView is taken before Close and read after it, and each row
        // becomes "path size".
        GridForm form = System.Windows.Forms.Application.OpenForms.OfType<GridForm>().Last();
        DataView view = (DataView)form.Grid.DataSource;
        form.Close();
        return view.Cast<DataRowView>().Select(row => row["ListDisplayPath"] + " " + row["SizeLiteral"]).ToArray();
    }

    [Fact]
    public void RefreshFindsTheWebsListsContentTypesAndColumnsWhereTheCodePutsThem()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // A refresh has already built the tree: each node's Tag holds its SharePoint object,
            // so the cast and the title check confirm what sits where. List and library captions
            // carry their item count, as in Chores (3 ).
            Assert.Equal("Tree Home", ((SPWeb)host.Node(Home).Tag).Title);
            Assert.Equal("Chores", ((SPList)host.Node(At("Lists", "Chores (3 )")).Tag).Title);
            Assert.Equal("Papers", ((SPDocumentLibrary)host.Node(At("Document Libraries", "Papers (3 )")).Tag).Title);
            Assert.Equal("Garden", ((SPWeb)host.Node(At("Sub Sites (1)", "Garden")).Tag).Title);
            Assert.Equal("Tree Item", ((SPContentType)host.Node(Root, "Content Types", "Tree Content Types", "Tree Item").Tag).Name);
            Assert.Equal("Colour", ((SPField)host.Node(Root, "Columns", "Tree Columns", "Colour (Colour)").Tag).InternalName);
            // Site collections appear by URL under the web application's Site Collections folder,
            // the root collection first.
            Assert.Equal(new[] { "http://moss", "http://moss/sites/club" }, Texts(host.Node(Application("Site Collections"))));
        }
    }

    [Fact]
    public void GoButtonAndEnterInTheAddressBoxEachRefreshTheTree()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // Single throws unless the control holds exactly one TextBox and one Button, which
            // serve as the address box and Go.
            TextBox address = ExplorerHost.All<TextBox>(host.Explorer).Single();
            address.Text = "http://moss/sites/club";
            // Answering returns the dialogs it met, so an empty list means Go refreshed to the
            // club site without an error.
            Assert.Empty(ExplorerHost.Answering(() => ExplorerHost.All<Button>(host.Explorer).Single().PerformClick()));
            // The new root node is the club URL, and its first four children are the same folders
            // the home root gets.
            Assert.Equal(new[] { "Sites", "Content Types", "Columns", "Web Application (SharePoint - 80)" }, Texts(host.Node("http://moss/sites/club")).Take(4));
            Assert.Equal("Club", ((SPWeb)host.Node("http://moss/sites/club", "Sites", "Club").Tag).Title);

            address.Text = "http://moss/";
            // Return released in the address box refreshes the tree the same way Go does.
            ExplorerHost.Answering(() => KeyUp(address, Keys.Return));
            Assert.Equal("Tree Home", ((SPWeb)host.Node(Home).Tag).Title);
        }
    }

    // a host or port of no web application is refused with the refresh's error; the other web application's site opens
    [Fact]
    public void AddressOfNoWebApplicationShowsTheRefreshErrorAndAnotherPortOpensItsOwnSite()
    {
        using (var host = new ExplorerHost("tree-farm.xml", null))
        {
            // Neither URL opens; each refresh shows exactly one message, which begins with the
            // error text and the FileNotFoundException type.
            foreach (string url in new[] { "http://nosuchhost/", "http://moss:8080/" })
            {
                var messages = new List<string>();
                ExplorerHost.Answering(() => host.Explorer.RefreshTree(url), ExplorerHost.Say(messages));
                Assert.StartsWith("Error refreshing the tree: System.IO.FileNotFoundException", messages.Single());
            }
            // The site collection's own URL on port 8080 opens without any dialog.
            Assert.Empty(ExplorerHost.Answering(() => host.Explorer.RefreshTree("http://moss:8080/sites/archive")));
            Assert.Equal("Archive", ((SPWeb)host.Node("http://moss:8080/sites/archive", "Sites", "Archive").Tag).Title);
        }
    }

    [Fact]
    public void DoubleClickExpandsANode()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // The double click fills Items with one node per list item, each tagged with its
            // SPListItem, in list order.
            TreeNode items = host.Node(At("Lists", "Chores (3 )", "Items"));
            host.DoubleClick(items);
            Assert.Equal(new[] { "Sweep", "Mop" }, items.Nodes.Cast<TreeNode>().Select(n => ((SPListItem)n.Tag).Title));
        }
    }

    [Fact]
    public void RightClickEnablesTheItemsForTheNodesKindAndAnItemRunsItsOneAction()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // On a library the files size item is available, while Associations, which a content
            // type enables, is hidden.
            host.RightClick(host.Node(At("Document Libraries", "Papers (3 )")));
            Assert.True(host.Item("CalculateFilesSizeMenuItem_Click").Available);
            Assert.False(host.Item("tsmAssociations_Click").Available);

            // The size calculation opens no modal dialog. Its modeless grid lists the library,
            // then the web, then a total row with an empty path.
            List<string> dialogs = ExplorerHost.Answering(() => host.Menu("CalculateFilesSizeMenuItem_Click"));
            Assert.Empty(dialogs);
            Assert.Equal(new[] { "/Papers 3 KB", "/ 3 KB", " 3 KB" }, Report());
            // The list is still in place after the report.
            Assert.Equal("Papers", ((SPWeb)host.Node(Home).Tag).Lists["Papers"].Title);
        }
    }

    [Fact]
    public void HostEventsArriveWhenTheirCommentsSay()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            var events = new List<string>();
            host.Explorer.OnSiteRefreshBegin += (s, e) => events.Add("refresh begin " + e.SiteUrl);
            host.Explorer.OnSiteRefreshEnd += (s, e) => events.Add("refresh end " + e.SiteUrl);
            host.Explorer.OnWebSelected += (s, e) => events.Add("web selected " + e.WebTitle);
            host.Explorer.OnTreeviewNodeMouseClick += (s, e) => events.Add("click " + e.Node.Text);
            host.Explorer.OnTreeviewNodeDoubleClicked += (s, e) => events.Add("double click " + e.Node.Text);
            host.Explorer.OnContentTypeDoubleClicked += (s, e) => events.Add("content type " + e.ContentTypeName + " " + e.SiteUrl);

            // RefreshTree is called directly here, so its begin and end events are seen with the
            // URL it was given.
            ExplorerHost.Answering(() => host.Explorer.RefreshTree("http://moss/"));
            host.Click(host.Node(Home));
            host.DoubleClick(host.Node(Root, "Content Types", "Tree Content Types", "Tree Item"));

            // In this order: the refresh reports begin and end; clicking the web reports web
            // selected before the click; the double click on a content type also raises a click,
            // then the content type event with its site URL, then the double-click event.
            Assert.Equal(new[] { "refresh begin http://moss/", "refresh end http://moss/", "web selected Tree Home", "click Tree Home",
                "click Tree Item", "content type Tree Item http://moss/", "double click Tree Item" }, events);
        }
    }

    [Fact]
    public void CtrlCCopiesTheSelectedNodesText()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            host.Click(host.Node(At("Lists", "Chores (3 )")));
            // Ctrl+C on key up puts the selected node's whole caption, item count included, on the
            // clipboard.
            KeyUp(host.Tree, Keys.Control | Keys.C);
            Assert.Equal("Chores (3 )", Clipboard.GetText());
        }
    }

    [Fact]
    public void CheckBoxesHoldOneKindOfNode()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            TreeNode list = host.Node(At("Lists", "Chores (3 )")), library = host.Node(At("Document Libraries", "Papers (3 )")), web = host.Node(Home);
            // The first checked node fixes the kind: after the list, the web stays unchecked while
            // the library is accepted.
            list.Checked = true;
            web.Checked = true;
            library.Checked = true;
            Assert.Equal(new[] { true, false, true }, new[] { list.Checked, web.Checked, library.Checked });

            // once no node is checked, the next one sets the kind afresh
            list.Checked = library.Checked = false;
            // With nothing checked, the web now fixes the kind, so the list is the one that stays
            // unchecked.
            web.Checked = true;
            list.Checked = true;
            Assert.Equal(new[] { false, true }, new[] { list.Checked, web.Checked });
        }
    }

    [Fact]
    public void FarmTreeShowsEveryWebApplicationAndItsSiteCollections()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // The farm tree replaces the site tree with one root per web application, each tagged
            // with its SPWebApplication. Under each root there is one node per site collection,
            // tagged with its root web.
            host.Menu("tsmRefresh_Click");
            Assert.Equal(new[] { "SharePoint - 80", "SharePoint - 8080" }, host.Tree.Nodes.Cast<TreeNode>().Select(n => ((SPWebApplication)n.Tag).Name));
            Assert.Equal(new[] { "Tree Home", "Club" }, host.Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => ((SPWeb)n.Tag).Title));
            Assert.Equal(new[] { "Archive" }, host.Tree.Nodes[1].Nodes.Cast<TreeNode>().Select(n => ((SPWeb)n.Tag).Title));
        }
    }

    [Fact]
    public void AddSubSiteAddsTheNamedWebUnderTheSubSitesFolder()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // Garden's own Sub Sites folder starts with no children.
            TreeNode subSites = host.Node(At("Sub Sites (1)", "Garden", "Sub Sites (1)"));
            Assert.Empty(Texts(subSites));
            host.RightClick(subSites);
            // Only the title is filled in, yet the web created under the folder ends up with the
            // Name beds.
            host.Menu("AddSubSiteMenuItem_Click", form =>
            {
                ((HelperContainerBase)((DialogInputForm)form).SelectedObject).Title = "Flower Beds";
                ExplorerHost.Press("OK")(form);
            });
            Assert.Equal("beds", ((SPWeb)Child(subSites, "Flower Beds").Tag).Name);
        }
    }

    [Fact]
    public void PropertiesShowsTheSelectedWebInTheDialog()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            TreeNode web = host.Node(Home);
            object shown = null;
            host.RightClick(web);
            // The answer records the object shown by the dialog's single PropertyGrid and closes
            // the form, so that the modal call returns.
            host.Menu("PropertiesMenuItem_Click", form => { shown = ExplorerHost.All<PropertyGrid>(form).Single().SelectedObject; form.Close(); });
            // The dialog shows the node's own Tag object, not a copy opened anew.
            Assert.Same(web.Tag, shown);
        }
    }

    [Fact]
    public void FilesSizeReportOfASiteCollectionGivesEachListWebAndTheTotal()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            var statuses = new List<string>();
            host.Explorer.OnStatusChanged += (s, e) => statuses.Add(e.Status);
            // For a site collection the report covers every web and list in it, largest first,
            // with the total row (empty path) on top. The root's 3.5 KB is Papers' 3 KB plus the
            // 512-byte masterpage catalog, and the total of 7.5 KB adds Garden's 4 KB.
            host.RightClick(host.Node(Application("Site Collections", "http://moss")));
            host.Menu("CalculateFilesSizeMenuItem_Click");
            Assert.Equal(new[] { " 7.5 KB", "/garden/Garden Papers 4 KB", "/garden 4 KB", "/ 3.5 KB", "/Papers 3 KB", "/_catalogs/masterpage 512" }, Report());
            // The last status raised once the report is done is Finished.
            Assert.Equal("Finished", statuses.Last());
        }
    }

    // the double click handler: each case on the marker its builder sets, and the default branch on the object

    [Fact]
    public void ListFoldersAndAListItemsFoldersExpand()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // Each list folder is expanded by a double click; each pair names one caption that its
            // children must include.
            foreach ((string folder, string child) in new[] {
                ("Forms", "All Chores - Lists/Chores/AllItems.aspx"),
                ("Event Handlers", "Reciever: Tree.ChoreAudit, Type: ItemUpdated, Sequence Number: 10001"),
                ("Content Types", "Item"),
                ("Columns", "Colour [Colour]"),
                ("Workflow Associations", "Name :Chore Approval,TaskListTitle: Chores,HistoryListTitle:Chores") })
                Expands(host, At("Lists", "Chores (3 )", folder), child);

            TreeNode items = host.Node(At("Lists", "Chores (3 )", "Items"));
            host.DoubleClick(items);
            // An item's first two children are its event handler and workflow folders, expanded
            // here in turn.
            TreeNode sweep = items.Nodes[0];
            host.DoubleClick(sweep.Nodes[0]);
            host.DoubleClick(sweep.Nodes[1]);
            Assert.Equal(new[] { "Reciever: Tree.ChoreAudit, Type: ItemUpdated, Sequence Number: 10001" }, Texts(sweep.Nodes[0]));
            Assert.Equal(new[] { "Name :Chore Approval,IsCompleted: False,IsLocked:False,InternalState:Running,HasNewEvents:False" }, Texts(sweep.Nodes[1]));
        }
    }

    [Fact]
    public void LibraryFoldersAFilesFoldersAndTheFolderPlaceholdersExpand()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // The same folders as a list's, plus Files and Folders, which only the library shows
            // here.
            foreach ((string folder, string child) in new[] {
                ("Files", "ID: 3, File Name: Notes.txt,Item URL:Papers/Notes.txt"),
                ("Forms", "All Items - Papers/Forms/AllItems.aspx"),
                ("Event Handlers", "Reciever: Tree.PaperAudit, Type: ItemAdded, Sequence Number: 10000"),
                ("Content Types", "Document"),
                ("Columns", "Title [Title]"),
                ("Folders", "Drafts (Papers/Drafts)") })
                Expands(host, At("Document Libraries", "Papers (3 )", folder), child);

            TreeNode notes = host.Node(At("Document Libraries", "Papers (3 )", "Files", "ID: 3, File Name: Notes.txt,Item URL:Papers/Notes.txt"));
            // A file node also has event handler and workflow folders as its first two children.
            host.DoubleClick(notes.Nodes[0]);
            host.DoubleClick(notes.Nodes[1]);
            Assert.Equal(new[] { "Reciever: Tree.NotesWatch, Type: ItemUpdating, Sequence Number: 10000" }, Texts(notes.Nodes[0]));
            Assert.Equal(new[] { "Name :Paper Review,IsCompleted: True,IsLocked:False,InternalState:Completed,HasNewEvents:False" }, Texts(notes.Nodes[1]));

            // a folder's own item, then its items and its files through the placeholders BindFolders adds
            TreeNode drafts = host.Node(At("Document Libraries", "Papers (3 )", "Folders", "Drafts (Papers/Drafts)"));
            // The folder expands to its own item node followed by two placeholders; the second and
            // third children then expand to the folder's items and its files.
            host.DoubleClick(drafts);
            Assert.Equal(new[] { "ID: 1, Name: Drafts, URL: Papers/Drafts", "ntagi: 1842911773", "Files" }, Texts(drafts));
            host.DoubleClick(drafts.Nodes[1]);
            host.DoubleClick(drafts.Nodes[2]);
            // The items placeholder holds nodes tagged with SPListItem, and the files placeholder
            // holds nodes tagged with SPFile.
            Assert.Equal("Plan", ((SPListItem)drafts.Nodes[1].Nodes[0].Tag).Title);
            Assert.Equal("Plan.doc", ((SPFile)drafts.Nodes[2].Nodes[0].Tag).Name);
        }
    }

    [Fact]
    public void AContentTypeGetsItsThreeFoldersWhichExpand()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            TreeNode contentType = host.Node(Root, "Content Types", "Tree Content Types", "Tree Item");
            // A content type expands to three folders; the middle one lists its event handlers
            // after its own expansion.
            host.DoubleClick(contentType);
            Assert.Equal(new[] { "Columns", "ntagi: 1842911959", "Workflow Associations" }, Texts(contentType));
            foreach (TreeNode folder in contentType.Nodes)
                host.DoubleClick(folder);
            Assert.Equal(new[] { "Title [Title]", "Colour [Colour]" }, Texts(contentType.Nodes[0]));
            Assert.Equal(new[] { "Reciever: Tree.ItemCheck, Type: ItemAdding, Sequence Number: 10000" }, Texts(contentType.Nodes[1]));
            Assert.Equal(new[] { "Name :Item Review,TaskListTitle: Chores,HistoryListTitle:Chores" }, Texts(contentType.Nodes[2]));
        }
    }

    [Fact]
    public void WebSiteAndWebApplicationFoldersExpand()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // Each path is expanded and must show the given child. The feature folders of the web,
            // the site and the web application are found by their captions as they stand.
            foreach ((string[] path, string child) in new[] {
                (At("Event Handlers"), "Reciever: Tree.WebWatch, Type: WebDeleting, Sequence Number: 10000"),
                (At("Content Types"), "Tree Content Types"),
                (At("Columns"), "Tree Columns"),
                (At("Groups (1)"), "Tree Owners ID=5 (1 Users)"),
                (At("Alerts"), "Chores [List, All, Immediate] - On"),
                (At("ntagi: 1842912650"), "Tree Web Feature [7b1b8f0e-6a3c-4f53-9a36-0a8f8b2f0702]"),
                (At("Sub Sites (1)", "Garden", "Sub Sites (1)"), "Flower Beds"),
                (new[] { Root, "ntagi: 1842912148" }, "Tree Site Feature [7b1b8f0e-6a3c-4f53-9a36-0a8f8b2f0701]"),
                (Application("ntagi: 1842912187"), "Tree Application Feature [7b1b8f0e-6a3c-4f53-9a36-0a8f8b2f0703]"),
                (Application("Timer Jobs"), "tree-cleanup - Cleanup") })
                Expands(host, path, child);

            // each users folder lists the users its caption counts
            foreach ((string folder, int count) in new[] { ("Users (1)", 1), ("All Users (3)", 3), ("Site Users (4)", 4) })
            {
                // Only children tagged with an SPUser are counted, and their number must equal the
                // count in the folder's caption.
                TreeNode users = host.Node(At(folder));
                host.DoubleClick(users);
                Assert.Equal(count, users.Nodes.Cast<TreeNode>().Count(n => n.Tag is SPUser));
            }
        }
    }

    [Fact]
    public void PropertiesFoldersShowTheirParentsProperties()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            foreach (string[] path in new[] { At("Properties"), At("Lists", "Chores (3 )", "Properties"), At("Document Libraries", "Papers (3 )", "Properties") })
            {
                // Double-clicking a Properties folder opens a dialog whose property grid shows the
                // very object on the parent: the web, the list or the library.
                TreeNode folder = host.Node(path);
                object shown = null;
                host.DoubleClick(folder, form => { shown = ExplorerHost.All<PropertyGrid>(form).Single().SelectedObject; form.Close(); });
                Assert.Same(folder.Parent.Tag, shown);
            }
        }
    }

    [Fact]
    public void DefaultBranchRebuildsOnlyWhatItBuildsAndASiteNodeOpensThatSite()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            TreeNode list = host.Node(At("Lists", "Chores (3 )"));
            string[] folders = Texts(list);
            // Double-clicking a list leaves exactly the folders it had before, with nothing added.
            host.DoubleClick(list);
            Assert.Equal(folders, Texts(list));

            TreeNode groups = host.Node(At("Groups (1)"));
            host.DoubleClick(groups);
            // Double-clicking the group twice still leaves one user node, so the second build does
            // not append duplicates.
            host.DoubleClick(groups.Nodes[0]);
            host.DoubleClick(groups.Nodes[0]);
            Assert.Equal(new[] { "John Doe [MOSS\\jdoe] ID=2" }, Texts(groups.Nodes[0]));

            // an item, a user and a column group keep the children they were built with
            TreeNode items = host.Node(At("Lists", "Chores (3 )", "Items"));
            host.DoubleClick(items);
            host.DoubleClick(items.Nodes[0]);
            TreeNode user = groups.Nodes[0].Nodes[0];
            host.DoubleClick(user);
            TreeNode columnGroup = host.Node(Root, "Columns", "Tree Columns");
            host.DoubleClick(columnGroup);
            // The first item keeps its two folders, the user its one child and the column group
            // its one column, unchanged by their double clicks.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { items.Nodes[0].Nodes.Count, user.Nodes.Count, columnGroup.Nodes.Count });

            // A site collection node under the web application opens the tree rooted at that
            // site's URL.
            host.DoubleClick(host.Node(Application("Site Collections", "http://moss/sites/club")));
            Assert.Equal("Club", ((SPWeb)host.Node("http://moss/sites/club", "Sites", "Club").Tag).Title);
        }
    }

    // the context menu: the marker cases of its switch, then its type tests

    [Fact]
    public void FolderMarkersEnableTheItemsThatActOnThem()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // Each node is right-clicked, and the sorted set of available, enabled items must
            // match exactly, so an extra item fails as well. The home web's Content Types and
            // Columns folders allow import, export and properties, while the root's folders of the
            // same names offer only lookup by ID.
            foreach ((string[] path, string[] items) in new[] {
                (At("Lists"), Set(ImportPreview, Import, Export, ExportToFile)),
                (At("Content Types"), Set(ImportPreview, Import, Export, ExportToFile, ItemProperties)),
                (At("Columns"), Set(ImportPreview, Import, Export, ExportToFile, ItemProperties)),
                (new[] { Root, "Content Types" }, Set("tsmiGetContentTypeById_Click")),
                (new[] { Root, "Columns" }, Set("tsmiGetFieldById_Click")),
                (Application("Timer Jobs"), Set("tsmAddJobDefinition_Click")),
                (At("Event Handlers"), Set("tsmAddEventHandler_Click")),
                (At("Lists", "Chores (3 )", "Event Handlers"), Set("tsmAddEventHandler_Click")),
                (At("Document Libraries", "Papers (3 )", "Event Handlers"), Set("tsmAddEventHandler_Click")),
                (new[] { Root, "Content Types", "Tree Content Types", "Tree Item", "Event Handlers" }, Set("tsmAddEventHandler_Click")),
                (At("Lists", "Chores (3 )", "Items"), Set("tsmQuery_Click")),
                (At("ntagi: 1842912650"), Set("tsmFeatures_Click")),
                (new[] { Root, "ntagi: 1842912148" }, Set("tsmFeatures_Click")),
                (Application("ntagi: 1842912187"), Set("tsmFeatures_Click")),
                (At("Sub Sites (1)"), Set("AddSubSiteMenuItem_Click")),
                (new[] { Root, "Columns", "Tree Columns" }, Set(Export, ExportToFile)),
                (new[] { Root, "Content Types", "Tree Content Types" }, Set(Export, ExportToFile)) })
            {
                host.RightClick(host.Node(path));
                Assert.Equal(items, MenuOn(host));
            }
        }
    }

    [Fact]
    public void EachKindOfObjectEnablesItsOwnItems()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // These folders are expanded first, so that the child nodes used below exist.
            foreach (string[] path in new[] { At("Lists", "Chores (3 )", "Items"), At("Document Libraries", "Papers (3 )", "Files"), At("Event Handlers"),
                At("Users (1)"), At("Groups (1)"), At("ntagi: 1842912650"), At("Alerts"), Application("Timer Jobs") })
                host.DoubleClick(host.Node(path));

            TreeNode contentType = host.Node(Root, "Content Types", "Tree Content Types", "Tree Item");
            host.RightClick(contentType);
            // A content type enables import, export, properties and associations, and the field te
            // becomes available along with them.
            Assert.Equal(Set(Import, Export, ExportToFile, ItemProperties, "tsmAssociations_Click"), MenuOn(host));
            Assert.True(Field(host, "te").Available);

            // Each case lists exactly its own items: an item enabled for an earlier node must not
            // remain enabled on the next one.
            foreach ((TreeNode node, string[] items) in new[] {
                (host.Node(At("Lists", "Chores (3 )")), Set(Import, Export, ExportToFile, ItemProperties, Options, ExportItemById, DeleteItemById, EditItemById,
                    BatchUpdate, BatchCreate, CopyItems, "tsmQuery_Click", "tsmiSPWebs_Click", "tsmiMoveItems_Click", "tsmItemSecurity_MouseUp",
                    "PropertiesMenuItem_Click", "CalculateFilesSizeMenuItem_Click")),
                (host.Node(Home), Set(ItemProperties, "tsmQuery_Click", "tsmEmptyRecycleBin_Click", "tsmRecycleAll_Click", "tsmSearchUser_Click",
                    "tsmNavigationManager_Click", "PropertiesMenuItem_Click", "CalculateFilesSizeMenuItem_Click")),
                (host.Node(Application("Site Collections", "http://moss")), Set(ItemProperties, "CalculateFilesSizeMenuItem_Click")),
                (host.Node(At("Lists", "Chores (3 )", "Folders")), Set(Export, ExportToFile, ItemProperties, CopyItems, "tsmiMoveItems_Click", "PropertiesMenuItem_Click")),
                (host.Node(Root, "Columns", "Tree Columns", "Colour (Colour)"), Set(Import, Export, ExportToFile, ItemProperties)),
                (host.Node(At("Lists", "Chores (3 )", "Items")).Nodes[0], Set(Export, ExportToFile, ItemProperties)),
                (host.Node(At("Document Libraries", "Papers (3 )", "Files")).Nodes[0], Set(Export, ExportToFile, ItemProperties)),
                (host.Node(At("Event Handlers")).Nodes[0], Set("tsmRemoveEventHandler_Click")),
                (host.Node(At("Users (1)")).Nodes[0], Set("tsmItemSecurity_MouseUp")),
                (host.Node(At("Groups (1)")).Nodes[0], Set("AddtsmItemSecurity_Click")),
                (host.Node(At("ntagi: 1842912650")).Nodes[0], Set("tsmRemoveFeature_Click")),
                (host.Node(At("Alerts")).Nodes[0], Set(ItemProperties)),
                (host.Node(Application("Timer Jobs")).Nodes[0], Set("tsmDeleteJobDefinition_Click", "tsmRunJobDefinition_Click")) })
            {
                host.RightClick(node);
                Assert.Equal(items, MenuOn(host));
            }
            // the content type's separator is reset with its items
            Assert.False(Field(host, "te").Available);
        }
    }

    [Fact]
    public void TheFarmTreeStartsWithNoNodeChecked()
    {
        using (var host = new ExplorerHost("tree-farm.xml"))
        {
            // A node of the site tree is checked before the farm refresh; a web node of the new
            // tree must still accept a check afterwards.
            host.Node(Home).Checked = true;
            host.Menu("tsmRefresh_Click");
            TreeNode club = host.Tree.Nodes[0].Nodes[1];
            club.Checked = true;
            Assert.True(club.Checked);
        }
    }
}
