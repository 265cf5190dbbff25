/*
 * Shows one object in a PropertyGrid, records every edit by grid label, and on Update either calls
 * a parameterless public method of the object found by reflection or passes the object and the
 * recorded edits to OnSelectedObjectUpdate subscribers. The grid writes edits straight into the
 * object, so the dictionary only records old and new values and nothing is rolled back when the
 * dialog is cancelled. The grid and the update button are set up from SelectedObject and
 * AllowUpdate only in the Load handler, so both must be set before the form is shown. Update
 * closes with DialogResult.OK and Close with Cancel, and callers read DialogResult, IsDitry and
 * ChangedProperties afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace MOSSControls
{
    /// <summary>
    /// Shows the properties of an object in a property grid and optionally applies the changes.
    /// </summary>
    public class DialogShowItemPropertiesForm : System.Windows.Forms.Form
    {
        private PropertyGrid propertyGrid;
        private Button updateButton;
        private Button closeButton;
        /// <summary>
        /// Read by the Load handler to fill the grid and again by the update handler as the target
        /// of the reflected call or the event; the setter does not touch the grid, so a later
        /// assignment changes only what Update acts on.
        /// </summary>
        private object selectedObject;
        /// <summary>
        /// Copied into the update button's Enabled state during Load; the designer leaves the
        /// button disabled, so with no selected object it stays disabled.
        /// </summary>
        private bool allowUpdate;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// When false, Update skips both the reflected call and the event and only closes the form
        /// with OK.
        /// </summary>
        private bool allowCallUpdateMethod = true;
        /// <summary>
        /// Set by every grid edit and reset only in Load.
        /// </summary>
        private bool isDirty = false;
        /// <summary>
        /// Holds one entry per property name, which keeps the value the property had before the
        /// user first edited it and the value last given.
        /// </summary>
        private Dictionary<string, PropertyTracker> changedProperties = new Dictionary<string, PropertyTracker>();

        public DialogShowItemPropertiesForm()
        {
            InitializeComponent();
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
            updateButton = new System.Windows.Forms.Button();
            closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // propertyGrid
            //
            propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            propertyGrid.Location = new System.Drawing.Point(0, 0);
            propertyGrid.Name = l.ax(1842921582);
            propertyGrid.Size = new System.Drawing.Size(344, 309);
            propertyGrid.TabIndex = 0;
            propertyGrid.Click += new System.EventHandler(propertyGrid_Click);
            propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(propertyGrid_PropertyValueChanged);
            //
            // updateButton
            //
            updateButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            updateButton.Enabled = false;
            updateButton.Location = new System.Drawing.Point(83, 318);
            updateButton.Name = l.ax(1842921508);
            updateButton.Size = new System.Drawing.Size(75, 23);
            updateButton.TabIndex = 1;
            updateButton.Text = l.ax(1842924503);
            updateButton.UseVisualStyleBackColor = true;
            updateButton.Click += new System.EventHandler(updateButton_Click);
            //
            // closeButton
            //
            closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            closeButton.Location = new System.Drawing.Point(174, 318);
            closeButton.Name = l.ax(1842907575);
            closeButton.Size = new System.Drawing.Size(75, 23);
            closeButton.TabIndex = 2;
            closeButton.Text = l.ax(1842907527);
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += new System.EventHandler(closeButton_Click);
            //
            // DialogShowItemPropertiesForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = closeButton;
            this.ClientSize = new System.Drawing.Size(345, 347);
            this.Controls.Add(closeButton);
            this.Controls.Add(updateButton);
            this.Controls.Add(propertyGrid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = l.ax(1842921524);
            this.Text = l.ax(1842921524);
            this.Load += new System.EventHandler(DialogShowItemPropertiesForm_Load);
            this.ResumeLayout(false);
        }

        #region public properties and events
        /// <summary>
        /// Raised when the user applies the changes, instead of calling the object's update method.
        /// </summary>
        public event EventHandler<PropertyGridObjectUpdateEventArgs> OnSelectedObjectUpdate;

        /// <summary>
        /// Gets or sets the object shown in the property grid.
        /// </summary>
        public object SelectedObject { get { return selectedObject; } set { selectedObject = value; } }

        /// <summary>
        /// Gets or sets whether the update button is enabled.
        /// </summary>
        public bool AllowUpdate { get { return allowUpdate; } set { allowUpdate = value; } }

        /// <summary>
        /// Gets or sets whether the changes are applied when the update button is clicked.
        /// </summary>
        public bool AllowCallUpdateMethod { get { return allowCallUpdateMethod; } set { allowCallUpdateMethod = value; } }

        /// <summary>
        /// Gets whether a property has been changed.
        /// </summary>
        public bool IsDitry { get { return isDirty; } }

        /// <summary>
        /// Gets the properties changed by the user, keyed by property name.
        /// </summary>
        public Dictionary<string, PropertyTracker> ChangedProperties { get { return changedProperties; } }
        #endregion

        #region form events

        private void DialogShowItemPropertiesForm_Load(object sender, EventArgs e)
        {
            // With a null object nothing is set up: the title stays as designed, the grid stays
            // empty and Update stays disabled.
            if (selectedObject != null)
            {
                // Puts the designed caption and the runtime type name of the object into the title
                // through a format string.
                this.Text = string.Format(l.ax(1842920273), this.Text, selectedObject.GetType().Name);
                propertyGrid.SelectedObject = selectedObject;
                updateButton.Enabled = allowUpdate;
                isDirty = false;
            }
        }

        private void propertyGrid_Click(object sender, EventArgs e)
        {
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            // Returns Cancel; any edits the grid already made to the object stay in place.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void updateButton_Click(object sender, EventArgs e)
        {
            if (allowCallUpdateMethod)
            {
                // The event takes precedence: with any subscriber attached, no method is looked up
                // on the object and the subscribers do the update.
                if (OnSelectedObjectUpdate == null)
                {
                    try
                    {
                        MethodInfo updateMethod = null;
                        try
                        {
                            // GetMethod by name alone throws AmbiguousMatchException when the type
                            // has overloads with that name, which the catch below resolves.
                            updateMethod = SelectedObject.GetType().GetMethod(l.ax(1842924503));
                        }
                        catch (AmbiguousMatchException)
                        {
                            // Falls back to the first public method with that name and no
                            // parameters; if every overload takes parameters, updateMethod stays
                            // null and a message is shown.
                            MethodInfo[] methods = SelectedObject.GetType().GetMethods();
                            if (methods != null && methods.Length > 0)
                            {
                                foreach (MethodInfo method in methods)
                                {
                                    if (method.Name == l.ax(1842924503) && method.GetParameters().Length == 0)
                                    {
                                        updateMethod = method;
                                        break;
                                    }
                                }
                            }
                        }

                        // A single method found by name may still take parameters; invoking it
                        // with an empty argument array then throws, as does any exception from the
                        // method itself, and both end in the message box below.
                        if (updateMethod != null)
                            updateMethod.Invoke(SelectedObject, new object[0]);
                        else
                            MessageBox.Show(string.Format(l.ax(1842921497)));
                    }
                    catch (Exception ex)
                    {
                        // Shows the full exception text; a null SelectedObject also lands here
                        // through GetType, and the dialog still closes with OK afterwards.
                        MessageBox.Show(string.Format(l.ax(1842921668), ex.ToString()));
                    }
                }
                else
                {
                    // Passes the form's own dictionary instance, so subscribers see the same
                    // entries and any change they make to it shows through ChangedProperties.
                    OnSelectedObjectUpdate(this, new PropertyGridObjectUpdateEventArgs(SelectedObject, changedProperties));
                }
            }
            // Reached on every path, including a failed update, so OK means Update was pressed
            // rather than that the update succeeded.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void propertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // Never cleared outside Load, so reverting a value by hand still leaves the form dirty
            // and its entry in ChangedProperties, with equal previous and new values.
            isDirty = true;
            // Keyed by grid label, so two properties shown with the same label share one entry;
            // later edits of an already tracked property keep its first old value and take the new one.
            if (!changedProperties.ContainsKey(e.ChangedItem.Label))
            {
                changedProperties.Add(e.ChangedItem.Label, new PropertyTracker(e.ChangedItem.Label, e.OldValue, e.ChangedItem.Value));
            }
            else
                changedProperties[e.ChangedItem.Label].NewValue = e.ChangedItem.Value;
        }

        #endregion

        /// <summary>
        /// Event data passed when the selected object is to be updated.
        /// </summary>
        public class PropertyGridObjectUpdateEventArgs : EventArgs
        {
            private object selectedItem;
            private Dictionary<string, PropertyTracker> changedProperties;

            /// <summary>
            /// Leaves ChangedProperties null; the form itself uses the two-argument constructor.
            /// </summary>
            public PropertyGridObjectUpdateEventArgs(object selectedItem)
            {
                this.selectedItem = selectedItem;
            }

            public PropertyGridObjectUpdateEventArgs(object selectedItem, Dictionary<string, PropertyTracker> changedProperties)
                : this(selectedItem)
            {
                this.changedProperties = changedProperties;
            }

            public object SelectedItem { get { return selectedItem; } set { selectedItem = value; } }
            public Dictionary<string, PropertyTracker> ChangedProperties { get { return changedProperties; } set { changedProperties = value; } }
        }

        /// <summary>
        /// Holds the previous and new value of a changed property.
        /// </summary>
        public class PropertyTracker
        {
            private string propertyName;
            private object previousValue;
            private object newValue;

            /// <summary>
            /// Stores the values as given; the form passes the grid label as propertyName, which
            /// can differ from the property's code name when a display name is set.
            /// </summary>
            public PropertyTracker(string propertyName, object previousValue, object newValue)
            {
                this.propertyName = propertyName;
                this.previousValue = previousValue;
                this.newValue = newValue;
            }

            public string PropertyName { get { return propertyName; } set { propertyName = value; } }
            public object PreviousValue { get { return previousValue; } set { previousValue = value; } }
            public object NewValue { get { return newValue; } set { newValue = value; } }
        }
    }
}
