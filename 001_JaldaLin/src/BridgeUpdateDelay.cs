namespace JaldaLin
{
    /// <summary>
    /// The values are implicit, 0 to 5. Reordering the members changes them.
    /// </summary>
    public enum BridgeUpdateDelay
    {
        Later,
        ReminIn1Hour,
        RemindIn24Hours,
        Install,
        None,
        Undefined
    }
}
