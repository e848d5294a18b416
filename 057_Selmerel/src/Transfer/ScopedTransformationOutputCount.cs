/*
 * Output counts for scoped transformations; None is the zero default.
 */
namespace Selmerel.Transfer
{
    public enum ScopedTransformationOutputCount
    {
        None,
        ZeroOrOnePerSource,
        ZeroOrMorePerSource,
        ZeroOrOnePerAnchor,
        ZeroOrMorePerAnchor
    }
}
