/*
 * Null handling options: None, interpolation, or mean or median replacement.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum NullTreatment
    {
        None,
        Interpolate,
        Mean,
        Median
    }
}
