/*
 * Gives each tree group the total of its values, parsed as double so fractions add up, unlike the
 * base int sum. It uses one level fewer than the layout has fields.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class TreeDataSetBuilderSum : TreeDataSetBuilderBase
{
    public TreeDataSetBuilderSum(HTMLWriter writer) : base(writer) { }

    public override AggregateType AggregateType => AggregateType.Sum;

    public override void SetTreeDepth(BaseLayout layout)
    {
        CategoryDepth = layout.Fields.Count - 1;
    }
    protected override void ExtractData(Dictionary<string, ValuePairInfo> valuePair, int depth, string key, DataSetInfo dataSet)
    {
        dataSet.Data = valuePair
            .Where(x => string.Join(KeyDelimiter, x.Key.Split(KeyDelimiter).Take(depth)).Equals(key))
            .Select(x => double.Parse(x.Value.Data.ToString()))
            .Sum();
    }
}
