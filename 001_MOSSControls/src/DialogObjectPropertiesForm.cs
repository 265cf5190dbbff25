using System;
using System.Windows.Forms;

namespace MOSSControls
{
    /// <summary>
    /// Shows the properties of a SharePoint object (a web, list or folder) in a property grid.
    /// </summary>
    public class DialogObjectPropertiesForm : System.Windows.Forms.Form
    {
        private PropertyGrid propertyGrid;
        private Button closeButton;

        private System.ComponentModel.IContainer components = null;

        public DialogObjectPropertiesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the object shown in the property grid; the caption names its type.
        /// </summary>
        public object SelectedObject
        {
            set
            {
                propertyGrid.SelectedObject = value;
                if (value != null)
                    this.Text = string.Format("{0} - {1}", "Properties", value.GetType().Name);
            }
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
            propertyGrid = new System.Windows.Forms.PropertyGrid();
            closeButton = new System.Windows.Forms.Button();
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
            // closeButton
            //
            closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            closeButton.Location = new System.Drawing.Point(135, 318);
            closeButton.Name = "closeButton";
            closeButton.Size = new System.Drawing.Size(75, 23);
            closeButton.TabIndex = 1;
            closeButton.Text = "Close";
            closeButton.UseVisualStyleBackColor = true;
            //
            // DialogObjectPropertiesForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = closeButton;
            this.ClientSize = new System.Drawing.Size(345, 347);
            this.Controls.Add(closeButton);
            this.Controls.Add(propertyGrid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogObjectPropertiesForm";
            this.Text = "Properties";
            this.ResumeLayout(false);
        }
    }
}
