/*
 * Gives each tree group the smallest of its values, parsed as double, and uses one level fewer
 * than the layout has fields. Every group comes from an existing key, so Min never sees an empty
 * sequence.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer;
public class TreeDataSetBuilderMinimum : TreeDataSetBuilderBase
{
    public TreeDataSetBuilderMinimum(HTMLWriter writer) : base(writer) { }
    public override AggregateType AggregateType => AggregateType.Minimum;

    public override void SetTreeDepth(BaseLayout layout)
    {
        CategoryDepth = layout.Fields.Count - 1;
    }
    protected override void ExtractData(Dictionary<string, ValuePairInfo> valuePair, int depth, string key, DataSetInfo dataSet)
    {
        dataSet.Data = valuePair
            .Where(x => string.Join(KeyDelimiter, x.Key.Split(KeyDelimiter).Take(depth)).Equals(key))
            .Select(x => double.Parse(x.Value.Data.ToString()))
            .Min();
    }
}
