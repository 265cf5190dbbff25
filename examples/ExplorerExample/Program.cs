using System;
using System.Linq;
using System.Windows.Forms;
using MOSSControls;

// Hosts SPSiteExplorer on the site whose URL is the first argument;
// "--uls FILE..." opens the ULS log viewer on those files instead.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        if (args.Length > 0 && args[0] == "--uls")
        {
            Application.Run(new DialogULSViewerForm { FileNames = args.Skip(1).ToArray() });
            return;
        }
        var explorer = new SPSiteExplorer
        {
            Dock = DockStyle.Fill,
            AllowContextMenu = true,
            EnableContextMenu = true,
            ShowToolbar = true,
            ShowCheckBoxes = true,
            UseWebServices = args.Contains("--ws")
        };
        var form = new Form { Text = "SPSiteExplorer", Width = 800, Height = 600 };
        form.Controls.Add(explorer);
        string url = args.FirstOrDefault(a => !a.StartsWith("--"));
        if (url != null) form.Shown += (s, e) => explorer.RefreshTree(url);
        Application.Run(form);
    }
}
