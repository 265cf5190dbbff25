/*
 * Lets the user name an assembly by file path or by assembly name, pick one of its public
 * non-abstract classes, choose an event type and type a sequence number. The caller reads these
 * choices back through the read-only properties after the dialog closes with OK. The constructor
 * fills the event list and preselects its first entry. The class list stays empty until Load is
 * clicked, so SelectedClassType is null until then. OK and Cancel only set the dialog result, and
 * no input is checked here.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SharePoint;

namespace MOSSControls
{
    /// <summary>
    /// Collects what is needed to register an event receiver: a class from an assembly (given by
    /// file path or assembly name), the event type and the sequence number.
    /// </summary>
    public class DialogEventHandlerForm : System.Windows.Forms.Form
    {
        private Label assemblyLabel;
        private TextBox assemblyTextBox;
        private Button loadButton;
        private Label classLabel;
        private ComboBox classComboBox;
        private Label eventTypeLabel;
        private ComboBox eventTypeComboBox;
        private Label sequenceLabel;
        private TextBox sequenceTextBox;
        private Button okButton;
        private Button cancelButton;

        private System.ComponentModel.IContainer components = null;

        public DialogEventHandlerForm()
        {
            InitializeComponent();
            // The items are enum names as strings, so EventType returns a name, and a caller
            // needing the enum value has to parse it.
            eventTypeComboBox.Items.AddRange(Enum.GetNames(typeof(SPEventReceiverType)));
            // The list is a DropDownList that cannot hold free text, so preselecting index 0 keeps
            // EventType from ever being empty.
            eventTypeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Gets the name of the chosen SPEventReceiverType value.
        /// </summary>
        public string EventType { get { return eventTypeComboBox.Text; } }
        /// <summary>
        /// The combo box holds Type objects themselves, so the cast recovers them. It is null
        /// before any load, after a load that found no classes, and after a failed load.
        /// </summary>
        public Type SelectedClassType { get { return classComboBox.SelectedItem as Type; } }
        public string SelectedClassName { get { return SelectedClassType == null ? null : SelectedClassType.FullName; } }
        /// <summary>
        /// Returned as raw text; it starts as 10000 from InitializeComponent and is not checked to
        /// be a number.
        /// </summary>
        public string Sequence { get { return sequenceTextBox.Text; } }

        /// <summary>
        /// Lists the assembly's public concrete classes.
        /// </summary>
        private void loadButton_Click(object sender, EventArgs e)
        {
            // Cleared first, so a failed or empty load leaves no classes from an earlier assembly.
            classComboBox.Items.Clear();
            try
            {
                // Text naming an existing file is loaded from disk with LoadFrom; any other text
                // is taken as an assembly display name for Assembly.Load.
                Assembly assembly = File.Exists(assemblyTextBox.Text) ? Assembly.LoadFrom(assemblyTextBox.Text) : Assembly.Load(assemblyTextBox.Text);
                // GetExportedTypes yields only publicly visible types; interfaces, structs and
                // abstract classes are then dropped.
                foreach (Type type in assembly.GetExportedTypes())
                    if (type.IsClass && !type.IsAbstract)
                        classComboBox.Items.Add(type);
                if (classComboBox.Items.Count > 0)
                    classComboBox.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // Any load or reflection error is only shown to the user, and the class list stays
                // empty.
                MessageBox.Show(ex.Message);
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
            eventTypeLabel = new System.Windows.Forms.Label();
            eventTypeComboBox = new System.Windows.Forms.ComboBox();
            sequenceLabel = new System.Windows.Forms.Label();
            sequenceTextBox = new System.Windows.Forms.TextBox();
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
            //
            // eventTypeLabel
            //
            eventTypeLabel.AutoSize = true;
            eventTypeLabel.Location = new System.Drawing.Point(3, 63);
            eventTypeLabel.Name = "eventTypeLabel";
            eventTypeLabel.TabIndex = 5;
            eventTypeLabel.Text = "Event:";
            //
            // eventTypeComboBox
            //
            eventTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            eventTypeComboBox.Location = new System.Drawing.Point(80, 60);
            eventTypeComboBox.Name = "eventTypeComboBox";
            eventTypeComboBox.Size = new System.Drawing.Size(381, 21);
            eventTypeComboBox.TabIndex = 6;
            //
            // sequenceLabel
            //
            sequenceLabel.AutoSize = true;
            sequenceLabel.Location = new System.Drawing.Point(3, 90);
            sequenceLabel.Name = "sequenceLabel";
            sequenceLabel.TabIndex = 7;
            sequenceLabel.Text = "Sequence:";
            //
            // sequenceTextBox
            //
            sequenceTextBox.Location = new System.Drawing.Point(80, 87);
            sequenceTextBox.Name = "sequenceTextBox";
            sequenceTextBox.Size = new System.Drawing.Size(100, 20);
            sequenceTextBox.TabIndex = 8;
            sequenceTextBox.Text = "10000";
            //
            // okButton
            //
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(305, 118);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 9;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            //
            // cancelButton
            //
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(386, 118);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 10;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            //
            // DialogEventHandlerForm
            //
            this.AcceptButton = okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = cancelButton;
            this.ClientSize = new System.Drawing.Size(466, 147);
            this.Controls.Add(cancelButton);
            this.Controls.Add(okButton);
            this.Controls.Add(sequenceTextBox);
            this.Controls.Add(sequenceLabel);
            this.Controls.Add(eventTypeComboBox);
            this.Controls.Add(eventTypeLabel);
            this.Controls.Add(classComboBox);
            this.Controls.Add(classLabel);
            this.Controls.Add(loadButton);
            this.Controls.Add(assemblyTextBox);
            this.Controls.Add(assemblyLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogEventHandlerForm";
            this.Text = "New event receiver";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
