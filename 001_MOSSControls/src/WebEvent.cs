using System;

namespace MOSSControls
{
    /// <summary>
    /// Delegate for Web event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DelegateWebEvent(object sender, WebEventArgs e);
}
