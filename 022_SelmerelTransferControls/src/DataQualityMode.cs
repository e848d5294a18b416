namespace Selmerel.TransferControls
{
    /// <summary>
    /// Held by ProfileViewerWPF; no member is named by any caller.
    /// </summary>
    public enum DataQualityMode
    {
    }
}
