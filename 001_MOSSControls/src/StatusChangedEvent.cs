using System;

namespace MOSSControls
{
    /// <summary>
    /// Delegate for status changed event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DelegateStatusChangedEvent(object sender, StatusChangedEventArgs e);
}
