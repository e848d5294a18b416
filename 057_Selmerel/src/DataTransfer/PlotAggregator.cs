/*
 * Holds one ValuePairInfo per key. The first value for a key creates its entry, and each later
 * value for that key is passed to the aggregate function chosen by the aggregate type, which is
 * built over this same dictionary.
 */
using System.Collections.Generic;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

public class PlotAggregator
{
    public Dictionary<string, ValuePairInfo> ValuePair { get; set; } = new Dictionary<string, ValuePairInfo>();

    private readonly PlotAggregateFunctionTreeDataset AggregateFunction;

    public PlotAggregator(AggregateType aggregateType)
    {
        AggregateFunction = PlotAggregateFunctionTreeDataset.CreateFunction(aggregateType, ValuePair);
    }

    public void AddKeyValuePair(string key, object value)
    {
        if (ValuePair.ContainsKey(key))
        {
            AggregateFunction.Add(key, value);
        }
        else
        {
            ValuePair.Add(key, new ValuePairInfo(value));
        }
    }
}
