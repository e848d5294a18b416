/*
 * Internal reconcile comparison modes; Unknown is zero and the default.
 */
namespace Selmerel.Transfer
{
    internal enum ReconcileOptions
    {
        Unknown,
        Comparison,
        ToleranceBasedComparison,
        ExpressionBasedComparison
    }
}
