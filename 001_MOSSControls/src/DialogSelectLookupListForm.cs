/*
 * Offers the lists of a web in a list box, shown by title, with the lookup column's name above
 * them. Web and FieldName are set before the form is shown, and SelectedList or SelectedListId is
 * read after OK. Nothing is preselected, so OK without a click leaves both getters at their empty
 * values.
 */
using System;
using System.Windows.Forms;
using Microsoft.SharePoint;

namespace MOSSControls
{
    /// <summary>
    /// Lets the user pick the list of a web that an imported lookup column points at.
    /// </summary>
    public class DialogSelectLookupListForm : System.Windows.Forms.Form
    {
        private Label fieldLabel;
        private ListBox listsListBox;
        private Button okButton;
        private Button cancelButton;

        private System.ComponentModel.IContainer components = null;

        public DialogSelectLookupListForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the web whose lists are offered.
        /// </summary>
        public SPWeb Web
        {
            set
            {
                // Cleared first, so setting Web again replaces the lists instead of adding to
                // them.
                listsListBox.Items.Clear();
                // SPList objects are stored as is: DisplayMember "Title" shows their titles, and
                // the getters cast the selection back to SPList.
                foreach (SPList list in value.Lists)
                    listsListBox.Items.Add(list);
            }
        }

        /// <summary>
        /// Sets the name of the lookup column shown above the lists.
        /// </summary>
        public string FieldName { set { fieldLabel.Text = value; } }

        /// <summary>
        /// Gets the title of the chosen list, or null when none is chosen.
        /// </summary>
        public string SelectedList { get { return listsListBox.SelectedItem == null ? null : ((SPList)listsListBox.SelectedItem).Title; } }

        /// <summary>
        /// Gets the id of the chosen list, or Guid.Empty when none is chosen.
        /// </summary>
        public Guid SelectedListId { get { return listsListBox.SelectedItem == null ? Guid.Empty : ((SPList)listsListBox.SelectedItem).ID; } }

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// fieldLabel starts with no text and is auto-sized, so it shows nothing until FieldName is
        /// set.
        /// </summary>
        private void InitializeComponent()
        {
            fieldLabel = new System.Windows.Forms.Label();
            listsListBox = new System.Windows.Forms.ListBox();
            okButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // fieldLabel
            //
            fieldLabel.AutoSize = true;
            fieldLabel.Location = new System.Drawing.Point(3, 6);
            fieldLabel.Name = "fieldLabel";
            fieldLabel.Size = new System.Drawing.Size(0, 13);
            fieldLabel.TabIndex = 0;
            //
            // listsListBox
            //
            listsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            listsListBox.DisplayMember = "Title";
            listsListBox.FormattingEnabled = true;
            listsListBox.Location = new System.Drawing.Point(3, 25);
            listsListBox.Name = "listsListBox";
            listsListBox.Size = new System.Drawing.Size(339, 264);
            listsListBox.TabIndex = 1;
            //
            // okButton
            //
            okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(83, 298);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 2;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            //
            // cancelButton
            //
            cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(174, 298);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 3;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            //
            // DialogSelectLookupListForm
            //
            this.AcceptButton = okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = cancelButton;
            this.ClientSize = new System.Drawing.Size(345, 327);
            this.Controls.Add(cancelButton);
            this.Controls.Add(okButton);
            this.Controls.Add(listsListBox);
            this.Controls.Add(fieldLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogSelectLookupListForm";
            this.Text = "Select the lookup list";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
