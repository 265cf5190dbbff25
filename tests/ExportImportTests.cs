/*
 * Drives an SPSiteExplorer inside ExplorerHost through its export, export-to-file, import,
 * import-preview and options menu items. It checks the XML those items produce and what the farm
 * holds afterwards, reading the farm back through SPSite and SPWeb. Each test builds a host on its
 * own copy of the farm file and walks the tree with Node, Folder and Child. Choose then
 * right-clicks a node and clicks an item found by its private field. The click runs inside
 * ExplorerHost.Answering, so the dialogs it opens are answered in turn by the FileName, Note or
 * inline answers passed along. Exports go to fresh temp files from NewFile, and imports read the
 * fixed files under Files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SharePoint;
using MOSSControls;
using Xunit;

// Export to XML and import from XML (issue 6) on tests/data/exim-farm.xml (a source site, an empty target site, a
// French site) and the small files under tests/data/exim: the context menu's export, export to file, import and import
// preview, with the file dialogs and message boxes answered as a user answers them.
public class ExportImportTests
{
    /// <summary>
    /// Resolved from the test binary's directory, so the exim files must be copied beside the test
    /// assembly; imports only read them.
    /// </summary>
    static readonly string Files = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "exim");

    // the context-menu items these jobs use are wired to lambdas, so they are found by field:
    // export "sn", export to file "so", import "sm", import preview "sl", options "sv"
    static ToolStripItem MenuItem(ExplorerHost host, string field) =>
        (ToolStripItem)typeof(SPSiteExplorer).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Explorer);

    // right-clicks the node, then clicks the item, which the right click must have enabled
    static List<string> Choose(ExplorerHost host, TreeNode node, string field, params Action<Form>[] answers)
    {
        // The right click comes first: the check below expects it to have enabled the item for
        // this node, and the item is fetched only after it.
        host.RightClick(node);
        ToolStripItem item = MenuItem(host, field);
        // Fails with the field and node named rather than clicking an item that is disabled.
        Assert.True(item.Enabled, field + " is not enabled on " + node.Text);
        // The answers go to the dialogs in the order they open. Answering throws if any answer is
        // left over, so an expected dialog that never appears fails the test here. No test here
        // uses the returned form texts.
        return ExplorerHost.Answering(item.PerformClick, answers);
    }

    // a save or open dialog: the path typed into its file name box, then Save or Open pressed (any other form that
    // opens in its place is closed, so that the test fails on what it finds rather than hanging in a dialog)
    static Action<Form> FileName(string path) => form =>
    {
        // The box must be exactly a ComboBox, not a subclass, and one the user can type into; a
        // DropDownList box is skipped because its text is tied to its items.
        ComboBox name = ExplorerHost.All<ComboBox>(form).FirstOrDefault(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle != ComboBoxStyle.DropDownList);
        if (name == null) { form.Close(); return; }
        // Two button texts are accepted, Save and Open, so the same answer serves export (save
        // dialog) and import (open dialog); First throws when neither exists, which Answering
        // records as the failure before closing the form.
        name.Text = path;
        ExplorerHost.All<Button>(form).First(button => button.Text == "Save" || button.Text == "Open").PerformClick();
    };

    // a message box: its text kept, then closed
    static Action<Form> Note(List<string> messages) => form =>
    {
        // The private msgbox_text field holds a message box's body; when the field is absent, the
        // ?. yields null and the caption is kept instead, so each form this answers adds exactly
        // one entry.
        messages.Add(form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string ?? form.Text);
        // Closed without pressing a button, so this works whatever buttons the box carries.
        form.Close();
    };

    /// <summary>
    /// A new GUID per call gives each export its own file, so the Load after an export can only see
    /// what that export wrote.
    /// </summary>
    static string NewFile() => Path.Combine(Path.GetTempPath(), "exim-" + Guid.NewGuid().ToString("N") + ".xml");

    /// <summary>
    /// Matches by prefix and takes the first match, so Child(items, "ID: 1") would also take a node
    /// "ID: 12" if it came first.
    /// </summary>
    static TreeNode Child(TreeNode parent, string textStart) => parent.Nodes.Cast<TreeNode>().FirstOrDefault(node => node.Text.StartsWith(textStart))
        ?? throw new InvalidOperationException("no node '" + textStart + "' under " + parent.Text + ": " + string.Join(", ", parent.Nodes.Cast<TreeNode>().Select(node => node.Text)));

    // a web's folder (Lists, Content Types, Columns ...) with its children built as a double click builds them
    static TreeNode Folder(ExplorerHost host, string root, string web, string folder)
    {
        TreeNode node = host.Node(root, "Sites", web, folder);
        host.DoubleClick(node);
        return node;
    }

    /// <summary>
    /// Opens a new SPSite and web on each call; the tests call it after their imports to read what
    /// the farm now holds.
    /// </summary>
    static SPWeb Web(string url) => new SPSite(url).OpenWeb();

    /// <summary>
    /// Exports one node of each kind through the export-to-file item: column group, column,
    /// content-type group, content type, list, list item, folder and file. Each export checks that
    /// the saved file equals the document OnExportPreview handed over, and that the expected values
    /// are in it.
    /// </summary>
    [Fact]
    public void ExportToFileWritesEachKindToThePickedFileAndHandsItToTheHost()
    {
        using (var host = new ExplorerHost("exim-farm.xml"))
        {
            // Overwritten by the handler on every export; Export compares against it, so the event
            // must fire during the same Choose.
            XmlDocument handed = null;
            host.Explorer.OnExportPreview += (sender, e) => handed = e.Xml;
            XmlElement Export(TreeNode node)
            {
                string file = NewFile();
                // Only the save dialog is answered; any other dialog is closed as Cancel, and the
                // Load below then throws on the missing file.
                Choose(host, node, "so", FileName(file));
                var saved = new XmlDocument();
                saved.Load(file);
                // Only the document elements are compared, so the XML declaration and whitespace
                // outside the root do not count.
                Assert.Equal(handed.DocumentElement.OuterXml, saved.DocumentElement.OuterXml);
                return saved.DocumentElement;
            }

            TreeNode columns = Folder(host, "http://moss", "Source", "Columns");
            XmlElement group = Export(Child(columns, "Exim Columns"));
            Assert.Equal(new[] { "Budget", "Category", "Remarks" }, group.SelectNodes("Column/@StaticName").Cast<XmlNode>().Select(a => a.Value));
            XmlElement budget = Export(Child(Child(columns, "Exim Columns"), "Budget"));
            Assert.Equal("TwoDecimals", budget.SelectSingleNode("Column/@DisplayFormat").Value);

            TreeNode contentTypes = Folder(host, "http://moss", "Source", "Content Types");
            XmlElement contentTypeGroup = Export(Child(contentTypes, "Exim Content Types"));
            XmlElement contentType = Export(Child(Child(contentTypes, "Exim Content Types"), "Project Item"));
            // A content type exported alone gives the same XML as its group, which in this farm
            // holds only Project Item.
            Assert.Equal(contentTypeGroup.OuterXml, contentType.OuterXml);
            Assert.Equal(new[] { "Budget", "Category" }, contentType.SelectNodes("contentType/fieldRefs/field/@Name").Cast<XmlNode>().Select(a => a.Value));

            // Lists is not double-clicked, unlike Columns; the list and its Items node are reached
            // without it, while Items itself needs a double click before its entries exist.
            TreeNode list = Child(host.Node("http://moss", "Sites", "Source", "Lists"), "Projects");
            XmlElement listXml = Export(list);
            Assert.Equal("Lists/Projects", listXml.SelectSingleNode("list/@Url").Value);
            Assert.Equal("100", listXml.SelectSingleNode("list/@ListTemplateType").Value);
            Assert.Equal("Project Item", listXml.SelectSingleNode("list/contentTypes/contentType/@Name").Value);

            TreeNode items = Child(list, "Items");
            host.DoubleClick(items);
            XmlElement item = Export(Child(items, "ID: 1"));
            Assert.Equal("1200.5", item.SelectSingleNode("SPListItem/SPItem[@Name='Budget']/Value").InnerText);

            TreeNode library = Child(host.Node("http://moss", "Sites", "Source", "Document Libraries"), "Specs");
            TreeNode folders = Child(library, "Folders");
            host.DoubleClick(folders);
            TreeNode drafts = Child(folders, "Drafts");
            // A folder is exported as a list item too, its FileLeafRef value holding the folder's
            // name.
            Assert.Equal("Drafts", Export(drafts).SelectSingleNode("SPListItem/SPItem[@Name='FileLeafRef']/Value").InnerText);
            // The folder must be double-clicked to show its Files node, which is double-clicked in
            // turn before its files are there.
            host.DoubleClick(drafts);
            TreeNode files = Child(drafts, "Files");
            host.DoubleClick(files);
            Assert.Equal("Plan.doc", Export(Child(files, "ID: 2")).SelectSingleNode("SPListItem/SPItem[@Name='FileLeafRef']/Value").InnerText);
        }
    }

    /// <summary>
    /// The checked nodes make up the export, not the right-clicked one: Category is right-clicked,
    /// yet only Budget and Remarks reach OnExport, under one Root element.
    /// </summary>
    [Fact]
    public void ExportOfCheckedNodesHandsOneDocumentToTheHost()
    {
        using (var host = new ExplorerHost("exim-farm.xml"))
        {
            XmlDocument handed = null;
            host.Explorer.OnExport += (sender, e) => handed = e.Xml;
            TreeNode group = Child(Folder(host, "http://moss", "Source", "Columns"), "Exim Columns");
            Child(group, "Budget").Checked = true;
            Child(group, "Remarks").Checked = true;
            // No answers are passed: sn is expected to open no dialog, and any that opens is
            // closed as Cancel.
            Choose(host, Child(group, "Category"), "sn");
            Assert.Equal(new[] { "Budget", "Remarks" }, handed.SelectNodes("/Root/Column/@StaticName").Cast<XmlNode>().Select(a => a.Value));
        }
    }

    // the host exports a group node of its choosing: that group is written, whatever node is selected
    [Fact]
    public void ExportOfAGroupNodeWritesThatGroupWhicheverNodeIsSelected()
    {
        using (var host = new ExplorerHost("exim-farm.xml"))
        {
            IEnumerable<string> Values(XmlDocument xml, string xpath) => xml.SelectNodes(xpath).Cast<XmlNode>().Select(a => a.Value);
            TreeNode columns = Child(Folder(host, "http://moss", "Source", "Columns"), "Exim Columns");
            TreeNode contentTypes = Child(Folder(host, "http://moss", "Source", "Content Types"), "Exim Content Types");
            host.Click(contentTypes);
            Assert.Equal(new[] { "Budget", "Category", "Remarks" }, Values(host.Explorer.Export(columns), "/Root/Column/@StaticName"));
            // With this set, the same three columns come out as Field elements instead of Column
            // elements; the setting stays on for the rest of the test.
            host.Explorer.ExportColumnsUseSchemaXML = true;
            Assert.Equal(new[] { "Budget", "Category", "Remarks" }, Values(host.Explorer.Export(columns), "/Root/Field/@StaticName"));
            host.Click(columns);
            Assert.Equal(new[] { "Project Item" }, Values(host.Explorer.Export(contentTypes), "/Root/contentType/@Name"));
        }
    }

    /// <summary>
    /// The preview (sl) runs first on the same file, and the assertion after it shows that a
    /// preview adds nothing. Then columns, content types and lists are imported into the Source web
    /// and checked both in the farm and in the tree.
    /// </summary>
    [Fact]
    public void ImportAddsColumnsContentTypesAndListsToTheWebAndTheTreeShowsThem()
    {
        using (var host = new ExplorerHost("exim-farm.xml"))
        {
            Choose(host, host.Node("http://moss", "Sites", "Source", "Columns"), "sl", FileName(Path.Combine(Files, "columns.xml")));
            Assert.False(Web("http://moss/").Fields.ContainsField("Phase"));

            // the lookup column's list is picked among the web's lists
            Action<Form> pickProjects = form =>
            {
                // A form with no list box, an error message for instance, is closed instead, and
                // the assertions below then fail.
                ListBox lists = ExplorerHost.All<ListBox>(form).FirstOrDefault();
                if (lists == null) { form.Close(); return; }
                // The items are SPList objects; First throws if Projects is missing, which
                // Answering reports as a failed answer.
                lists.SelectedItem = lists.Items.Cast<SPList>().First(list => list.Title == "Projects");
                ExplorerHost.Press("OK")(form);
            };
            // Two answers in order: the open dialog for columns.xml, then the list picker that the
            // lookup column brings up.
            Choose(host, host.Node("http://moss", "Sites", "Source", "Columns"), "sm", FileName(Path.Combine(Files, "columns.xml")), pickProjects);
            Choose(host, host.Node("http://moss", "Sites", "Source", "Content Types"), "sm", FileName(Path.Combine(Files, "contenttypes.xml")));
            Choose(host, host.Node("http://moss", "Sites", "Source", "Lists"), "sm", FileName(Path.Combine(Files, "lists.xml")));

            SPWeb web = Web("http://moss/");
            // LookupList holds the GUID as a string; parsing it and comparing it with Projects' ID
            // shows that the lookup was bound to the picked list.
            Assert.Equal(web.Lists["Projects"].ID, new Guid(((SPFieldLookup)web.Fields.GetField("Project")).LookupList));
            Assert.True(web.ContentTypes["Phase Item"].Fields.ContainsField("Phase"));
            Assert.Equal(new[] { "Phase Item" }, web.Lists["Phases"].ContentTypes.Cast<SPContentType>().Select(contentType => contentType.Name));

            // Child throws when a node is absent, so these lines assert that the refreshed tree
            // shows the new column, content type and list.
            Child(Child(Folder(host, "http://moss", "Source", "Columns"), "Exim Import"), "Phase");
            Child(Child(Folder(host, "http://moss", "Source", "Content Types"), "Exim Import"), "Phase Item");
            Child(host.Node("http://moss", "Sites", "Source", "Lists"), "Phases");
        }
    }

    /// <summary>
    /// Round trip: three exports from the Source web with the options set, then three imports into
    /// the Target web of another site collection, in the same order, with the results compared
    /// against the source.
    /// </summary>
    [Fact]
    public void WhatExportWritesImportReadsBackIntoAnotherWeb()
    {
        using (var host = new ExplorerHost("exim-farm.xml"))
        {
            // the options import needs: columns as Field schema XML, content types with their parent
            Choose(host, Child(host.Node("http://moss", "Sites", "Source", "Lists"), "Projects"), "sv", form =>
            {
                PropertyGrid grid = ExplorerHost.All<PropertyGrid>(form).First();
                PropertyDescriptorCollection options = TypeDescriptor.GetProperties(grid.SelectedObject);
                options["ExportColumnsUseSchemaXML"].SetValue(grid.SelectedObject, true);
                options["ExportContentTypesUseSimpleXML"].SetValue(grid.SelectedObject, false);
                ExplorerHost.All<Button>(form).First(button => button != form.CancelButton).PerformClick();
            });
            string columns = NewFile(), contentType = NewFile(), list = NewFile();
            Choose(host, Child(Folder(host, "http://moss", "Source", "Columns"), "Exim Columns"), "so", FileName(columns));
            Choose(host, Child(Child(Folder(host, "http://moss", "Source", "Content Types"), "Exim Content Types"), "Project Item"), "so", FileName(contentType));
            Choose(host, Child(host.Node("http://moss", "Sites", "Source", "Lists"), "Projects"), "so", FileName(list));
            Assert.True(File.Exists(columns) && File.Exists(contentType) && File.Exists(list));

            host.DoubleClick(host.Node("http://moss", "Web Application (SharePoint - 80)", "Site Collections", "http://moss/sites/target"));
            Choose(host, host.Node("http://moss/sites/target", "Sites", "Target", "Columns"), "sm", FileName(columns));
            Choose(host, host.Node("http://moss/sites/target", "Sites", "Target", "Content Types"), "sm", FileName(contentType));
            Choose(host, host.Node("http://moss/sites/target", "Sites", "Target", "Lists"), "sm", FileName(list));

            SPWeb source = Web("http://moss/"), target = Web("http://moss/sites/target");
            foreach (string name in new[] { "Budget", "Category", "Remarks" })
                Assert.Equal(source.Fields.GetField(name).SchemaXml, target.Fields.GetField(name).SchemaXml);
            SPContentType projectItem = target.ContentTypes["Project Item"];
            Assert.Equal("Item", projectItem.Parent.Name);
            Assert.True(projectItem.Fields.ContainsField("Budget") && projectItem.Fields.ContainsField("Category"));
            SPList projects = target.Lists["Projects"];
            Assert.Equal("Running projects", projects.Description);
            Assert.True(projects.EnableVersioning && projects.OnQuickLaunch);
            // The list's URL is rebuilt under the target site's path: /sites/target plus the
            // exported Lists/Projects.
            Assert.Equal("/sites/target/Lists/Projects", projects.RootFolder.ServerRelativeUrl);
            Assert.Equal(new[] { "Project Item" }, projects.ContentTypes.Cast<SPContentType>().Select(type => type.Name));
            Assert.True(projects.Fields.ContainsField("Budget"));
        }
    }

    [Fact]
    public void GetListTemplateNamesTheTemplateInTheWebsLanguageAndImportFindsTheListTemplateByIt()
    {
        using (var host = new ExplorerHost("exim-farm.xml", "http://moss/sites/fr"))
        {
            // The same template number yields a different name for each locale ID passed.
            Assert.Equal("Tâches", host.Explorer.GetListTemplate(107, 1036));
            Assert.Equal("Tasks", host.Explorer.GetListTemplate(107, 1033));
            Choose(host, host.Node("http://moss/sites/fr", "Sites", "Site français", "Lists"), "sm", FileName(Path.Combine(Files, "tasks-list.xml")));
            // The imported list Suivi is checked by its base template, which import had to find by
            // the localized name.
            Assert.Equal(SPListTemplateType.Tasks, Web("http://moss/sites/fr").Lists["Suivi"].BaseTemplate);
        }
    }

    /// <summary>
    /// Each case imports a file the Source web must refuse. Exactly one message box is expected,
    /// its text starting with the report. The total of fields, content types and lists must be
    /// unchanged afterwards.
    /// </summary>
    [Theory]
    [InlineData("item.xml", "Columns", "File not recognised as a contentType, column or list")]
    [InlineData("orphan-contenttype.xml", "Content Types", "")]
    [InlineData("existing-column.xml", "Columns", "SharePoint already contains a field called")]
    public void ImportReportsWhatItCannotTakeAndAddsNothing(string file, string folder, string report)
    {
        using (var host = new ExplorerHost("exim-farm.xml"))
        {
            // Counted on a freshly opened web each time, so before and after reflect what the farm
            // stores.
            int Count(SPWeb web) => web.Fields.Count + web.ContentTypes.Count + web.Lists.Count;
            int before = Count(Web("http://moss/"));
            var messages = new List<string>();
            Choose(host, host.Node("http://moss", "Sites", "Source", folder), "sm", FileName(Path.Combine(Files, file)), Note(messages));
            // Assert.Single fails on zero or on several boxes, so any message beyond the report
            // also fails the case.
            Assert.StartsWith(report, Assert.Single(messages));
            Assert.Equal(before, Count(Web("http://moss/")));
        }
    }
}
