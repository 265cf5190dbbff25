/*
 * Lists in a read-only grid the users of the web given through Web. Only users whose login, name
 * or e-mail contains the search text are kept. Web has to be set before Search is clicked, because
 * the click handler reads web.AllUsers. Each click builds a new table and rebinds the grid, so it
 * replaces earlier results.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.SharePoint;

namespace MOSSControls
{
    /// <summary>
    /// Searches the users of a web: every user whose login, name or e-mail contains the typed
    /// text, ignoring case, is listed.
    /// </summary>
    public class DialogSearchUserForm : System.Windows.Forms.Form
    {
        private SPWeb web;
        private TextBox searchTextBox;
        private Button searchButton;
        private DataGridView usersDataGridView;

        private System.ComponentModel.IContainer components = null;

        public DialogSearchUserForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the web whose users are searched.
        /// </summary>
        public SPWeb Web { set { web = value; } }

        private void searchButton_Click(object sender, EventArgs e)
        {
            DataTable users = new DataTable();
            users.Columns.Add("ID", typeof(int));
            users.Columns.Add("LoginName", typeof(string));
            users.Columns.Add("Name", typeof(string));
            users.Columns.Add("Email", typeof(string));
            // Lower-casing both sides makes the match ignore case. An empty search text is
            // contained in every string, so it lists all users.
            string text = searchTextBox.Text.ToLower();
            foreach (SPUser user in web.AllUsers)
            {
                // A null login, name or e-mail becomes an empty string before ToLower. For
                // example, text typed as "ADM" becomes "adm" and matches a name "Administrator".
                if ((user.LoginName ?? string.Empty).ToLower().Contains(text) || (user.Name ?? string.Empty).ToLower().Contains(text)
                    || (user.Email ?? string.Empty).ToLower().Contains(text))
                    users.Rows.Add(user.ID, user.LoginName, user.Name, user.Email);
            }
            usersDataGridView.DataSource = users;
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
            searchTextBox = new System.Windows.Forms.TextBox();
            searchButton = new System.Windows.Forms.Button();
            usersDataGridView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(usersDataGridView)).BeginInit();
            this.SuspendLayout();
            //
            // searchTextBox
            //
            searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            searchTextBox.Location = new System.Drawing.Point(3, 5);
            searchTextBox.Name = "searchTextBox";
            searchTextBox.Size = new System.Drawing.Size(401, 20);
            searchTextBox.TabIndex = 0;
            //
            // searchButton
            //
            searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            searchButton.Location = new System.Drawing.Point(410, 3);
            searchButton.Name = "searchButton";
            searchButton.Size = new System.Drawing.Size(75, 23);
            searchButton.TabIndex = 1;
            searchButton.Text = "Search";
            searchButton.UseVisualStyleBackColor = true;
            searchButton.Click += new System.EventHandler(searchButton_Click);
            //
            // usersDataGridView
            //
            usersDataGridView.AllowUserToAddRows = false;
            usersDataGridView.AllowUserToDeleteRows = false;
            usersDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            usersDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            usersDataGridView.Location = new System.Drawing.Point(3, 32);
            usersDataGridView.Name = "usersDataGridView";
            usersDataGridView.ReadOnly = true;
            usersDataGridView.Size = new System.Drawing.Size(482, 298);
            usersDataGridView.TabIndex = 2;
            //
            // DialogSearchUserForm
            //
            this.AcceptButton = searchButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(488, 333);
            this.Controls.Add(usersDataGridView);
            this.Controls.Add(searchButton);
            this.Controls.Add(searchTextBox);
            this.Name = "DialogSearchUserForm";
            this.Text = "Search users";
            ((System.ComponentModel.ISupportInitialize)(usersDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
