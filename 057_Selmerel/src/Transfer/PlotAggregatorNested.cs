/*
 * Sums per-key arrays of doubles element by element: the first array for a key is stored, later
 * ones are added position by position.
 */
using System.Collections.Generic;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class PlotAggregatorNested
{
    public Dictionary<string, ValuePairListInfo> ValuePair { get; set; } = [];

    public void AddKeyValuePair(string key, double[] sum)
    {
        if (!ValuePair.ContainsKey(key))
        {
            ValuePair.Add(key, new ValuePairListInfo(sum));
        }
        else
        {
            int i = 0;
            // Stored [1,2] plus [3,4] gives [4,6]; sum needs at least as many elements as the
            // stored list or indexing throws.
            ValuePair[key].ValuePairs.ForEach(x =>
            {
                double data = (double)x.Data;
                data += sum[i++];
                x.Data = data;
            });
        }
    }
}
