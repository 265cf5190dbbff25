using System;

namespace MOSSControls
{
    /// <summary>
    /// Delegate for node mouse click event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DelegateNodeMouseClickEvent(object sender, NodeMouseClickEventArgs e);
}
