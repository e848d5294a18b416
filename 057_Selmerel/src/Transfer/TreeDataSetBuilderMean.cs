/*
 * Aggregates tree groups into a weighted mean, with one level fewer than the layout has fields;
 * each Data must be a ValuePairInfoMean, or the cast throws.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class TreeDataSetBuilderMean : TreeDataSetBuilderBase
{
    public TreeDataSetBuilderMean(HTMLWriter writer) : base(writer) { }
    public override AggregateType AggregateType => AggregateType.Mean;

    public override void SetTreeDepth(BaseLayout layout)
    {
        CategoryDepth = layout.Fields.Count - 1;
    }
    protected override void ExtractData(Dictionary<string, ValuePairInfo> valuePair, int depth, string key, DataSetInfo dataSet)
    {
        var count = valuePair
            .Where(x => string.Join(KeyDelimiter, x.Key.Split(KeyDelimiter).Take(depth)).Equals(key))
            .Select(x => ((ValuePairInfoMean)x.Value.Data).Count)
            .Sum();

        var sum = valuePair
            .Where(x => string.Join(KeyDelimiter, x.Key.Split(KeyDelimiter).Take(depth)).Equals(key))
            .Select(x => ((ValuePairInfoMean)x.Value.Data).Sum)
            .Sum();
        // Group totals are divided instead of averaging the parts' means: Sum 10 Count 2 and Sum 5
        // Count 3 give 15 / 5 = 3, not 3.33.
        dataSet.Data = sum / count;
    }
}
