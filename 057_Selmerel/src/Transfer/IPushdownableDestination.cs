using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Used to mark destinations that can be pushed down to a database.
    /// </summary>
    internal interface IPushdownableDestination: IPushdownableAction, IHasDbInfo
    {
        /// <summary>
        /// Layout of the target table used to build the pushed-down statement.
        /// </summary>
        DbLayout DbLayout { get; }

        /// <summary>
        /// Carries execution details between planning and running the pushdown.
        /// </summary>
        PushdownExecutionInfo PushdownExecutionInfo { get;set; }

        TableInfo TableInfo { get; }
    }
}
