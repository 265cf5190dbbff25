using System;

namespace MOSSControls
{
    /// <summary>
    /// Delegate for import and export event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DelegateImportExportEvent(object sender, ImportExportEventArgs e);
}
