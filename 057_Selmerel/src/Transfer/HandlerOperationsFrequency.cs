/*
 * Counts rows for a frequency chart: each row becomes a key made of all its field values, and 1 is
 * passed to the shared PlotAggregator under that key. The key joins the values with KeyDelimiter
 * after raw commas become CommaPlaceholder. Every field is therefore a tree level, so
 * GetDimensions returns every field name and ReplaceNullsAndBlanks skips no field.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

internal class HandlerOperationsFrequency : TreeDataSetHandlerOperations
{
    public HandlerOperationsFrequency(PlotAggregator plotAggregator) : base(plotAggregator) { }

    public override void AssignProperties(object[] obj, int dataIndex)
    {
        var key = GetKey(obj, dataIndex);
        this.PlotAggregator.AddKeyValuePair(key, 1);
    }

    private string GetKey(object[] obj, int index)
    {
        return string.Join(KeyDelimiter, obj.Select(x => x.ToString().Replace(",", CommaPlaceholder).UnEscapeString()));
    }
    public override void ReplaceNullsAndBlanks(object[] obj, int dataIndex)
    {
        base.ReplaceNullsAndBlanksByIndex(obj, null);
    }

    public override void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model)
    {
        // Values are parsed as int counts; All is true for an empty ValuePair, so having no rows
        // also throws.
        if (this.PlotAggregator.ValuePair.Values.All(x => int.Parse(x.Data.ToString()) == 0))
            throw new PlotsNullException(model.Name + ": " + Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
    }

    public override string[] GetDimensions(BaseLayout layout, int dataIndex)
    {
        return layout.Fields.GetNames().ToArray();
    }
}
