/*
 * Builds a timer job request in steps: Load finds the concrete SPJobDefinition types in an
 * assembly, and picking a class fills the constructor list. The server list is filled only through
 * the Servers setter, so it stays empty until a caller sets it. After OK the choices are read back
 * through the read-only properties, with CI wrapping the chosen constructor in
 * SPSiteExplorer.ConstructorInfo. The lock type list preselects its first entry, and no field is
 * checked before OK.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SharePoint.Administration;

namespace MOSSControls
{
    /// <summary>
    /// Collects what is needed to create a timer job: a job class from an assembly (given by file
    /// path or assembly name), one of its constructors, the server, the lock type and the title.
    /// </summary>
    public class DialogJobDefinitionForm : System.Windows.Forms.Form
    {
        private Label assemblyLabel;
        private TextBox assemblyTextBox;
        private Button loadButton;
        private Label classLabel;
        private ComboBox classComboBox;
        private Label constructorLabel;
        private ComboBox constructorComboBox;
        private Label serverLabel;
        private ComboBox serverComboBox;
        private Label lockTypeLabel;
        private ComboBox lockTypeComboBox;
        private Label titleLabel;
        private TextBox titleTextBox;
        private Button okButton;
        private Button cancelButton;

        private System.ComponentModel.IContainer components = null;

        public DialogJobDefinitionForm()
        {
            InitializeComponent();
            // The SPJobLockType values themselves are added, not their names, so LockType can
            // unbox the selection directly.
            foreach (SPJobLockType lockType in Enum.GetValues(typeof(SPJobLockType)))
                lockTypeComboBox.Items.Add(lockType);
            lockTypeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets the servers the job can be bound to.
        /// </summary>
        public SPServerCollection Servers
        {
            set
            {
                serverComboBox.Items.Clear();
                // Each SPServer is added as is; DisplayMember "Name" in InitializeComponent makes
                // the list show server names.
                foreach (SPServer server in value)
                    serverComboBox.Items.Add(server);
                // Preselects the first server; with an empty collection, Server returns null.
                if (serverComboBox.Items.Count > 0)
                    serverComboBox.SelectedIndex = 0;
            }
        }

        public string JobTitle { get { return titleTextBox.Text; } }
        /// <summary>
        /// Null until a class with at least one public constructor has been chosen.
        /// </summary>
        public SPSiteExplorer.ConstructorInfo CI { get { return constructorComboBox.SelectedItem as SPSiteExplorer.ConstructorInfo; } }
        public SPServer Server { get { return serverComboBox.SelectedItem as SPServer; } }
        public SPJobLockType LockType { get { return (SPJobLockType)lockTypeComboBox.SelectedItem; } }
        public Type SelectedClassType { get { return classComboBox.SelectedItem as Type; } }
        public string SelectedClassName { get { return SelectedClassType == null ? null : SelectedClassType.FullName; } }

        /// <summary>
        /// Lists the assembly's concrete job definition classes.
        /// </summary>
        private void loadButton_Click(object sender, EventArgs e)
        {
            classComboBox.Items.Clear();
            // The constructor list is cleared too, since its entries belong to a class from the
            // earlier load.
            constructorComboBox.Items.Clear();
            try
            {
                Assembly assembly = File.Exists(assemblyTextBox.Text) ? Assembly.LoadFrom(assemblyTextBox.Text) : Assembly.Load(assemblyTextBox.Text);
                // GetTypes also returns non-public types; IsAssignableFrom keeps SPJobDefinition
                // and every type derived from it, and abstract ones are skipped.
                foreach (Type type in assembly.GetTypes())
                    if (!type.IsAbstract && typeof(SPJobDefinition).IsAssignableFrom(type))
                        classComboBox.Items.Add(type);
                // Setting SelectedIndex raises SelectedIndexChanged, so the first class's
                // constructors are listed at once.
                if (classComboBox.Items.Count > 0)
                    classComboBox.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lists the public constructors of the chosen class.
        /// </summary>
        private void classComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared on every change, so switching classes never mixes the constructors of two
            // classes.
            constructorComboBox.Items.Clear();
            if (SelectedClassType != null)
            {
                // GetConstructors with no binding flags returns only public instance constructors.
                foreach (System.Reflection.ConstructorInfo ci in SelectedClassType.GetConstructors())
                    constructorComboBox.Items.Add(new SPSiteExplorer.ConstructorInfo(ci));
                // A class with no public constructor leaves the list empty, and CI then returns
                // null.
                if (constructorComboBox.Items.Count > 0)
                    constructorComboBox.SelectedIndex = 0;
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
            assemblyLabel = new System.Windows.Forms.Label();
            assemblyTextBox = new System.Windows.Forms.TextBox();
            loadButton = new System.Windows.Forms.Button();
            classLabel = new System.Windows.Forms.Label();
            classComboBox = new System.Windows.Forms.ComboBox();
            constructorLabel = new System.Windows.Forms.Label();
            constructorComboBox = new System.Windows.Forms.ComboBox();
            serverLabel = new System.Windows.Forms.Label();
            serverComboBox = new System.Windows.Forms.ComboBox();
            lockTypeLabel = new System.Windows.Forms.Label();
            lockTypeComboBox = new System.Windows.Forms.ComboBox();
            titleLabel = new System.Windows.Forms.Label();
            titleTextBox = new System.Windows.Forms.TextBox();
            okButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // assemblyLabel
            //
            assemblyLabel.AutoSize = true;
            assemblyLabel.Location = new System.Drawing.Point(3, 9);
            assemblyLabel.Name = "assemblyLabel";
            assemblyLabel.TabIndex = 0;
            assemblyLabel.Text = "Assembly:";
            //
            // assemblyTextBox
            //
            assemblyTextBox.Location = new System.Drawing.Point(80, 6);
            assemblyTextBox.Name = "assemblyTextBox";
            assemblyTextBox.Size = new System.Drawing.Size(300, 20);
            assemblyTextBox.TabIndex = 1;
            //
            // loadButton
            //
            loadButton.Location = new System.Drawing.Point(386, 4);
            loadButton.Name = "loadButton";
            loadButton.Size = new System.Drawing.Size(75, 23);
            loadButton.TabIndex = 2;
            loadButton.Text = "Load";
            loadButton.UseVisualStyleBackColor = true;
            loadButton.Click += new System.EventHandler(loadButton_Click);
            //
            // classLabel
            //
            classLabel.AutoSize = true;
            classLabel.Location = new System.Drawing.Point(3, 36);
            classLabel.Name = "classLabel";
            classLabel.TabIndex = 3;
            classLabel.Text = "Class:";
            //
            // classComboBox
            //
            classComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            classComboBox.Location = new System.Drawing.Point(80, 33);
            classComboBox.Name = "classComboBox";
            classComboBox.Size = new System.Drawing.Size(381, 21);
            classComboBox.TabIndex = 4;
            classComboBox.SelectedIndexChanged += new System.EventHandler(classComboBox_SelectedIndexChanged);
            //
            // constructorLabel
            //
            constructorLabel.AutoSize = true;
            constructorLabel.Location = new System.Drawing.Point(3, 63);
            constructorLabel.Name = "constructorLabel";
            constructorLabel.TabIndex = 5;
            constructorLabel.Text = "Constructor:";
            //
            // constructorComboBox
            //
            constructorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            constructorComboBox.Location = new System.Drawing.Point(80, 60);
            constructorComboBox.Name = "constructorComboBox";
            constructorComboBox.Size = new System.Drawing.Size(381, 21);
            constructorComboBox.TabIndex = 6;
            //
            // serverLabel
            //
            serverLabel.AutoSize = true;
            serverLabel.Location = new System.Drawing.Point(3, 90);
            serverLabel.Name = "serverLabel";
            serverLabel.TabIndex = 7;
            serverLabel.Text = "Server:";
            //
            // serverComboBox
            //
            serverComboBox.DisplayMember = "Name";
            serverComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            serverComboBox.Location = new System.Drawing.Point(80, 87);
            serverComboBox.Name = "serverComboBox";
            serverComboBox.Size = new System.Drawing.Size(381, 21);
            serverComboBox.TabIndex = 8;
            //
            // lockTypeLabel
            //
            lockTypeLabel.AutoSize = true;
            lockTypeLabel.Location = new System.Drawing.Point(3, 117);
            lockTypeLabel.Name = "lockTypeLabel";
            lockTypeLabel.TabIndex = 9;
            lockTypeLabel.Text = "Lock type:";
            //
            // lockTypeComboBox
            //
            lockTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            lockTypeComboBox.Location = new System.Drawing.Point(80, 114);
            lockTypeComboBox.Name = "lockTypeComboBox";
            lockTypeComboBox.Size = new System.Drawing.Size(381, 21);
            lockTypeComboBox.TabIndex = 10;
            //
            // titleLabel
            //
            titleLabel.AutoSize = true;
            titleLabel.Location = new System.Drawing.Point(3, 144);
            titleLabel.Name = "titleLabel";
            titleLabel.TabIndex = 11;
            titleLabel.Text = "Title:";
            //
            // titleTextBox
            //
            titleTextBox.Location = new System.Drawing.Point(80, 141);
            titleTextBox.Name = "titleTextBox";
            titleTextBox.Size = new System.Drawing.Size(381, 20);
            titleTextBox.TabIndex = 12;
            //
            // okButton
            //
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(305, 172);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 13;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            //
            // cancelButton
            //
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(386, 172);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 14;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            //
            // DialogJobDefinitionForm
            //
            this.AcceptButton = okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = cancelButton;
            this.ClientSize = new System.Drawing.Size(466, 201);
            this.Controls.Add(cancelButton);
            this.Controls.Add(okButton);
            this.Controls.Add(titleTextBox);
            this.Controls.Add(titleLabel);
            this.Controls.Add(lockTypeComboBox);
            this.Controls.Add(lockTypeLabel);
            this.Controls.Add(serverComboBox);
            this.Controls.Add(serverLabel);
            this.Controls.Add(constructorComboBox);
            this.Controls.Add(constructorLabel);
            this.Controls.Add(classComboBox);
            this.Controls.Add(classLabel);
            this.Controls.Add(loadButton);
            this.Controls.Add(assemblyTextBox);
            this.Controls.Add(assemblyLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogJobDefinitionForm";
            this.Text = "New timer job";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
