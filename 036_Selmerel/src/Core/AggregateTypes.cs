/*
 * A smaller aggregate set; None is 0 and the default value.
 */
namespace Selmerel.Core
{
    public enum AggregateTypes
    {
        None,
        Min,
        Max,
        Count,
        Sum,
        Average,
        Groupby,
        Last,
        First
    }
}
