using System;

namespace MOSSControls
{
    /// <summary>
    /// Delegate for SiteExplorer events
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DelegateSiteExplorerEvent(object sender, SiteExplorerEventArgs e);
}
