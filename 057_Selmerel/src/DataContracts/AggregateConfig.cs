/*
 * Aggregation settings: each field pairs a name and data type with an aggregate function, and one
 * sort type applies to the whole set.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataContracts;

public class AggregateField
{
    public string Name { get; set; }
    public DataType DataType { get; set; }
    public AggregateMapFunctionType Function { get; set; }
}

public class AggregateConfig
{
    public AggregateField[] Fields { get; set; }
    public AggregateSortType SortType { get; set; }
}
