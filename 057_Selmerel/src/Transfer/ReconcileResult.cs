/*
 * Internal reconcile outcomes; Unknown is zero and the default.
 */
namespace Selmerel.Transfer
{
    internal enum ReconcileResult
    {
        Unknown,
        NotPerformed,
        OnlyInPrimary,
        OnlyInSecondary,
        InBoth
    }
}
