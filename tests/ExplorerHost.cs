using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MOSSControls;

// The explorer as the example hosts it, on a fresh copy of a farm file under tests/data, and the few moves a user makes:
// clicking or right-clicking a node, clicking a menu item (found by the handler it is wired to), answering the modal
// dialogs and message boxes that open meanwhile.
public sealed class ExplorerHost : IDisposable
{
    public readonly Form Host = new Form { Width = 800, Height = 600 };
    public readonly SPSiteExplorer Explorer = new SPSiteExplorer { Dock = DockStyle.Fill, AllowContextMenu = true, EnableContextMenu = true, ShowToolbar = true };

    public ExplorerHost(string farmFile, string url = "http://moss/")
    {
        UseFarm(farmFile);
        Host.Controls.Add(Explorer);
        Host.Show();
        if (url != null) Answering(() => Explorer.RefreshTree(url));
    }

    // a fresh copy, so that changes made by one test stay out of the next
    public static string UseFarm(string farmFile)
    {
        string copy = Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N") + ".xml");
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", farmFile), copy);
        Environment.SetEnvironmentVariable("MOSS_FARM", copy);
        return copy;
    }

    public TreeView Tree => Find<TreeView>(Explorer);

    static T Find<T>(Control c) where T : Control =>
        c as T ?? c.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(x => x != null);

    // the node reached from the roots by these texts
    public TreeNode Node(params string[] texts)
    {
        TreeNodeCollection nodes = Tree.Nodes;
        TreeNode node = null;
        foreach (string text in texts)
        {
            node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == text)
                ?? throw new InvalidOperationException("no node '" + text + "' among: " + string.Join(", ", nodes.Cast<TreeNode>().Select(n => n.Text)));
            nodes = node.Nodes;
        }
        return node;
    }

    public void Click(TreeNode node, MouseButtons button = MouseButtons.Left, params Action<Form>[] answers)
    {
        Tree.SelectedNode = node;
        var args = new TreeNodeMouseClickEventArgs(node, button, 1, 0, 0);
        Answering(() => typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Tree, new object[] { args }), answers);
    }

    public void RightClick(TreeNode node) => Click(node, MouseButtons.Right);

    // a double click is what expands a node: the explorer builds its children then
    public void DoubleClick(TreeNode node, params Action<Form>[] answers)
    {
        Click(node);
        var args = new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0);
        Answering(() => typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Tree, new object[] { args }), answers);
    }

    // the context-menu item or toolbar button whose Click runs the control's handler of that name
    public ToolStripItem Item(string handler)
    {
        IEnumerable<ToolStripItem> items = Explorer.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .Select(f => f.GetValue(Explorer)).OfType<ToolStripItem>();
        return items.FirstOrDefault(i => Handlers(i).Contains(handler)) ?? throw new InvalidOperationException("no item runs " + handler);
    }

    static string[] Handlers(ToolStripItem item)
    {
        FieldInfo key = typeof(ToolStripItem).GetField("ClickEvent", BindingFlags.NonPublic | BindingFlags.Static)
            ?? typeof(ToolStripItem).GetField("EventClick", BindingFlags.NonPublic | BindingFlags.Static);
        var events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(item);
        Delegate click = events[key.GetValue(null)];
        return click == null ? new string[0] : click.GetInvocationList().Select(d => d.Method.Name).ToArray();
    }

    public void Menu(string handler, params Action<Form>[] answers)
    {
        ToolStripItem item = Item(handler);
        Answering(() => item.PerformClick(), answers);
    }

    // Runs act; each modal form or message box that opens meanwhile gets the next answer (which fills or picks and
    // closes it); one with no answer left is closed as Cancel, and one whose answer fails
    // or that stays open is closed and fails the call. Returns the texts of the forms seen.
    public static List<string> Answering(Action act, params Action<Form>[] answers)
    {
        var queue = new Queue<Action<Form>>(answers);
        var seen = new List<Form>();
        var texts = new List<string>();
        Exception failure = null;
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (!form.Modal || !form.Visible || seen.Contains(form)) continue;
                seen.Add(form);
                texts.Add(form.Text + " | " + string.Join(" ", Find<Label>(form)?.Text));
                // posted, so that a dialog the answer opens in turn is answered too
                Action<Form> answer = queue.Count > 0 ? queue.Dequeue() : Result(DialogResult.Cancel);
                form.BeginInvoke((MethodInvoker)(() =>
                {
                    try { answer(form); }
                    catch (Exception ex) { failure = failure ?? ex; form.Close(); }
                }));
            }
        };
        // a dialog still open 20 s after its answers (a failure it showed, say) is closed, so that the test fails, not hangs
        var watchdog = new Timer { Interval = 20000 };
        watchdog.Tick += (s, e) =>
        {
            Form[] open = Application.OpenForms.Cast<Form>().Where(f => f.Modal).Reverse().ToArray();
            if (open.Length == 0) return;
            failure = failure ?? new TimeoutException("dialogs still open: " + string.Join(", ", open.Select(f => f.Text)));
            foreach (Form form in open) form.Close();
        };
        timer.Start();
        watchdog.Start();
        try { act(); }
        finally { timer.Stop(); timer.Dispose(); watchdog.Dispose(); }
        if (failure != null) throw new InvalidOperationException("an answer failed", failure);
        if (queue.Count > 0) throw new InvalidOperationException(queue.Count + " answer(s) left: the dialogs did not open; seen: " + string.Join("; ", texts));
        return texts;
    }

    // answers: press the button with that text (OK, Yes, No, Cancel ...), or close with a result
    public static Action<Form> Press(string text) => form =>
    {
        Button button = All<Button>(form).FirstOrDefault(b => b.Text.Replace("&", "") == text)
            ?? throw new InvalidOperationException("no button " + text + " on " + form.GetType().Name);
        button.PerformClick();
    };

    public static Action<Form> Result(DialogResult result) => form => { form.DialogResult = result; form.Close(); };

    // answers a message box: its text kept, then the button pressed
    public static Action<Form> Say(List<string> messages, string button = "OK") => form =>
    {
        messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
        Press(button)(form);
    };

    public static IEnumerable<T> All<T>(Control c) where T : Control =>
        c.Controls.Cast<Control>().SelectMany(x => (x is T t ? new[] { t } : new T[0]).Concat(All<T>(x)));

    public void Dispose()
    {
        Host.Close();
        Host.Dispose();
    }
}
