/*
 * Shows the object set through SelectedObject in a resizable property grid, with OK and Cancel
 * setting only the dialog result. Edits go straight to the object, so Cancel does not undo them.
 */
using System;
using System.Windows.Forms;

namespace MOSSControls
{
    /// <summary>
    /// Asks for input by showing an object in a property grid. The grid edits the object itself,
    /// so the caller reads the values back from SelectedObject after OK.
    /// </summary>
    public class DialogInputForm : System.Windows.Forms.Form
    {
        private PropertyGrid propertyGrid;
        private Button okButton;
        private Button cancelButton;

        private System.ComponentModel.IContainer components = null;

        public DialogInputForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the object edited in the property grid.
        /// </summary>
        public object SelectedObject { get { return propertyGrid.SelectedObject; } set { propertyGrid.SelectedObject = value; } }

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is anchored on all four sides so it grows with the window, while the buttons,
        /// anchored only at the bottom, keep their place below it.
        /// </summary>
        private void InitializeComponent()
        {
            propertyGrid = new System.Windows.Forms.PropertyGrid();
            okButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // propertyGrid
            //
            propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            propertyGrid.Location = new System.Drawing.Point(0, 0);
            propertyGrid.Name = "propertyGrid";
            propertyGrid.Size = new System.Drawing.Size(344, 309);
            propertyGrid.TabIndex = 0;
            //
            // okButton
            //
            okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(83, 318);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 1;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            //
            // cancelButton
            //
            cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(174, 318);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 2;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            //
            // DialogInputForm
            //
            this.AcceptButton = okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = cancelButton;
            this.ClientSize = new System.Drawing.Size(345, 347);
            this.Controls.Add(cancelButton);
            this.Controls.Add(okButton);
            this.Controls.Add(propertyGrid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogInputForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Input";
            this.ResumeLayout(false);
        }
    }
}
