/*
 * Edits the navigation of a SharePoint web: a site explorer on the left lists webs, lists,
 * folders, views, forms and items, and a tree on the right mirrors the web's Quick Launch and Top
 * Navigation Bar. Each tree node's Name holds either a root key or the navigation node's numeric
 * id. Every edit looks up that id through spWeb.Navigation.GetNodeById, changes the node, saves
 * it, and then rebuilds the whole tree through BindSiteNavigation. Rebuilding reopens spWeb from
 * the explorer's site, so WebUrl must be set before the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SharePoint.Navigation;
using Microsoft.SharePoint;

namespace MOSSControls
{
	public class DialogManageNavigationForm : Form
	{
		/// <summary>
		/// These are the Names of the root tree nodes, and AddNewNode switches on them to choose
		/// the target collection; BindSiteNavigation creates only the Quick Launch and Top
		/// Navigation Bar roots.
		/// </summary>
		protected const string KEY_GLOBAL_NODES = "GlobalNodes";
		protected const string KEY_TOP_NAVIGATION_BAR = "TopNavigationBar";
		protected const string KEY_QUICK_LAUNCH = "QuickLaunch";

		private System.Windows.Forms.SplitContainer splitContainer1;

		private MOSSControls.SPSiteExplorer spSiteExplorer1;

		private System.Windows.Forms.SplitContainer splitContainer2;

		private System.Windows.Forms.Button btnMoveNodeUp;

		private System.Windows.Forms.TreeView treeView1;

		private System.Windows.Forms.Button btnMoveNodeDown;

		private System.Windows.Forms.Button btnCancel;

		private System.Windows.Forms.Button btnOK;

		private System.Windows.Forms.Button btnAddNode;

		private System.Windows.Forms.Button btnRemoveNode;

		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;

		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;

		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;

		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;

		/// <summary>
		/// This is read only in the Load handler, so it must be assigned before the form is shown.
		/// </summary>
		private string webUrl;

		private System.ComponentModel.IContainer components = null;

		protected Microsoft.SharePoint.SPSite spSite = null;

		/// <summary>
		/// RefreshSPWeb replaces this web and disposes the old one on every rebind, and every
		/// navigation lookup in the form goes through it.
		/// </summary>
		protected Microsoft.SharePoint.SPWeb spWeb = null;

		public DialogManageNavigationForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// HideSelection is off so the chosen node stays marked while the side buttons have focus,
		/// and LabelEdit sends label changes to treeView1_AfterLabelEdit.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.btnAddNode = new System.Windows.Forms.Button();
			this.btnRemoveNode = new System.Windows.Forms.Button();
			this.spSiteExplorer1 = new MOSSControls.SPSiteExplorer();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.btnMoveNodeDown = new System.Windows.Forms.Button();
			this.btnMoveNodeUp = new System.Windows.Forms.Button();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.btnAddNode);
			this.splitContainer1.Panel1.Controls.Add(this.btnRemoveNode);
			this.splitContainer1.Panel1.Controls.Add(this.spSiteExplorer1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.Size = new System.Drawing.Size(534, 448);
			this.splitContainer1.SplitterDistance = 262;
			this.splitContainer1.TabIndex = 1;
			// 
			// btnAddNode
			// 
			this.btnAddNode.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnAddNode.Font = new System.Drawing.Font("Webdings", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnAddNode.Location = new System.Drawing.Point(227, 212);
			this.btnAddNode.Name = "btnAddNode";
			this.btnAddNode.Size = new System.Drawing.Size(32, 38);
			this.btnAddNode.TabIndex = 4;
			this.btnAddNode.Text = "4";
			this.btnAddNode.UseVisualStyleBackColor = true;
			this.btnAddNode.Click += new System.EventHandler(this.btnAddNode_Click);
			// 
			// btnRemoveNode
			// 
			this.btnRemoveNode.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnRemoveNode.Font = new System.Drawing.Font("Webdings", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnRemoveNode.Location = new System.Drawing.Point(227, 143);
			this.btnRemoveNode.Name = "btnRemoveNode";
			this.btnRemoveNode.Size = new System.Drawing.Size(32, 38);
			this.btnRemoveNode.TabIndex = 3;
			this.btnRemoveNode.Text = "3";
			this.btnRemoveNode.UseVisualStyleBackColor = true;
			this.btnRemoveNode.Click += new System.EventHandler(this.btnRemoveNode_Click);
			// 
			// SPSiteExplorer1
			// 
			this.spSiteExplorer1.Dock = System.Windows.Forms.DockStyle.Left;
			this.spSiteExplorer1.EnableApplicationDoEvents = true;
			this.spSiteExplorer1.Location = new System.Drawing.Point(0, 0);
			this.spSiteExplorer1.Name = "SPSiteExplorer1";
			this.spSiteExplorer1.ShowAddressBar = false;
			this.spSiteExplorer1.Size = new System.Drawing.Size(221, 448);
			this.spSiteExplorer1.TabIndex = 0;
			this.spSiteExplorer1.URL = "http://localhost:8001";
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.btnMoveNodeDown);
			this.splitContainer2.Panel1.Controls.Add(this.btnMoveNodeUp);
			this.splitContainer2.Panel1.Controls.Add(this.treeView1);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.btnCancel);
			this.splitContainer2.Panel2.Controls.Add(this.btnOK);
			this.splitContainer2.Size = new System.Drawing.Size(268, 448);
			this.splitContainer2.SplitterDistance = 396;
			this.splitContainer2.TabIndex = 0;
			// 
			// btnMoveNodeDown
			// 
			this.btnMoveNodeDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnMoveNodeDown.Location = new System.Drawing.Point(221, 212);
			this.btnMoveNodeDown.Name = "btnMoveNodeDown";
			this.btnMoveNodeDown.Size = new System.Drawing.Size(44, 38);
			this.btnMoveNodeDown.TabIndex = 2;
			this.btnMoveNodeDown.Text = "5";
			this.btnMoveNodeDown.UseVisualStyleBackColor = true;
			this.btnMoveNodeDown.Click += new System.EventHandler(this.btnMoveNodeDown_Click);
			// 
			// btnMoveNodeUp
			// 
			this.btnMoveNodeUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.btnMoveNodeUp.Location = new System.Drawing.Point(221, 143);
			this.btnMoveNodeUp.Name = "btnMoveNodeUp";
			this.btnMoveNodeUp.Size = new System.Drawing.Size(44, 38);
			this.btnMoveNodeUp.TabIndex = 1;
			this.btnMoveNodeUp.Text = "6";
			this.btnMoveNodeUp.UseVisualStyleBackColor = true;
			this.btnMoveNodeUp.Click += new System.EventHandler(this.btnMoveNodeUp_Click);
			// 
			// treeView1
			// 
			this.treeView1.ContextMenuStrip = this.contextMenuStrip1;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeView1.HideSelection = false;
			this.treeView1.LabelEdit = true;
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(218, 396);
			this.treeView1.TabIndex = 0;
			this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
			this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
			this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(129, 70);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(128, 22);
			this.toolStripMenuItem1.Text = "Item";
			this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(128, 22);
			this.toolStripMenuItem2.Text = "Heading";
			this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(128, 22);
			this.toolStripMenuItem3.Text = "Remove";
			this.toolStripMenuItem3.Click += new System.EventHandler(this.toolStripMenuItem3_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(151, 13);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnOK.Location = new System.Drawing.Point(47, 13);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// DialogManageNavigationForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(534, 448);
			this.Controls.Add(this.splitContainer1);
			this.Name = "ManageNavigation";
			this.Text = "ManageNavigation";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogManageNavigationForm_FormClosing);
			this.Load += new System.EventHandler(this.ManageNavigation_Load);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		public string WebUrl
		{
			get
			{
				return webUrl;
			}
			set
			{
				webUrl = value;
			}
		}

		/// <summary>
		/// OK and Cancel only close the form; each edit is saved to SharePoint at the moment it is
		/// made.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// With an empty WebUrl both trees stay blank. The explorer must be refreshed first,
		/// because binding opens spWeb from the explorer's site.
		/// </summary>
		private void ManageNavigation_Load(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(webUrl))
			{
				spSiteExplorer1.MOSSObjects = MOSSControls.SPSiteExplorer.MOSSObjectsEnum.SitesTree |
								MOSSControls.SPSiteExplorer.MOSSObjectsEnum.SubWebs;
				spSiteExplorer1.RefreshTree(webUrl);

				BindSiteNavigation();
			}
		}

		private void btnAddNode_Click(object sender, EventArgs e)
		{
			AddNode(spSiteExplorer1.SelectedNode);
		}

		private void btnRemoveNode_Click(object sender, EventArgs e)
		{
			RemoveNode(treeView1.SelectedNode);
		}

		#region Methods
		/// <summary>
		/// Only a Tag of one of six SharePoint types is accepted, and its URL is taken from that
		/// object (a list supplies its root folder's URL). If no node is selected in the navigation
		/// tree, the dialog still opens but nothing is added.
		/// </summary>
		protected void AddNode(TreeNode node)
		{
			//Sets the URL along with the node as the title
			if (node != null && node.Tag != null && ((node.Tag is SPWeb)
				|| (node.Tag is SPList)
				|| (node.Tag is SPFolder)
				|| (node.Tag is SPView)
				|| (node.Tag is SPForm)
				|| (node.Tag is SPListItem))
			)
			{
				string url = null;
				if (node.Tag is SPWeb)
					url = (node.Tag as SPWeb).Url;
				else if (node.Tag is SPList)
					url = (node.Tag as SPList).RootFolder.Url;
				else if (node.Tag is SPFolder)
					url = (node.Tag as SPFolder).Url;
				else if (node.Tag is SPView)
					url = (node.Tag as SPView).Url;
				else if (node.Tag is SPForm)
					url = (node.Tag as SPForm).Url;
				else if (node.Tag is SPListItem)
					url = (node.Tag as SPListItem).Url;
				
				AddNewNode(treeView1.SelectedNode, node.Text, url, false);
			}
		}

		/// <summary>
		/// Only leaf nodes with a numeric Name can be deleted, so root entries stay. The parent is
		/// read before Delete so that the rebuilt tree can expand back to it.
		/// </summary>
		protected void RemoveNode(TreeNode node)
		{
			if (node != null)
			{
				if (node.Nodes.Count == 0)
				{
					int navRootNodeId = -1;
					if (int.TryParse(node.Name, out navRootNodeId))
					{
						SPNavigationNode navNode = spWeb.Navigation.GetNodeById(navRootNodeId);
						SPNavigationNode parentNode = navNode.Parent;

						navNode.Delete();

						BindSiteNavigation(parentNode.Id.ToString());
					}
				}
				else
				{
					MessageBox.Show("Please remove child nodes first");
				}
			}
		}

		/// <summary>
		/// Move puts the node after the given sibling. Down: a node at index 2 goes after index 3,
		/// which swaps it with its next sibling, and the last node stays. Up: a node at index 3
		/// goes after index 1 and lands at 2; index 1 needs MoveToFirst because nothing precedes
		/// index 0, and index 0 stays.
		/// </summary>
		protected void MoveNode(TreeNode node, bool directionDown)
		{
			if (node != null)
			{
				int navRootNodeId = -1;
				if (int.TryParse(node.Name, out navRootNodeId))
				{
					SPNavigationNode navNode = spWeb.Navigation.GetNodeById(navRootNodeId);
					SPNavigationNode newParentNode = null;

					SPNavigationNodeCollection parentNodesCol = navNode.Parent.Children;
					int itemIndex = -1;

					for (int i = 0; i < parentNodesCol.Count; i++)
						if (parentNodesCol[i].Id == navNode.Id)
						{
							itemIndex = i;
							break;
						}

					if (directionDown)
					{
						if (itemIndex < parentNodesCol.Count - 1)
						{
							//moving the node down between 2nd, 3rd etc. node and 2nd to last
							newParentNode = parentNodesCol[itemIndex + 1];
							navNode.Move(parentNodesCol, newParentNode);
						}
					}
					else
					{
						if (itemIndex > 1)
						{
							//moving the node up between 2nd, 3rd etc. node and the last
							newParentNode = parentNodesCol[itemIndex - 2];
							navNode.Move(parentNodesCol, newParentNode);
						}
						else if (itemIndex == 1)
						{
							navNode.MoveToFirst(parentNodesCol);
						}
					}

					// The rebuild replaces every TreeNode, so the moved node is found again by its
					// id Name and reselected, which lets repeated clicks keep working.
					BindSiteNavigation(node.Name);

					//original node was changed, thus find it again
					TreeNode[] treeNode = treeView1.Nodes.Find(node.Name, true);
					if (treeNode != null && treeNode.Length > 0)
						treeView1.SelectedNode = treeNode[0];
				}
			}
		}

		protected void BindSiteNavigation()
		{
			BindSiteNavigation(null);
		}

		/// <summary>
		/// Binds site navigation to the tree view; expands path to the chosen item
		/// </summary>
		/// <param name="expandNodeToKey">Key of the node to expand to</param>
		protected void BindSiteNavigation(string expandNodeToKey)
		{
			// The tree is rebuilt from scratch rather than patched, after reopening spWeb.
			if (treeView1.Nodes.Count > 0)
				treeView1.Nodes.Clear();

			RefreshSPWeb();

			TreeNode quickLaunch = treeView1.Nodes.Add(KEY_QUICK_LAUNCH, KEY_QUICK_LAUNCH);
			BindNavigationNode(spWeb.Navigation.QuickLaunch, quickLaunch);

			TreeNode topBar = treeView1.Nodes.Add(KEY_TOP_NAVIGATION_BAR, KEY_TOP_NAVIGATION_BAR);
			BindNavigationNode(spWeb.Navigation.TopNavigationBar, topBar);

			// Find searches every level, and the first match is expanded along with all its
			// ancestors.
			if (!string.IsNullOrEmpty(expandNodeToKey))
			{
				TreeNode[] treeNode = treeView1.Nodes.Find(expandNodeToKey, true);
				if (treeNode != null && treeNode.Length > 0)
				{
					ExpandParentNode(treeNode[0], true);
				}
			}
		}

		/// <summary>
		/// Naming each tree node with its navigation id is what lets the edit, move and remove
		/// handlers find it again with GetNodeById.
		/// </summary>
		protected void BindNavigationNode(SPNavigationNodeCollection nodes, TreeNode parentNode)
		{
			foreach (SPNavigationNode node in nodes)
			{
				TreeNode childNode = null;

				if (parentNode != null)
					childNode = parentNode.Nodes.Add(node.Id.ToString(), node.Title);
				else
					childNode = treeView1.Nodes.Add(node.Id.ToString(), node.Title);

				if(node.Children.Count > 0)
				{
					BindNavigationNode(node.Children, childNode);
				}
			}
			if (parentNode == null)
				treeView1.Nodes.Add("<new>", "New Item");
		}

		protected void ExpandParentNode(TreeNode node, bool expandAllParents)
		{
			node.Expand();
			if (node.Parent != null)
			{
				if (expandAllParents)
				{
					ExpandParentNode(node.Parent, expandAllParents);
				}
			}
		}

		/// <summary>
		/// The node is appended before its properties are set and Update saves them. A heading gets
		/// a header point type when it has no URL and a page header type when it has one.
		/// </summary>
		protected void AddNavigationNode(SPNavigationNodeCollection parentNodesCol, string title, string url, bool isExternal, bool isHeading)
		{
			SPNavigationNode newNode = new SPNavigationNode(title, url, isExternal);

			parentNodesCol.AddAsLast(newNode);

			newNode.Properties["vti_niscachetimestamp"] = DateTime.Now;
			newNode.Properties["vti_nisratimestamp"] = DateTime.Now;
			newNode.Properties["NavigationNodeType"] = string.Empty;
			newNode.Properties["Microsoft.SharePoint.Navigation.SimpleLink"] = string.Empty;
			newNode.Properties["Microsoft.SharePoint.Navigation.NodeAudience"] = string.Empty;
			newNode.Properties["NavigationNodeType"] = "ShortcutLink";

			if (isHeading)
			{
				newNode.Properties["Microsoft.SharePoint.Navigation.PointType"] = string.IsNullOrEmpty(url) ? "System.String;#PointType_Header" : "System.String;#PointType_PageHeader";
				newNode.Properties["Microsoft.SharePoint.Navigation.NewWindow"] = string.Empty;
				newNode.Properties["Microsoft.SharePoint.Publishing.Navigation.PublishingHyperlink.NodeType"] = "Non-Heading";
				newNode.Properties["Microsoft.SharePoint.Navigation.PublishingHyperlink.Description"] = string.Empty;
				newNode.Properties["NavigationNodeType"] = "Heading";
			}

			newNode.Update();
		}

		/// <summary>
		/// This runs however the form closes, whether through OK, Cancel or the window frame.
		/// </summary>
		private void DialogManageNavigationForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (spWeb != null)
				spWeb.Dispose();
			if (spSite != null)
				spSite.Dispose();

		}
		/// <summary>
		/// When a rename with a numeric Name fails to save, the edit is cancelled so the label
		/// reverts. Any other node, such as a root entry, opens the add dialog instead, with the
		/// typed label as the new child's title; the label change is kept only if AddNewNode
		/// reports success.
		/// </summary>
		private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			int nodeId = -1;
			if (int.TryParse(e.Node.Name, out nodeId))
			{
				SPNavigationNode navNode = spWeb.Navigation.GetNodeById(nodeId);
				// The tree hands on no label (null) when the edit ends with the text unchanged or cancelled.
				if (navNode != null && e.Label != null)
				{
					navNode.Title = e.Label;
					try
					{
						navNode.Update();
					}
					catch (Exception)
					{
						e.CancelEdit = true;
					}
				}
			}
			else
			{
				bool success= AddNewNode(e.Node, e.Label, string.Empty, false);
				if (!success) e.CancelEdit = true;
			}
		}

		//Add
		private void toolStripMenuItem1_Click(object sender, EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				AddNewNode(treeView1.SelectedNode, string.Empty, string.Empty, false);
			}
		}

		/// <summary>
		/// On OK the node is added either to the root collection named by parentNode, or to the
		/// children of the navigation node whose id that Name holds. Only that last case returns
		/// true; a cancelled dialog, a null parent, a non-numeric Name or an exception all return
		/// false. Exceptions are shown in a message box.
		/// </summary>
		protected bool AddNewNode(TreeNode parentNode, string title, string url, bool isExternal)
		{
			bool success = false;
			using (DialogInputForm inputForm = new DialogInputForm())
			{
				inputForm.SelectedObject = new WrapperClasses.NavigationNodeWrapperClass(title, url, isExternal, null, null, false);
				if (inputForm.ShowDialog(this) == DialogResult.OK)
				{
					WrapperClasses.NavigationNodeWrapperClass n = inputForm.SelectedObject as WrapperClasses.NavigationNodeWrapperClass;
					try
					{
						if (parentNode != null)
						{
							switch (parentNode.Name)
							{
								case KEY_GLOBAL_NODES:
									break;
								case KEY_QUICK_LAUNCH:
									AddNavigationNode(spWeb.Navigation.QuickLaunch,
													  n.Title, n.Url, n.IsExternal, n.IsHeading);
									
									BindSiteNavigation(KEY_QUICK_LAUNCH);
									break;
								case KEY_TOP_NAVIGATION_BAR:
									AddNavigationNode(spWeb.Navigation.TopNavigationBar,
													  n.Title, n.Url, n.IsExternal, n.IsHeading);
									BindSiteNavigation(KEY_TOP_NAVIGATION_BAR);
									break;
								default:
									int parentNodeId = -1;
									if (int.TryParse(parentNode.Name, out parentNodeId))
									{
										SPNavigationNode parentNavigationNode = spWeb.Navigation.GetNodeById(parentNodeId);
										if (parentNavigationNode != null)
										{
											AddNavigationNode(parentNavigationNode.Children, 
															  n.Title, n.Url, n.IsExternal, n.IsHeading);
											success = true;

											BindSiteNavigation(parentNavigationNode.Id.ToString());
										}
									}
									break;
							}
						}
					}
					catch (Exception exc)
					{
						MessageBox.Show(exc.ToString());
					}
				}

				inputForm.Close();
			}
			return success;
		}

		//Edit
		protected bool EditNode(TreeNode node)
		{
			bool success = false;

			int navRootNodeId = -1;
			if (int.TryParse(node.Name, out navRootNodeId))
			{
				try
				{
					SPNavigationNode navNode = spWeb.Navigation.GetNodeById(navRootNodeId);
					if (navNode != null)
					{
						using (DialogInputForm inputForm = new DialogInputForm())
						{
							inputForm.SelectedObject = 
								new WrapperClasses.NavigationNodeWrapperClass(
									navNode.Title, navNode.Url, navNode.IsExternal, 
									navNode.Properties["Microsoft.SharePoint.Navigation.NodeAudience"] as string,
									navNode.Properties["Microsoft.SharePoint.Navigation.NewWindow"] as string,
									((navNode.Properties["NavigationNodeType"] as string) == "Heading")
									);
							if (inputForm.ShowDialog(this) == DialogResult.OK)
							{
								WrapperClasses.NavigationNodeWrapperClass n = inputForm.SelectedObject as WrapperClasses.NavigationNodeWrapperClass;
								navNode.Title = n.Title;
								navNode.Url = n.Url;
								// An audience already in compiled form is stored unchanged. A
								// plain Farm\Administrators becomes
								// SPT_AudienceClaimType#Farm\Administrators#SPT_AudienceCompilationType#AS001,
								// and an empty audience clears the property.
								if (!string.IsNullOrEmpty(n.TargetAudience))
								{
									if (n.TargetAudience.StartsWith("SPT_AudienceCompilationType"))
										navNode.Properties["Microsoft.SharePoint.Navigation.NodeAudience"] = n.TargetAudience;
									else//For simple claims such as "Farm\Administrators" user must specify claim type
										navNode.Properties["Microsoft.SharePoint.Navigation.NodeAudience"] 
											= string.Format("SPT_AudienceClaimType#{0}#SPT_AudienceCompilationType#AS001", n.TargetAudience);
								}
								else
									navNode.Properties["Microsoft.SharePoint.Navigation.NodeAudience"] = null;
								navNode.Properties["Microsoft.SharePoint.Navigation.NewWindow"] = n.Target;
								if (n.IsHeading)
								{
									navNode.Properties["Microsoft.SharePoint.Navigation.PointType"] = string.IsNullOrEmpty(navNode.Url) ?
										"System.String;#PointType_Header" : "System.String;#PointType_PageHeader";
									navNode.Properties["Microsoft.SharePoint.Publishing.Navigation.PublishingHyperlink.NodeType"] = "Non-Heading";
									navNode.Properties["Microsoft.SharePoint.Navigation.PublishingHyperlink.Description"] = string.Empty;
									navNode.Properties["Microsoft.SharePoint.Navigation.SimpleLink"] = string.Empty;
									navNode.Properties["NavigationNodeType"] = "Heading";
								}
								else if ((navNode.Properties["NavigationNodeType"] as string) == "Heading")
								{
									// A heading whose option is cleared becomes a link, as AddNavigationNode saves one.
									navNode.Properties["Microsoft.SharePoint.Navigation.PointType"] = null;
									navNode.Properties["NavigationNodeType"] = "ShortcutLink";
								}

								navNode.Update();
							}

							inputForm.Close();
							BindSiteNavigation(navNode.Id.ToString());
						}
					}
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.ToString());
				}
			}

			return success;
		}

		/// <summary>
		/// Disposing the old web first keeps just one web open at a time.
		/// </summary>
		protected void RefreshSPWeb()
		{
			if (spWeb != null)
				spWeb.Dispose();

			spWeb = spSiteExplorer1.SharepointSite.OpenWeb();
		}

		/// <summary>
		/// Selecting the node on a right click makes the context menu commands, which act on
		/// SelectedNode, apply to the node under the mouse.
		/// </summary>
		private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				if (e.Node != null)
					treeView1.SelectedNode = e.Node;
			}
		}

		private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node != null)
			{
				EditNode(e.Node);
			}
		}

		private void btnMoveNodeUp_Click(object sender, EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				MoveNode(treeView1.SelectedNode, false);
			}
		}

		private void btnMoveNodeDown_Click(object sender, EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				MoveNode(treeView1.SelectedNode, true);
			}
		}

		/// <summary>
		/// The Heading command opens the edit dialog, where the heading option is set.
		/// </summary>
		private void toolStripMenuItem2_Click(object sender, EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				EditNode(treeView1.SelectedNode);
			}
		}
		#endregion Methods

		//Remove
		private void toolStripMenuItem3_Click(object sender, EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				RemoveNode(treeView1.SelectedNode);
			}
		}
	}
}
