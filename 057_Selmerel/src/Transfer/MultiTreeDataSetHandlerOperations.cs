/*
 * Feeds input records into a PlotAggregatorNested. The record's non-value cells, after blank
 * normalisation, become a comma-joined key. The two value cells at indices[0] and indices[1] are
 * parsed and summed under that key. CheckAllZeroValues belongs after all records are added, and
 * GetDimensions lists the layout field names outside the value columns.
 */
using Selmerel.Visualization;
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class MultiTreeDataSetHandlerOperations
{
    protected PlotAggregatorNested PlotAggregator;
    public MultiTreeDataSetHandlerOperations(PlotAggregatorNested plotAggregator)
    {
        PlotAggregator = plotAggregator;
    }

    public virtual void AssignProperties(object[] obj, int[] indices)
    {
        // Value columns are skipped here. Empty cells become "[NULL]" and whitespace-only cells
        // become a single space, so blank categories still form distinct key segments.
        ReplaceNullsAndBlanksByIndex(obj, indices);

        string key = GetKey(obj, indices[0], indices[1]);

        // double.Parse uses the current culture and throws on text that is not a number; a null
        // value cell throws on ToString.
        PlotAggregator.AddKeyValuePair(key, [double.Parse(obj[indices[0]].ToString()), double.Parse(obj[indices[1]].ToString())]); 
    }

    private string GetKey(object[] obj, int innerIndex, int outerIndex)
    {

        // Only the two value positions are excluded; all other cells, in order, form the key, and
        // a null cell throws here.
        var indexedValues = obj
        .Where((_, index) => index != innerIndex && index != outerIndex)
        .Select(x => x.ToString().UnEscapeString());

        return string.Join(",", indexedValues);
    }

    public virtual void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model)
    {
        // Throws when either value column is zero for every key. With no keys at all, All is true,
        // so it throws as well.
        if (PlotAggregator.ValuePair.Values.All(x => double.Parse(x.ValuePairs[0].Data.ToString()) == 0) || PlotAggregator.ValuePair.Values.All(x => double.Parse(x.ValuePairs[1].Data.ToString()) == 0))
        {
            throw new CPException($"{model.Name}: " + Localization.Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
        }
    }

    public virtual string[] GetDimensions(BaseLayout layout, int[] indices)
    {
        return [.. layout.Fields.GetNames().Where((_, index) => !indices.Contains(index))];
    }
    protected void ReplaceNullsAndBlanksByIndex(object[] obj, int[] indexesToIgnore)
    {
        for (int i = 0; i < obj.Length; i++)
        {
            if (indexesToIgnore != null && indexesToIgnore.Contains(i))
            {
                continue;
            }
            if (obj[i] != null && string.IsNullOrEmpty(obj[i].ToString()))
            {
                obj[i] = "[NULL]";
                continue;
            }
            if (obj[i] != null && string.IsNullOrWhiteSpace(obj[i].ToString()))
            {
                obj[i] = " ";
                continue;
            }
        }
    }
}
