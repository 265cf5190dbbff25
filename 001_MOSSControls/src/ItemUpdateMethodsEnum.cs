namespace MOSSControls
{
    /// <summary>
    /// How a moved or copied item is saved again: Update(), UpdateOverwriteVersion(),
    /// SystemUpdate(false) or SystemUpdate(true).
    /// </summary>
    public enum ItemUpdateMethodsEnum
    {
        Update,
        UpdateOverwriteVersion,
        SystemUpdate,
        SystemUpdateIncreaseVersion
    }
}
