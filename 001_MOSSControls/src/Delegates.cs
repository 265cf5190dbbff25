using System;
using System.Windows.Forms;

namespace MOSSControls
{
    /// <summary>
    /// Event payload raised through the status-changed delegate; carries text for the tree view
    /// and, optionally, for the hosting form.
    /// </summary>
    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(string treeviewStatusInfo)
        {
            TreeviewStatusInfo = treeviewStatusInfo;
        }

        /// <summary>
        /// StatusInfo stays null when the one-argument constructor is used.
        /// </summary>
        public StatusChangedEventArgs(string treeviewStatusInfo, string statusInfo)
        {
            TreeviewStatusInfo = treeviewStatusInfo;
            StatusInfo = statusInfo;
        }

        /// <summary>
        /// Holds the status info for the treeview.
        /// </summary>
        public string TreeviewStatusInfo { get; set; }
        /// <summary>
        /// Holds the status info for a form hosting the control.
        /// </summary>
        public string StatusInfo { get; set; }
    }

    public delegate void DelegateStatusChangedEvent(object sender, StatusChangedEventArgs e);
}
