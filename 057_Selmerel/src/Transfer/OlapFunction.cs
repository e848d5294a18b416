/*
 * Aggregate functions for OLAP values; Sum is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum OlapFunction
    {
        Sum,
        Count,
        Average,
        Max,
        Min,
        First,
        Last,
        Var,
        Std,
        VarP,
        StdP
    }
}
