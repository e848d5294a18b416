/*
 * Two distribution kinds, Discrete as 0 and Range as 1.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Log
{
    public enum DistributionType
    {
        Discrete,
        Range
    }
}
