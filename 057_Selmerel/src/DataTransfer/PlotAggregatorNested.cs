/*
 * Keeps element-wise running sums per key: a new key stores the array as given, and a repeated key
 * adds each element to the matching stored value.
 */
using Selmerel.Visualization;
using System.Collections.Generic;

namespace Selmerel.DataTransfer
{
    public class PlotAggregatorNested
    {
        public Dictionary<string, ValuePairListInfo> ValuePair { get; set; } = new Dictionary<string, ValuePairListInfo>();

        public void AddKeyValuePair(string key, double[] sum)
        {
            if (ValuePair.ContainsKey(key))
            {
                int i = 0;
                // Adds sum[i] to the i-th stored pair in order, so stored [2, 5] plus [1, 3] gives
                // [3, 8]; sum needs at least as many elements as there are stored pairs.
                ValuePair[key].ValuePairs.ForEach(x => { x.Data = (double)x.Data + sum[i]; i++; });
            }
            else
            {
                ValuePair.Add(key, new ValuePairListInfo(sum));
            }
        }
    }
}
