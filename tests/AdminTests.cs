/*
 * Drives the explorer's tree through ExplorerHost on the admin-farm.xml farm, then checks the
 * object model through new SPSite objects. Each test opens its own host in a using block. It
 * reaches nodes by their text path from the root, fires a context-menu handler or a double click,
 * and passes the dialogs' answers as Action<Form> values in the order the dialogs come up. Results
 * are read back from the object model, from the modeless GridForm a scan leaves open, or from the
 * messages Say collects. AuditReceiver and AuditJob give the dialogs a class from this test
 * assembly to load.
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

// a receiver class of the user's own, registered through the event handler dialog
public class AuditReceiver { }

// a timer job class of the user's own, keeping the server and lock type it is made with
public class AuditJob : SPJobDefinition
{
    /// <summary>
    /// Read by the add-job test, which checks the constructor's arguments as the dialog passed them
    /// rather than the job's stored properties.
    /// </summary>
    public readonly SPServer MadeFor;
    public readonly SPJobLockType MadeWith;
    public AuditJob(string name, SPWebApplication webApplication, SPServer server, SPJobLockType lockType)
        : base(name, webApplication, server, lockType) { MadeFor = server; MadeWith = lockType; }
}

// Recycle bin, timer jobs, event receivers, features and permissions (issue 9) on tests/data/admin-farm.xml: C14 empty
// the recycle bins and move them to the second stage, C15 add, edit, run and delete a timer job, C16 add and remove an
// event receiver, C21 find a feature with its dependants and remove one, C19 the permission scans and the user search;
// then the schedule and scan branches they rest on.
public class AdminTests
{
    const string Root = "http://moss";
    /// <summary>
    /// Paths are node texts from a tree root downward; At appends further texts below the Admin
    /// Home site node.
    /// </summary>
    static readonly string[] Home = { Root, "Sites", "Admin Home" };
    static readonly string[] Jobs = { Root, "Web Application (Admin - 80)", "Timer Jobs" };

    static string[] At(params string[] path) => Home.Concat(path).ToArray();

    /// <summary>
    /// Shared answers built once, each pressing the button with that text, and reusable in any
    /// number of tests.
    /// </summary>
    static readonly Action<Form> Yes = ExplorerHost.Press("Yes"), No = ExplorerHost.Press("No"), OK = ExplorerHost.Press("OK");

    // the input dialog's property grid filled as the user types into it, then OK
    static Action<Form> Input<T>(Action<T> fill) => form =>
    {
        // The cast assumes the dialog in this slot is a DialogInputForm whose SelectedObject is a
        // T, so a different dialog here throws InvalidCastException rather than being filled.
        fill((T)((DialogInputForm)form).SelectedObject);
        OK(form);
    };

    /// <summary>
    /// First throws when no control of that type has the name, so a renamed designer field fails
    /// the test here.
    /// </summary>
    static T Named<T>(Form form, string name) where T : Control => ExplorerHost.All<T>(form).First(c => c.Name == name);

    // a right click on the node, then the context-menu item of that handler, which the right click must have offered
    static void Choose(ExplorerHost host, TreeNode node, string handler, params Action<Form>[] answers)
    {
        host.RightClick(node);
        ToolStripItem item = host.Item(handler);
        // The right click comes first so the menu reflects this node; a hidden or disabled item
        // fails with the handler and node text before any answer is used.
        Assert.True(item.Available && item.Enabled, handler + " not offered on " + node.Text);
        host.Menu(handler, answers);
    }

    // a folder whose children a double click builds
    static TreeNode Opened(ExplorerHost host, params string[] path)
    {
        // The node is found before its children exist, and the double click then builds them;
        // tests call Opened again to rebuild a folder after a change.
        TreeNode node = host.Node(path);
        host.DoubleClick(node);
        return node;
    }

    /// <summary>
    /// Each call opens a new SPSite on the root site collection, so every assertion reads the farm
    /// as the preceding actions left it.
    /// </summary>
    static SPSite Site() => new SPSite("http://moss/");

    /// <summary>
    /// Gives null when no job has that name, which the delete test relies on.
    /// </summary>
    static SPJobDefinition Job(string name) => Site().WebApplication.JobDefinitions.Cast<SPJobDefinition>().FirstOrDefault(j => j.Name == name);

    // the modeless grid a scan opens, read (its helper column hidden) and closed
    static DataView Grid(string hiddenColumn)
    {
        // Single fails if no scan grid or more than one is open, which is why each grid is closed
        // here before the next scan.
        GridForm form = Application.OpenForms.OfType<GridForm>().Single();
        Assert.False(form.Grid.Columns[hiddenColumn].Visible);
        // The DataView is kept after the form closes and read later by Rows.
        var rows = (DataView)form.Grid.DataSource;
        form.Close();
        return rows;
    }

    /// <summary>
    /// Joins the chosen columns with " | ": "/team", "Assigned" and "Full Control" give "/team |
    /// Assigned | Full Control", and an empty cell leaves two spaces, as in "Tasks | Document
    /// library |  | Read".
    /// </summary>
    static string[] Rows(DataView view, params string[] columns) =>
        view.Cast<DataRowView>().Select(row => string.Join(" | ", columns.Select(c => row[c].ToString()))).ToArray();

    // the job dialog filled as a user does: an assembly loaded, its job class and constructor, a server, a lock type, a title
    static Action<Form> NewJob(string title) => form =>
    {
        // Only the assembly, server, lock type and title are set; the class and constructor are
        // whatever the dialog selects after Load on this test assembly.
        Named<TextBox>(form, "assemblyTextBox").Text = typeof(AuditJob).Assembly.FullName;
        Named<Button>(form, "loadButton").PerformClick();
        ComboBox server = Named<ComboBox>(form, "serverComboBox");
        // First throws unless the farm file gives the server list an APP02.
        server.SelectedItem = server.Items.Cast<SPServer>().First(s => s.Name == "APP02");
        Named<ComboBox>(form, "lockTypeComboBox").SelectedItem = SPJobLockType.Job;
        Named<TextBox>(form, "titleTextBox").Text = title;
        OK(form);
    };

    [Fact]
    public void RecycleBinsAreEmptiedWebFirstThenSiteWhenTheUserSaysSo()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            var messages = new List<string>();
            // The two answers go to the two confirmations in turn, web bin first, then site bin.
            Choose(host, host.Node(Home), "tsmEmptyRecycleBin_Click", ExplorerHost.Say(messages, "Yes"), ExplorerHost.Say(messages, "Yes"));
            Assert.Equal(new[] { "Empty all Web Recycle Bin items?", "Empty all Site Recycle Bin items?" }, messages);
            Assert.Equal(0, Site().RecycleBin.Count);
        }
    }

    [Fact]
    public void RecycleAllMovesTheWebBinToTheSecondStageAndLeavesTheSiteBinOnNo()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            // Yes then No: the root web's items move to the site's second-stage bin, which then
            // holds 3, while the team subweb's bin keeps its 1 item.
            Choose(host, host.Node(Home), "tsmRecycleAll_Click", Yes, No);
            Assert.Equal(0, Site().RootWeb.RecycleBin.Count);
            Assert.Equal(3, Site().RecycleBin.Count);
            Assert.Equal(1, Site().RootWeb.Webs["team"].RecycleBin.Count);
        }
    }

    [Fact]
    public void InTheFarmTreeTheRecycleBinIsTheSelectedSitesWeb()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            // Refresh switches to the farm view, whose first root node holds the web application;
            // its first child is a site, and the action there works on that site's root web.
            host.Menu("tsmRefresh_Click");
            Assert.IsType<SPWebApplication>(host.Tree.Nodes[0].Tag);
            Choose(host, host.Tree.Nodes[0].Nodes[0], "tsmEmptyRecycleBin_Click", Yes, No);
            Assert.Equal(0, Site().RootWeb.RecycleBin.Count);
            // In the recycle-all test the root web's item raises the site bin to 3; here it is
            // emptied instead, so the site bin stays at 2 after the No.
            Assert.Equal(2, Site().RecycleBin.Count);
        }
    }

    [Fact]
    public void JobIsAddedWithItsClassServerLockTypeTitleAndSchedule()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            // Two answers: the job dialog, then the schedule input set to hourly from minute 10 to
            // minute 20.
            Choose(host, host.Node(Jobs), "tsmAddJobDefinition_Click", NewJob("job-new"),
                Input<HelperContainerJobDefinition>(s => { s.SchedulerType = HelperContainerJobDefinition.JobSchedulerTypeEnum.Hourly; s.Begin = 10; s.End = 20; }));

            // IsType also proves the dialog built the test assembly's AuditJob rather than a plain
            // SPJobDefinition.
            var job = Assert.IsType<AuditJob>(Job("job-new"));
            Assert.Equal("APP02", job.MadeFor.Name);
            Assert.Equal(SPJobLockType.Job, job.MadeWith);
            var schedule = Assert.IsType<SPHourlySchedule>(job.Schedule);
            Assert.Equal(new[] { 10, 20 }, new[] { schedule.BeginMinute, schedule.EndMinute });
            // Job nodes read name, " - ", title; NewJob uses one string for both, hence "job-new -
            // job-new".
            Assert.Contains("job-new - job-new", Opened(host, Jobs).Nodes.Cast<TreeNode>().Select(n => n.Text));
        }
    }

    [Fact]
    public void JobScheduleIsEditedByDoubleClickingTheJob()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            // The Jobs folder must be opened so the job nodes exist for host.Node.
            Opened(host, Jobs);
            host.DoubleClick(host.Node(Jobs.Concat(new[] { "job-minute - Minute Job" }).ToArray()),
                Input<HelperContainerJobDefinition>(s => s.Interval *= 2));
            // The interval starts at 5 (see the cancel check below) and doubles to 10, while
            // seconds 0 and 59 stay unchanged.
            var minute = Assert.IsType<SPMinuteSchedule>(Job("job-minute").Schedule);
            Assert.Equal(new[] { 0, 59, 10 }, new[] { minute.BeginSecond, minute.EndSecond, minute.Interval });

            host.DoubleClick(host.Node(Jobs.Concat(new[] { "job-hourly - Hourly Job" }).ToArray()),
                Input<HelperContainerJobDefinition>(s => { s.SchedulerType = HelperContainerJobDefinition.JobSchedulerTypeEnum.Daily; s.BeginHour = 2; s.EndHour = 3; s.EndMinute = 15; }));
            // Changing SchedulerType replaces the hourly schedule with an SPDailySchedule built
            // from the hour and minute fields.
            var daily = Assert.IsType<SPDailySchedule>(Job("job-hourly").Schedule);
            Assert.Equal(new[] { 2, 3, 15 }, new[] { daily.BeginHour, daily.EndHour, daily.EndMinute });
        }
    }

    [Fact]
    public void JobRunsNowAndIsDeleted()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            Opened(host, Jobs);
            // One second back, so a run stamped within the same second still passes the >= check.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Choose(host, host.Node(Jobs.Concat(new[] { "job-daily - Daily Job" }).ToArray()), "tsmRunJobDefinition_Click", Yes);
            Assert.True(Job("job-daily").LastRunTime >= before);

            var messages = new List<string>();
            // Yes confirms the delete and OK closes the result message, which Say records.
            Choose(host, host.Node(Jobs.Concat(new[] { "job-daily - Daily Job" }).ToArray()), "tsmDeleteJobDefinition_Click", Yes, ExplorerHost.Say(messages, "OK"));
            Assert.Equal(new[] { "The Job has been deleted!" }, messages);
            Assert.Null(Job("job-daily"));
            // The farm starts with 4 jobs (see the duplicate-name test); without the deleted one,
            // 3 nodes remain after reopening.
            Assert.Equal(3, Opened(host, Jobs).Nodes.Count);
        }
    }

    [Fact]
    public void ScheduleBranches_WeeklyIsKeptCancelChangesNothingAndADuplicateNameAddsNoJob()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            Opened(host, Jobs);
            var messages = new List<string>();
            // Minute is only a starting value, so that a Weekly afterwards proves the dialog
            // showed the job's own type.
            var shown = HelperContainerJobDefinition.JobSchedulerTypeEnum.Minute;
            host.DoubleClick(host.Node(Jobs.Concat(new[] { "job-weekly - Weekly Job" }).ToArray()),
                Input<HelperContainerJobDefinition>(s => shown = s.SchedulerType), ExplorerHost.Say(messages, "OK"));
            Assert.Equal(HelperContainerJobDefinition.JobSchedulerTypeEnum.Weekly, shown);
            Assert.Equal(new[] { "This scheduler type is not supported yet." }, messages);
            Assert.IsType<SPWeeklySchedule>(Job("job-weekly").Schedule);

            // Cancel on the input dialog leaves the interval at its starting 5.
            host.DoubleClick(host.Node(Jobs.Concat(new[] { "job-minute - Minute Job" }).ToArray()), ExplorerHost.Press("Cancel"));
            Assert.Equal(5, ((SPMinuteSchedule)Job("job-minute").Schedule).Interval);

            // Reusing an existing name ends with the duplicate message, and the count stays at the
            // farm's 4 jobs.
            Choose(host, host.Node(Jobs), "tsmAddJobDefinition_Click", NewJob("job-minute"), ExplorerHost.Say(messages, "OK"));
            Assert.Equal("Job Name already exists", messages.Last());
            Assert.Equal(4, Site().WebApplication.JobDefinitions.Count);
        }
    }

    [Fact]
    public void ReceiverIsAddedToAListAndRemoved()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            string[] receivers = At("Lists", "Tasks (1 )", "Event Handlers");
            Action<Form> receiver = form =>
            {
                Named<TextBox>(form, "assemblyTextBox").Text = typeof(AuditReceiver).Assembly.FullName;
                Named<Button>(form, "loadButton").PerformClick();
                Named<ComboBox>(form, "classComboBox").SelectedItem = typeof(AuditReceiver);
                Named<ComboBox>(form, "eventTypeComboBox").SelectedItem = "ItemDeleting";
                // The sequence is typed as text and checked below as the number 300.
                Named<TextBox>(form, "sequenceTextBox").Text = "300";
                OK(form);
            };
            Opened(host, receivers);
            Choose(host, host.Node(receivers), "tsmAddEventHandler_Click", receiver, OK);
            SPEventReceiverDefinition added = Site().RootWeb.Lists["Tasks"].EventReceivers.Cast<SPEventReceiverDefinition>().Single(r => r.Class == "AuditReceiver");
            Assert.Equal(SPEventReceiverType.ItemDeleting, added.Type);
            Assert.Equal(300, added.SequenceNumber);
            Assert.Equal(typeof(AuditReceiver).Assembly.FullName, added.Assembly);

            // Reopening rebuilds the folder so the existing TaskAudit receiver shows up as a child
            // node beside the new one.
            Opened(host, receivers);
            // The node text keeps the tree's own spelling "Reciever".
            Choose(host, host.Node(receivers.Concat(new[] { "Reciever: Admin.Receivers.TaskAudit, Type: ItemUpdated, Sequence Number: 10001" }).ToArray()),
                "tsmRemoveEventHandler_Click", Yes, OK);
            // Only the added receiver is left, so the remove deleted just TaskAudit.
            Assert.Equal(new[] { "AuditReceiver" }, Site().RootWeb.Lists["Tasks"].EventReceivers.Cast<SPEventReceiverDefinition>().Select(r => r.Class));
        }
    }

    [Fact]
    public void ReceiverOfAListContentTypeIsAddedAndRemovedInTheListsContentType()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            Opened(host, At("Lists", "Tasks (1 )", "Content Types"));
            string[] receivers = At("Lists", "Tasks (1 )", "Content Types", "Admin Item", "ntagi: 1842911959");
            Opened(host, At("Lists", "Tasks (1 )", "Content Types", "Admin Item"));
            Action<Form> receiver = form =>
            {
                Named<TextBox>(form, "assemblyTextBox").Text = typeof(AuditReceiver).Assembly.FullName;
                Named<Button>(form, "loadButton").PerformClick();
                Named<ComboBox>(form, "classComboBox").SelectedItem = typeof(AuditReceiver);
                OK(form);
            };
            // Answers in order: the receiver form, No to the question that follows, then OK. The
            // list's content type gets the receiver while the site's Admin Item keeps none.
            Choose(host, host.Node(receivers), "tsmAddEventHandler_Click", receiver, No, OK);
            SPContentType listType = Site().RootWeb.Lists["Tasks"].ContentTypes["Admin Item"];
            Assert.Equal(new[] { "AuditReceiver" }, listType.EventReceivers.Cast<SPEventReceiverDefinition>().Select(r => r.Class));
            Assert.Equal(0, Site().RootWeb.ContentTypes["Admin Item"].EventReceivers.Count);

            // Each level is reopened in turn, since a parent's double click rebuilds its children
            // and the deeper node must be rebuilt after it.
            Opened(host, At("Lists", "Tasks (1 )", "Content Types"));
            Opened(host, At("Lists", "Tasks (1 )", "Content Types", "Admin Item"));
            Opened(host, receivers);
            // Nodes[0] is the receiver added above; the answers are Yes, OK and No in that order.
            Choose(host, host.Node(receivers).Nodes[0], "tsmRemoveEventHandler_Click", Yes, OK, No);
            Assert.Equal(0, Site().RootWeb.Lists["Tasks"].ContentTypes["Admin Item"].EventReceivers.Count);
        }
    }

    [Fact]
    public void FeatureIsFoundByIdWithItsDependantsAtEachScope()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            var messages = new List<string>();
            // Builds an input answer that sets only the UniqueId to look up.
            Action<Form> id(string guid) => Input<HelperContainerBase>(c => c.UniqueId = new Guid(guid));
            Choose(host, host.Node(Root, "ntagi: 1842912148"), "tsmFeatures_Click", id("1d000000-0000-0000-0000-000000000001"), ExplorerHost.Say(messages, "OK"));
            Choose(host, host.Node(At("ntagi: 1842912650")), "tsmFeatures_Click", id("1d000000-0000-0000-0000-000000000002"), ExplorerHost.Say(messages, "OK"));
            // An id that matches no definition gives "Feature not found." instead of a listing.
            Choose(host, host.Node(Root, "Web Application (Admin - 80)", "ntagi: 1842912187"), "tsmFeatures_Click", id("1d000000-0000-0000-0000-0000000000ff"), ExplorerHost.Say(messages, "OK"));
            string nl = Environment.NewLine;
            // A found feature lists its dependants one per line, indented two spaces, and the text
            // ends with a newline even when none follow.
            Assert.Equal(new[]
            {
                "Feature: Admin Base" + nl + "Dependent features:" + nl + "  Admin Pages" + nl + "  Admin Reports" + nl,
                "Feature: Admin Pages" + nl + "Dependent features:" + nl,
                "Feature not found."
            }, messages);
        }
    }

    [Fact]
    public void ActivatedFeatureIsRemoved()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            TreeNode features = Opened(host, Root, "ntagi: 1842912148");
            // No answers are passed, so removing the feature must open no dialog.
            Choose(host, features.Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("Admin Reports")), "tsmRemoveFeature_Click");
            // Only the ...01 feature stays activated at site scope.
            Assert.Equal(new[] { new Guid("1d000000-0000-0000-0000-000000000001") }, Site().Features.Cast<SPFeature>().Select(f => f.DefinitionId));
            // Reopening still lists Admin Reports, now green like the other inactive definitions.
            Assert.Equal(System.Drawing.Color.Green, Opened(host, Root, "ntagi: 1842912148").Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("Admin Reports")).ForeColor);
        }
    }

    // a definition with no display name that is not activated is listed by its id, in green like the other inactive ones
    [Fact]
    public void InactiveFeatureWithoutANameIsListedByItsId()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            TreeNode features = Opened(host, At("ntagi: 1842912650"));
            // With no display name the id stands in its place, so the text is the id followed by
            // the id in brackets.
            Assert.Equal(new[] { "1d000000-0000-0000-0000-000000000005 [1d000000-0000-0000-0000-000000000005]", "Admin Pages [1d000000-0000-0000-0000-000000000002]" },
                features.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(System.Drawing.Color.Green, features.Nodes[0].ForeColor);
        }
    }

    [Fact]
    public void UserScanShowsWhatTheUserIsGrantedAcrossTheSitesDirectlyAndThroughGroups()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            Opened(host, At("All Users (3)"));
            // AllowSubsiteScan carries the scan into /team, where Ella holds Full Control
            // directly.
            Choose(host, host.Node(At("All Users (3)", @"Ella Editor [ADMIN\ella] ID=2")), "tsmItemSecurity_MouseUp",
                Input<HelperContainerPrincipalScan>(o => o.AllowSubsiteScan = true));
            // Grid's argument names the column that must be hidden; Rows then compares only the
            // columns named here.
            Assert.Equal(new[] { "/ | Member of Admin Members | Contribute", "/team | Assigned | Full Control" },
                Rows(Grid("Sec Group ID"), "Site Relative URL", "Scan Status", "Tested Value"));
        }
    }

    [Fact]
    public void GroupScanShowsTheGroupsRolesOnTheTopSite()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            Opened(host, At("Groups (2)"));
            // The group scan takes a single OK and no principal input.
            Choose(host, host.Node(At("Groups (2)", "Admin Members ID=5 (1 Users)")), "AddtsmItemSecurity_Click", OK);
            Assert.Equal(new[] { "/ | Admin Members | Assigned | Contribute" }, Rows(Grid("Sec Group ID"), "Site Relative URL", "Principal Display Name", "Scan Status", "Tested Value"));
        }
    }

    [Fact]
    public void ListScanShowsOnePrincipalsRolesOnTheListAndItsItemsListFirstWithoutGuestRolesOrSaysItFoundNone()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            Choose(host, host.Node(At("Lists", "Tasks (1 )")), "tsmItemSecurity_MouseUp",
                Input<HelperContainerPrincipalScan>(o => { o.Principal = @"ADMIN\ella"; o.AllowItemScan = true; }));
            // AllowItemScan adds the Plan item after the list's rows. The empty Membership is a
            // direct grant, and Admin Members one through the group.
            Assert.Equal(new[] { "Tasks | Document library |  | Read", "Tasks | Document library | Admin Members | Contribute", "Plan | Item |  | Read" },
                Rows(Grid("ID"), "Title", "Scope", "Membership", "Permission Level"));

            var messages = new List<string>();
            Choose(host, host.Node(At("Lists", "Tasks (1 )")), "tsmItemSecurity_MouseUp",
                Input<HelperContainerPrincipalScan>(o => o.Principal = "rita@admin.example"), ExplorerHost.Say(messages, "OK"));
            // An e-mail address also names a principal; with no roles found the scan gives a
            // message with the display name instead of a grid.
            Assert.Equal(new[] { "No permissions found for Rita Reader." }, messages);

            // a group's name scans the group's own roles
            Choose(host, host.Node(At("Lists", "Tasks (1 )")), "tsmItemSecurity_MouseUp",
                Input<HelperContainerPrincipalScan>(o => o.Principal = "Admin Members"));
            Assert.Equal(new[] { "Tasks | Document library |  | Contribute" }, Rows(Grid("ID"), "Title", "Scope", "Membership", "Permission Level"));
        }
    }

    [Fact]
    public void WebUsersAreSearchedByPartOfTheirLoginNameOrEmail()
    {
        using (var host = new ExplorerHost("admin-farm.xml"))
        {
            Choose(host, host.Node(Home), "tsmSearchUser_Click");
            // The search dialog stays open after the menu, so it is taken from OpenForms and
            // closed by the test itself.
            DialogSearchUserForm form = Application.OpenForms.OfType<DialogSearchUserForm>().Single();
            Named<TextBox>(form, "searchTextBox").Text = "RITA";
            Named<Button>(form, "searchButton").PerformClick();
            var found = (DataTable)Named<DataGridView>(form, "usersDataGridView").DataSource;
            form.Close();
            // "RITA" in capitals still finds the one user; the row's values are the id, login,
            // display name and e-mail.
            Assert.Equal(new object[] { 3, @"ADMIN\rita", "Rita Reader", "rita@admin.example" }, found.Rows.Cast<DataRow>().Single().ItemArray);
        }
    }
}
