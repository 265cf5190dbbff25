/*
 * Defines the SharePoint object kinds the explorer can show, a settings holder, small helper
 * types, three context-menu handlers, disposal, and the control's layout. InitializeComponent
 * builds a toolbar, an address panel and a checkbox tree view (sb), plus a context menu whose
 * items are wired to handlers. The handlers read sb.SelectedNode.Tag, which holds SharePoint
 * objects such as SPSite, SPWeb, SPList or SPFolder, and act only when the tag has a type they
 * accept. The image list and context menu are created with the container sa, so Dispose releases
 * them through it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SharePoint;
using System.Data.SqlTypes;
using Microsoft.SharePoint.Administration;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace MOSSControls
{
    public partial class SPSiteExplorer : UserControl
    {
        /// <summary>
        /// Each member is a single bit, so kinds can be combined with bitwise OR. SitesTree and
        /// SubWebs reuse the values of Webs and SubSites and add no bits. All is 0x7FFFF, which
        /// sets the 19 bits from 0x1 through 0x40000.
        /// </summary>
        public enum MOSSObjectsEnum
        {
            Webs = 0x1,
            ContentTypes = 0x2,
            Columns = 0x4,
            SiteCollections = 0x8,
            Users = 0x10,
            Groups = 0x20,
            EventHandlers = 0x40,
            SubSites = 0x80,
            WorkflowAssociations = 0x100,
            Items = 0x200,
            Folders = 0x400,
            Files = 0x800,
            Lists = 0x1000,
            Libraries = 0x2000,
            HiddenLists = 0x4000,
            Forms = 0x8000,
            Features = 0x10000,
            Properties = 0x20000,
            Alerts = 0x40000,
            SitesTree = Webs,
            SubWebs = SubSites,
            All = 0x7FFFF
        }

        #region Properties

        /// <summary>
        /// Plain settings bag; each DefaultValue attribute matches its field's initial value.
        /// </summary>
        public class SPSiteExplorerProperties
        {
            private bool _useWebServices = false;

            private bool _allowUpdateProperties = false;

            private bool _ExportColumnsUseSchemaXML = true;

            private bool _ExportContentTypesUseSchemaXML = false;

            private bool _ExportListUseSchemaXML = false;

            private bool _ExportContentTypesUseSimpleXML = false;

            private int _maxSubSiteLevelAutoRetrieve = 1;

            [DefaultValue(1)]
            public int MaxSubSiteLevelAutoRetrieve
            {
                get { return _maxSubSiteLevelAutoRetrieve; }
                set { _maxSubSiteLevelAutoRetrieve = value; }
            }

            [DefaultValue(false)]
            public bool UseWebServices
            {
                get { return _useWebServices; }
                set { _useWebServices = value; }
            }

            [DefaultValue(false)]
            public bool AllowUpdateProperties
            {
                get { return _allowUpdateProperties; }
                set { _allowUpdateProperties = value; }
            }

            [DefaultValue(true)]
            public bool ExportColumnsUseSchemaXML
            {
                get { return _ExportColumnsUseSchemaXML; }
                set { _ExportColumnsUseSchemaXML = value; }
            }

            [DefaultValue(false)]
            public bool ExportContentTypesUseSchemaXML
            {
                get { return _ExportContentTypesUseSchemaXML; }
                set { _ExportContentTypesUseSchemaXML = value; }
            }

            [DefaultValue(false)]
            [Description("If true, the exported file cannot be used as import file later.")]
            public bool ExportListUseSchemaXML
            {
                get { return _ExportListUseSchemaXML; }
                set { _ExportListUseSchemaXML = value; }
            }

            [DefaultValue(false)]
            [Description("If true, create simple XML file for use in MOSS feature.\n Else create XML file to use in MOSSTools import feature.")]
            public bool ExportContentTypesUseSimpleXML
            {
                get { return _ExportContentTypesUseSimpleXML; }
                set { _ExportContentTypesUseSimpleXML = value; }
            }
        }

        /// <summary>
        /// Shadows System.Reflection.ConstructorInfo inside SPSiteExplorer, which is why the
        /// wrapped type is written fully qualified.
        /// </summary>
        public class ConstructorInfo
        {
            private System.Reflection.ConstructorInfo _ci = null;

            public ConstructorInfo(System.Reflection.ConstructorInfo ci)
            {
                _ci = ci;
            }

            public System.Reflection.ConstructorInfo CI
            {
                get { return _ci; }
                set { _ci = value; }
            }

            /// <summary>
            /// Writes each parameter as name(type) with no separator, e.g.
            /// "url(System.String)id(System.Guid)". Returns an empty string when nothing is wrapped
            /// or the constructor has no parameters.
            /// </summary>
            public override string ToString()
            {
                string result = string.Empty;

                if (_ci != null)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    foreach (System.Reflection.ParameterInfo param in _ci.GetParameters())
                        sb.AppendFormat("{0}({1})", param.Name, param.ParameterType);

                    result = sb.ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Pairs a group name with a key-sorted list. ToString returns the name, which list and
        /// combo controls use as display text.
        /// </summary>
        protected class ContentTypeGroup
        {
            private string _groupName;

            private SortedList<string, string> _contentTypes;

            public ContentTypeGroup(string GroupName)
            {
                _groupName = GroupName;
                ContentTypes = new SortedList<string, string>();
            }

            public string GroupName
            {
                get { return _groupName; }
                set { _groupName = value; }
            }

            public SortedList<string, string> ContentTypes
            {
                get { return _contentTypes; }
                set { _contentTypes = value; }
            }

            public override string ToString()
            {
                return _groupName;
            }
        }

        protected class FieldGroup
        {
            private string _groupName;

            private SortedList<string, string> _fields;

            public FieldGroup(string GroupName)
            {
                _groupName = GroupName;
                _fields = new SortedList<string, string>();
            }

            public string GroupName
            {
                get { return _groupName; }
                set { _groupName = value; }
            }

            public SortedList<string, string> Fields
            {
                get { return _fields; }
                set { _fields = value; }
            }

            public override string ToString()
            {
                return _groupName;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Acts only on a node whose tag text equals MOSSWeb.Webs and whose parent node holds an
        /// SPWeb.
        /// </summary>
        private void AddSubSiteMenuItem_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null)
            {
                if (sb.SelectedNode.Tag.ToString() == MOSSWeb.Webs && sb.SelectedNode.Parent != null && sb.SelectedNode.Parent.Tag is SPWeb)
                {
                    DialogInputForm dialog = new DialogInputForm();
                    // The dialog edits this empty container, and its Title and UniqueId are read
                    // back after OK.
                    dialog.SelectedObject = new HelperContainerBase((string)null, 0, Guid.Empty);
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        dialog.Hide();
                        string title = ((HelperContainerBase)dialog.SelectedObject).Title;
                        Guid id = ((HelperContainerBase)dialog.SelectedObject).UniqueId;
                        SPWeb parentWeb = (SPWeb)sb.SelectedNode.Parent.Tag;
                        SPWeb web = null;
                        // With no id entered, the first child web with an exactly matching title
                        // is taken. If no title matches, web stays null and is passed on as null.
                        if (id == Guid.Empty)
                        {
                            foreach (SPWeb subWeb in parentWeb.Webs)
                                if (web == null && subWeb.Title == title) web = subWeb;
                        }
                        else
                            web = parentWeb.Webs[id];
                        AddWebs(sb.SelectedNode, web, 0);
                    }
                    // Reached after both OK and cancel, so the dialog is always disposed.
                    dialog.Dispose();
                }
            }
        }

        /// <summary>
        /// Tags of any other type, including SPSite, are ignored.
        /// </summary>
        private void PropertiesMenuItem_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null)
            {
                object tag = sb.SelectedNode.Tag;
                if (tag is SPWeb || tag is SPList || tag is SPFolder)
                    BindProperties(tag);
            }
        }

        /// <summary>
        /// Unlike the properties handler, this one also accepts an SPSite tag.
        /// </summary>
        private void CalculateFilesSizeMenuItem_Click(object sender, System.EventArgs e)
        {
            if (sb.SelectedNode != null && sb.SelectedNode.Tag != null)
            {
                object tag = sb.SelectedNode.Tag;
                if (tag is SPSite || tag is SPWeb || tag is SPList || tag is SPFolder)
                    CalculateFilesSize(tag);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // sa owns the image list and context menu, so disposing it disposes them too.
            if (disposing && sa != null)
                sa.Dispose();
            base.Dispose(disposing);
        }

        #endregion Methods

        /// <summary>
        /// Layout is suspended while controls are configured and resumed at the end, so docking is
        /// computed once. Docked controls are laid out from the end of the Controls collection
        /// backwards. The toolbar (added last) takes the top edge, the address panel sits below it,
        /// and the tree view (added first) fills the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            sa = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SPSiteExplorer));
            sb = new TreeView();
            sg = new ImageList(sa);
            sd = new TextBox();
            sc = new Button();
            se = new Label();
            sf = new Panel();
            sh = new ToolStrip();
            si = new ToolStripButton();
            sj = new ToolStripButton();
            tl = new ToolStripButton();
            sk = new ContextMenuStrip(sa);
            sl = new ToolStripMenuItem();
            sm = new ToolStripMenuItem();
            sn = new ToolStripMenuItem();
            so = new ToolStripMenuItem();
            sp = new ToolStripMenuItem();
            sv = new ToolStripMenuItem();
            sx = new ToolStripSeparator();
            sq = new ToolStripMenuItem();
            tg = new ToolStripMenuItem();
            tj = new ToolStripMenuItem();
            th = new ToolStripMenuItem();
            tx = new ToolStripMenuItem();
            tp = new ToolStripMenuItem();
            ti = new ToolStripMenuItem();
            tq = new ToolStripMenuItem();
            sr = new ToolStripMenuItem();
            ss = new ToolStripMenuItem();
            sy = new ToolStripSeparator();
            st = new ToolStripMenuItem();
            su = new ToolStripMenuItem();
            sz = new ToolStripSeparator();
            sw = new ToolStripMenuItem();
            ta = new ToolStripMenuItem();
            tk = new ToolStripMenuItem();
            tb = new ToolStripSeparator();
            tc = new ToolStripMenuItem();
            td = new ToolStripMenuItem();
            te = new ToolStripSeparator();
            tf = new ToolStripMenuItem();
            tm = new ToolStripMenuItem();
            tn = new ToolStripMenuItem();
            to = new ToolStripMenuItem();
            tr = new ToolStripMenuItem();
            ts = new ToolStripMenuItem();
            tv = new ToolStripMenuItem();
            tt = new ToolStripMenuItem();
            tu = new ToolStripMenuItem();
            tw = new ToolStripMenuItem();
            ty = new ToolStripMenuItem();
            sf.SuspendLayout();
            sh.SuspendLayout();
            sk.SuspendLayout();
            this.SuspendLayout();
            //
            // tree view
            //
            sb.CheckBoxes = true;
            sb.Dock = DockStyle.Fill;
            sb.HideSelection = false;
            sb.ImageIndex = 0;
            sb.ImageList = sg;
            sb.Location = new Point(0, 53);
            sb.Margin = new Padding(4);
            sb.Name = "";
            sb.SelectedImageIndex = 0;
            sb.Size = new Size(389, 273);
            sb.TabIndex = 37;
            sb.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(SPTreeView_NodeMouseClick);
            //
            // image list
            //
            sg.Images.AddStrip(new Bitmap(16 * 37, 16));
            sg.TransparentColor = Color.Transparent;
            sg.Images.SetKeyName(0, "");
            sg.Images.SetKeyName(1, "");
            sg.Images.SetKeyName(2, "");
            sg.Images.SetKeyName(3, "");
            sg.Images.SetKeyName(4, "");
            sg.Images.SetKeyName(5, "");
            sg.Images.SetKeyName(6, "");
            sg.Images.SetKeyName(7, "");
            sg.Images.SetKeyName(8, "");
            sg.Images.SetKeyName(9, "");
            sg.Images.SetKeyName(10, "");
            sg.Images.SetKeyName(11, "");
            sg.Images.SetKeyName(12, "");
            sg.Images.SetKeyName(13, "");
            sg.Images.SetKeyName(14, "");
            sg.Images.SetKeyName(15, "");
            sg.Images.SetKeyName(16, "");
            sg.Images.SetKeyName(17, "");
            sg.Images.SetKeyName(18, "");
            sg.Images.SetKeyName(19, "");
            sg.Images.SetKeyName(20, "");
            sg.Images.SetKeyName(21, "");
            sg.Images.SetKeyName(22, "");
            sg.Images.SetKeyName(23, "");
            sg.Images.SetKeyName(24, "");
            sg.Images.SetKeyName(25, "");
            sg.Images.SetKeyName(26, "");
            sg.Images.SetKeyName(27, "");
            sg.Images.SetKeyName(28, "");
            sg.Images.SetKeyName(29, "");
            sg.Images.SetKeyName(30, "");
            sg.Images.SetKeyName(31, "");
            sg.Images.SetKeyName(32, "");
            sg.Images.SetKeyName(33, "");
            sg.Images.SetKeyName(34, "");
            sg.Images.SetKeyName(35, "");
            sg.Images.SetKeyName(36, "");
            //
            // address text box
            //
            sd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            sd.Location = new Point(38, 5);
            sd.Name = "";
            sd.Size = new Size(319, 20);
            sd.TabIndex = 38;
            sd.Text = "";
            sd.KeyUp += new KeyEventHandler(menu_btnRefreshTree);
            //
            // go button
            //
            sc.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            sc.BackgroundImage = (Image)resources.GetObject("");
            sc.BackgroundImageLayout = ImageLayout.Stretch;
            sc.FlatAppearance.BorderSize = 0;
            sc.FlatStyle = FlatStyle.Flat;
            sc.ImageKey = "";
            sc.Location = new Point(361, 3);
            sc.Name = "";
            sc.Size = new Size(25, 22);
            sc.TabIndex = 39;
            sc.TextImageRelation = TextImageRelation.ImageAboveText;
            sc.UseVisualStyleBackColor = true;
            sc.Click += new EventHandler(menu_RemoveSelected_Click);
            //
            // address label
            //
            se.AutoSize = true;
            se.Location = new Point(3, 9);
            se.Name = "";
            se.Size = new Size(29, 13);
            se.TabIndex = 40;
            se.Text = "";
            //
            // address panel
            //
            sf.Controls.Add(se);
            sf.Controls.Add(sd);
            sf.Controls.Add(sc);
            sf.Dock = DockStyle.Top;
            sf.Location = new Point(0, 25);
            sf.Name = "";
            sf.Size = new Size(389, 28);
            sf.TabIndex = 41;
            //
            // tool strip
            //
            sh.Items.AddRange(new ToolStripItem[] { si, sj, tl });
            sh.Location = new Point(0, 0);
            sh.Name = "";
            sh.Size = new Size(389, 25);
            sh.TabIndex = 42;
            sh.Text = "";
            si.DisplayStyle = ToolStripItemDisplayStyle.Text;
            si.Image = (Image)resources.GetObject("");
            si.ImageTransparentColor = Color.Magenta;
            si.Name = "";
            si.Size = new Size(60, 22);
            si.Text = "";
            si.Click += new EventHandler(tsmRefresh_Click);
            sj.DisplayStyle = ToolStripItemDisplayStyle.Text;
            sj.Image = (Image)resources.GetObject("");
            sj.ImageTransparentColor = Color.Magenta;
            sj.Name = "";
            sj.Size = new Size(50, 22);
            sj.Text = "";
            tl.DisplayStyle = ToolStripItemDisplayStyle.Text;
            tl.Image = (Image)resources.GetObject("");
            tl.ImageTransparentColor = Color.Magenta;
            tl.Name = "";
            tl.Size = new Size(93, 22);
            tl.Text = "";
            tl.Click += new EventHandler(tsmDeleteAllListItems_Click);
            //
            // context menu
            //
            sk.Items.AddRange(new ToolStripItem[] {
                sl, sm, sn, so, sp, sv, sx, sq, tg, tj,
                th, tx, tp, ti, tq, ty, sr, ss, sy, st,
                su, sz, sw, ta, tk, tb, tc, td, te, tf,
                tm, tn, to, tr, ts, tv, tt, tu, tw });
            sk.Name = "";
            sk.Size = new Size(234, 804);
            sl.Name = "";
            sl.Size = new Size(233, 22);
            sl.Text = "";
            sm.Name = "";
            sm.Size = new Size(233, 22);
            sm.Text = "";
            sn.Name = "";
            sn.Size = new Size(233, 22);
            sn.Text = "";
            so.Name = "";
            so.Size = new Size(233, 22);
            so.Text = "";
            sp.Name = "";
            sp.Size = new Size(233, 22);
            sp.Text = "";
            sv.Name = "";
            sv.Size = new Size(233, 22);
            sv.Text = "";
            sx.Name = "";
            sx.Size = new Size(230, 6);
            sq.Name = "";
            sq.Size = new Size(233, 22);
            sq.Text = "";
            tg.Name = "";
            tg.Size = new Size(233, 22);
            tg.Text = "";
            tg.Click += new EventHandler(tsmQuery_Click);
            tj.Name = "";
            tj.Size = new Size(233, 22);
            tj.Text = "";
            th.Name = "";
            th.Size = new Size(233, 22);
            th.Text = "";
            tx.Name = "";
            tx.Size = new Size(233, 22);
            tx.Text = "";
            tx.Click += new EventHandler(tsmiSPWebs_Click);
            tp.Name = "";
            tp.Size = new Size(233, 22);
            tp.Text = "";
            ti.Name = "";
            ti.Size = new Size(233, 22);
            ti.Text = "";
            tq.Name = "";
            tq.Size = new Size(233, 22);
            tq.Text = "";
            sr.Name = "";
            sr.Size = new Size(233, 22);
            sr.Text = "";
            sr.Click += new EventHandler(tsmiGetContentTypeById_Click);
            ss.Name = "";
            ss.Size = new Size(233, 22);
            ss.Text = "";
            ss.Click += new EventHandler(tsmiGetFieldById_Click);
            sy.Name = "";
            sy.Size = new Size(230, 6);
            st.Name = "";
            st.Size = new Size(233, 22);
            st.Text = "";
            st.Click += new EventHandler(tsmEmptyRecycleBin_Click);
            su.Name = "";
            su.Size = new Size(233, 22);
            su.Text = "";
            su.Click += new EventHandler(tsmRecycleAll_Click);
            sz.Name = "";
            sz.Size = new Size(230, 6);
            sw.Name = "";
            sw.Size = new Size(233, 22);
            sw.Text = "";
            sw.Click += new EventHandler(tsmAddJobDefinition_Click);
            ta.Name = "";
            ta.Size = new Size(233, 22);
            ta.Text = "";
            ta.Click += new EventHandler(tsmDeleteJobDefinition_Click);
            tk.Name = "";
            tk.Size = new Size(233, 22);
            tk.Text = "";
            tk.Click += new EventHandler(tsmRunJobDefinition_Click);
            tb.Name = "";
            tb.Size = new Size(230, 6);
            tc.Name = "";
            tc.Size = new Size(233, 22);
            tc.Text = "";
            tc.Click += new EventHandler(tsmAddEventHandler_Click);
            td.Name = "";
            td.Size = new Size(233, 22);
            td.Text = "";
            td.Click += new EventHandler(tsmRemoveEventHandler_Click);
            te.Name = "";
            te.Size = new Size(230, 6);
            tf.Name = "";
            tf.Size = new Size(233, 22);
            tf.Text = "";
            tf.Click += new EventHandler(tsmAssociations_Click);
            tm.Name = "";
            tm.Size = new Size(233, 22);
            tm.Text = "";
            tm.Click += new EventHandler(tsmSearchUser_Click);
            tn.Name = "";
            tn.Size = new Size(233, 22);
            tn.Text = "";
            tn.Click += new EventHandler(tsmItemSecurity_MouseUp);
            to.Name = "";
            to.Size = new Size(233, 22);
            to.Text = "";
            to.Click += new EventHandler(AddtsmItemSecurity_Click);
            tr.Name = "";
            tr.Size = new Size(233, 22);
            tr.Text = "";
            tr.Click += new EventHandler(tsmNavigationManager_Click);
            ts.Name = "";
            ts.Size = new Size(233, 22);
            ts.Text = "";
            ts.Click += new EventHandler(tsmFeatures_Click);
            tv.Name = "";
            tv.Size = new Size(233, 22);
            tv.Text = "";
            tv.Click += new EventHandler(tsmRemoveFeature_Click);
            tt.Name = "";
            tt.Size = new Size(233, 22);
            tt.Text = "";
            tt.Click += new EventHandler(AddSubSiteMenuItem_Click);
            tu.Name = "";
            tu.Size = new Size(233, 22);
            tu.Text = "";
            tu.Click += new EventHandler(PropertiesMenuItem_Click);
            tw.Name = "";
            tw.Size = new Size(233, 22);
            tw.Text = "";
            tw.Click += new EventHandler(CalculateFilesSizeMenuItem_Click);
            ty.Name = "";
            ty.Size = new Size(233, 22);
            ty.Text = "";
            ty.Click += new EventHandler(tsmiMoveItems_Click);
            //
            // SPSiteExplorer
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(sb);
            this.Controls.Add(sf);
            this.Controls.Add(sh);
            this.Name = "";
            this.Size = new Size(389, 326);
            sf.ResumeLayout(false);
            sf.PerformLayout();
            sh.ResumeLayout(false);
            sh.PerformLayout();
            sk.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
