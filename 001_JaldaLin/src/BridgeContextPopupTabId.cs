namespace JaldaLin
{
    /// <summary>
    /// The tabs of the bridge popup; each value is the tab's grid column and its key in the tab
    /// group: Manage 0, CRMX 1, Wi-Fi 2, Node 3.
    /// </summary>
    public enum BridgeContextPopupTabId
    {
        MANAGE = 0,
        CRMX = 1,
        WIFI = 2,
        NODE = 3
    }
}
