namespace Selmerel.TransferControls
{
    /// <summary>
    /// What a ProfileViewer shows: a transfer's profile (the default), a data flow's profile or a
    /// data flow's record level log; the toolbar and record level detail follow it.
    /// </summary>
    public enum ProfileMode
    {
        Transfer,
        DataFlowProfile,
        DataFlowRecordLevelLog
    }
}
