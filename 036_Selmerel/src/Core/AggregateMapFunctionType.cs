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
        Concatenate
    }     
}
