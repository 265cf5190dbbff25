using System;
using Microsoft.SharePoint;

namespace MOSSControls
{
    /// <summary>
    /// Delegate for ContentType event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DelegateContentTypeEvent(object sender, ContentTypeEventArgs e);
}
