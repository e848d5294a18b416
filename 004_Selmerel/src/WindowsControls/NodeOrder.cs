namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Order in which a tree lists its nodes; Default (also the zero value) keeps the tree's own order.
    /// </summary>
    public enum NodeOrder
    {
        Default,
        None,
        OriginalSequence,
        TreeOrder,
        Alphabetical,
        Ascending,
        Mixed
    }
}
