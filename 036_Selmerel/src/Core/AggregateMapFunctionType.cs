/*
 * Aggregate function choices numbered from 0 for None upward in declared order, so inserting or
 * reordering members shifts every later number.
 */
namespace Selmerel.Core
{
    public enum AggregateMapFunctionType
    {
        None,
        Sum,         
        Count,
        Average,
        Min,
        Max,
        First,
        Last,
        Variance,
        StandardDeviation,         
        GroupBy ,
        Concatenate,
        ShallowMin,
        ShallowMax,
        NoDuplicate,
        List,
        DISCOUNT,
        CountDistinct,
        Avg,
        ExpressionBased,
        Median,
        SumByGroup,
        Verbatim
    }     
}
