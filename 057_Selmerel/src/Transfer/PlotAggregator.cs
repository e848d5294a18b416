/*
 * Keeps one value per key: the first value for a key creates its entry, and later values go to the
 * aggregate function chosen by aggregateType, which was built with this same dictionary.
 */
using Selmerel.Visualization;
using System.Collections.Generic;

namespace Selmerel.Transfer;

public class PlotAggregator
{
    private readonly PlotAggregateFunctionTreeDataset AggregateFunction;
    public Dictionary<string, ValuePairInfo> ValuePair { get; set; } = [];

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
