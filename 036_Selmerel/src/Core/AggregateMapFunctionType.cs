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
        Nothing,
        NoFunction,
        AggregateSum,
        Unknown,
        ShallowMin,
        ShallowMax,
        NoDuplicate,
        Mean,
        List,
        DISCOUNT,
        CountDistinct,
        Concat,
        Avg,
        AggregateMin,
        AggregateMax,
        AggregateLast,
        AggregateFirst,
        AggregateCount,
        AggregateAvg
    }     
}
