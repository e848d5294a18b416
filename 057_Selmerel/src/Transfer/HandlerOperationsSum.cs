/*
 * Feeds a sum chart: each row's key is built from every field except the one at dataIndex, and
 * that field's value is passed to the PlotAggregator under the key. The inherited behaviour skips
 * the value field when replacing blanks and leaves it out of the dimensions.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

internal class HandlerOperationsSum : TreeDataSetHandlerOperations
{

    public HandlerOperationsSum(PlotAggregator plotAggregator) : base(plotAggregator) { }

    public override void AssignProperties(object[] obj, int dataIndex)
    {
        var key = GetKey(obj, dataIndex);
        this.PlotAggregator.AddKeyValuePair(key, obj[dataIndex]);
    }

    private string GetKey(object[] obj, int dataIndex)
    {
        var key = obj
                .Where((x, index) => index != dataIndex)
                .Select(x => x.ToString().Replace(",", CommaPlaceholder).UnEscapeString());

        return string.Join(KeyDelimiter, key);
    }

    public override void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model)
    {
        // Values are parsed as double, so fractional values count; an empty ValuePair also throws
        // because All is true on no items.
        if (this.PlotAggregator.ValuePair.Values.All(x => double.Parse(x.Data.ToString()) == 0))
            throw new CPException(model.Name + ": " + Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
    }
}
