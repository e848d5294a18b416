namespace Selmerel.Transfer
{
    /// <summary>
    /// Used to mark sources that can be pushed down to a database.
    /// </summary>
    internal interface IPushdownableSource : IPushdownableAction
    {
        /// <summary>
        /// Settable so planning can switch pushdown off for a source that could otherwise use it.
        /// </summary>
        bool CanPushdown { get; set; }
    }
}
