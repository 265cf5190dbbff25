/*
 * Lists SharePoint workflow associations in a list box, one line per association showing its name,
 * running instance count and id. Assigning WorkflowAssociations rebuilds the list at once from a
 * copy of those three values per association, so later changes to the associations show only after
 * the property is assigned again.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace MOSSControls
{
    public class DialogShowWorkflowAssociationsForm : System.Windows.Forms.Form
    {
        SPWorkflowAssociationCollection workflowAssociations;
        ListBox associationsListBox;
        DataGridView detailsDataGridView;

        private System.ComponentModel.IContainer components = null;

        public DialogShowWorkflowAssociationsForm()
        {
            InitializeComponent();
        }

        public SPWorkflowAssociationCollection WorkflowAssociations
        {
            get { return workflowAssociations; }
            // Clears before refilling so repeated assignment does not duplicate entries; a null
            // value is stored and then throws when the loop enumerates it.
            set { workflowAssociations = value;
            associationsListBox.Items.Clear();
            foreach (SPWorkflowAssociation assoc in workflowAssociations)
            {
                // Each item is a wrapper rather than the association itself, and the list box
                // displays it through the wrapper's ToString.
                associationsListBox.Items.Add(new WorkflowAssociationWrapper(assoc.Name, assoc.Id, assoc.RunningInstances));
            }
            }
        }

        private void DialogShowWorkflowAssociationsForm_Load(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            associationsListBox = new ListBox();
            detailsDataGridView = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(detailsDataGridView)).BeginInit();
            SuspendLayout();
            //
            // associationsListBox
            //
            associationsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            associationsListBox.FormattingEnabled = true;
            associationsListBox.Location = new System.Drawing.Point(1, 3);
            associationsListBox.Name = l.ax(1842907000);
            associationsListBox.Size = new System.Drawing.Size(487, 95);
            associationsListBox.TabIndex = 0;
            //
            // detailsDataGridView
            //
            detailsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            detailsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            detailsDataGridView.Location = new System.Drawing.Point(1, 104);
            detailsDataGridView.Name = l.ax(1842905480);
            detailsDataGridView.Size = new System.Drawing.Size(487, 287);
            detailsDataGridView.TabIndex = 1;
            //
            // DialogShowWorkflowAssociationsForm
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(488, 393);
            Controls.Add(detailsDataGridView);
            Controls.Add(associationsListBox);
            Name = l.ax(1842906960);
            Text = l.ax(1842906960);
            Load += new EventHandler(DialogShowWorkflowAssociationsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(detailsDataGridView)).EndInit();
            ResumeLayout(false);
        }

        protected class WorkflowAssociationWrapper
        {
            private string name;
            private Guid id;
            private int runningInstances;

            /// <summary>
            /// Leaves the name null and the count zero alongside the empty id.
            /// </summary>
            public WorkflowAssociationWrapper()
            {
                id = Guid.Empty;
            }

            public WorkflowAssociationWrapper(string Name, Guid Id, int RunningInstances)
            {
                name = Name;
                id = Id;
                runningInstances = RunningInstances;
            }

            public string Name { get { return name; } set { name = value; } }
            public Guid Id { get { return id; } set { id = value; } }
            public int RunningInstances { get { return runningInstances; } set { runningInstances = value; } }

            public override string ToString()
            {
                // Fills a format string with name, running instance count and id in that order;
                // this text is what the list box shows for each item.
                return string.Format(l.ax(1842908149), name, runningInstances, id);
            }

        }
    }
}
