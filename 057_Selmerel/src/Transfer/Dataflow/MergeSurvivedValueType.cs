/*
 * Ways to reduce merged values to one surviving value, from First through CommaSeparatedValues.
 */
namespace Selmerel.Transfer.Dataflow
{
    public enum MergeSurvivedValueType
    {
        First,
        Last,
        Maximum,
        Minimum,
        Count,
        Sum,
        CommaSeparatedValues
    }
}
