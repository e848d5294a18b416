namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a step whose work can be pushed down to its database.
    /// </summary>
    internal interface IPushdownableAction
    {
    }
}
