using System;
using System.Windows.Forms;

namespace MOSSControls
{
    /// <summary>
    /// Shows a table or view in a read-only grid.
    /// </summary>
    public class GridForm : System.Windows.Forms.Form
    {
        private DataGridView grid;

        private System.ComponentModel.IContainer components = null;

        public GridForm()
        {
            InitializeComponent();
            // the grid gets its handle before its data, so the columns a caller hides stay hidden when
            // the form is shown (Mono rebuilds a bound grid's columns when the handle is created)
            IntPtr gridHandle = grid.Handle;
        }

        /// <summary>
        /// Sets the data shown in the grid, for example a DataView.
        /// </summary>
        public object DataSource { set { grid.DataSource = value; } }

        /// <summary>
        /// Gets the grid, so a caller can hide or format its columns.
        /// </summary>
        public DataGridView Grid { get { return grid; } }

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
            grid = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(grid)).BeginInit();
            this.SuspendLayout();
            //
            // grid
            //
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.Dock = System.Windows.Forms.DockStyle.Fill;
            grid.Name = "grid";
            grid.ReadOnly = true;
            grid.TabIndex = 0;
            //
            // GridForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(grid);
            this.Name = "GridForm";
            this.Text = "GridForm";
            ((System.ComponentModel.ISupportInitialize)(grid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
