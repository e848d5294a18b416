/*
 * Internal pushdown query states; Table is zero and the default.
 */
namespace Selmerel.Transfer
{
    internal enum PushdownQueryStatus
    {
        Table,
        Mutable,
        Immutable,
        NoQuery
    }
}
