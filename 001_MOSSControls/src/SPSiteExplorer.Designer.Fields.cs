/*
 * Declares the Windows Forms fields of the SPSiteExplorer partial class: one component container,
 * a tree view, a button, a text box, a label, a panel, an image list, a tool strip with three
 * buttons, and a context menu strip with thirty-four menu items and five separators. None of these
 * fields has an initializer, so each stays null until code assigns it, and a member access on one
 * before then throws NullReferenceException.
 */
using System.Windows.Forms;

namespace MOSSControls
{
    public partial class SPSiteExplorer
    {
        // components, created in InitializeComponent
        private System.ComponentModel.IContainer sa;
        // tree view
        private TreeView sb;
        // go button
        private Button sc;
        // address text box
        private TextBox sd;
        // address label
        private Label se;
        // address panel
        private Panel sf;
        // image list
        private ImageList sg;
        // tool strip and its buttons
        private ToolStrip sh;
        private ToolStripButton si;
        private ToolStripButton sj;
        private ToolStripButton tl;
        // context menu, its items and separators
        private ContextMenuStrip sk;
        /// <summary>
        /// The order of these fields sets no menu order; a ToolStrip shows its items in the order
        /// of its Items collection, so reordering these declarations changes nothing on screen.
        /// </summary>
        private ToolStripMenuItem sl;
        private ToolStripMenuItem sm;
        private ToolStripMenuItem sn;
        private ToolStripMenuItem so;
        private ToolStripMenuItem sp;
        private ToolStripMenuItem sv;
        private ToolStripSeparator sx;
        private ToolStripMenuItem sq;
        private ToolStripMenuItem tg;
        private ToolStripMenuItem tj;
        private ToolStripMenuItem th;
        private ToolStripMenuItem tx;
        private ToolStripMenuItem tp;
        private ToolStripMenuItem ti;
        private ToolStripMenuItem tq;
        private ToolStripMenuItem sr;
        private ToolStripMenuItem ss;
        private ToolStripSeparator sy;
        private ToolStripMenuItem st;
        private ToolStripMenuItem su;
        private ToolStripSeparator sz;
        private ToolStripMenuItem sw;
        private ToolStripMenuItem ta;
        private ToolStripMenuItem tk;
        private ToolStripSeparator tb;
        private ToolStripMenuItem tc;
        private ToolStripMenuItem td;
        private ToolStripSeparator te;
        private ToolStripMenuItem tf;
        private ToolStripMenuItem tm;
        private ToolStripMenuItem tn;
        private ToolStripMenuItem to;
        private ToolStripMenuItem tr;
        private ToolStripMenuItem ts;
        private ToolStripMenuItem tv;
        private ToolStripMenuItem tt;
        private ToolStripMenuItem tu;
        private ToolStripMenuItem tw;
        private ToolStripMenuItem ty;
    }
}
