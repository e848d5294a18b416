/*
 * Turns rows into entries of a PlotAggregatorNested, keyed by their category columns, and checks
 * and names those columns. AssignProperties treats the columns at indices[0] and indices[1] as
 * values. The other columns are normalized, unescaped and joined with commas into the key, and the
 * two parsed numbers are added to that key's running sums. GetDimensions returns the layout field
 * names that are not value columns. CheckAllZeroValues rejects a result whose first or second
 * value is zero for every key.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

/// <summary>
/// performs multi level tree dataset operations
/// </summary>
internal class MultiTreeDataSetHandlerOperations
{
    protected PlotAggregatorNested PlotAggregator;

    public MultiTreeDataSetHandlerOperations(PlotAggregatorNested plotAggregator)
    {
        PlotAggregator = plotAggregator;
    }

    public virtual void AssignProperties(object[] obj, int[] indices)
    {
        ReplaceNullsAndBlanksByIndex(obj, indices);
        var key = GetKey(obj, indices[0], indices[1]);
        // double.Parse uses the current culture and throws on a non-numeric value.
        PlotAggregator.AddKeyValuePair(key, new double[] {double.Parse(obj[indices[0]].ToString()), double.Parse(obj[indices[1]].ToString())});
    }

    private string GetKey(object[] obj, int innerIndex, int outerIndex)
    {
        var keys = obj
            .Where((x, index) => index != innerIndex && index != outerIndex)
            .Select(x => x.ToString().UnEscapeString());
        return string.Join(",", keys);
    }

    public virtual void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model)
    {
        // On an empty dictionary All returns true, so this also throws when no rows were added.
        if (PlotAggregator.ValuePair.Values.All(x => double.Parse(x.ValuePairs[0].Data.ToString()) == 0) ||
            PlotAggregator.ValuePair.Values.All(x => double.Parse(x.ValuePairs[1].Data.ToString()) == 0))
        {
            throw new CPException(model.Name + ": " + Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
        }
    }

    public virtual string[] GetDimensions(BaseLayout layout, int[] indices)
    {
        return layout.Fields.GetNames()
            .Where((str, index) => !indices.Contains(index))
            .ToArray();
    }

    protected void ReplaceNullsAndBlanksByIndex(object[] obj, int[] indexesToIgnore)
    {
        for (int i = 0; i < obj.Length; i++)
        {
            if (indexesToIgnore == null || !indexesToIgnore.Contains(i))
            {
                // Empty strings become [NULL] and whitespace-only strings become a single space;
                // nulls and the ignored value columns are left unchanged.
                if (obj[i] != null && string.IsNullOrEmpty(obj[i].ToString()))
                {
                    obj[i] = "[NULL]";
                }
                else if (obj[i] != null && string.IsNullOrWhiteSpace(obj[i].ToString()))
                {
                    obj[i] = " ";
                }
            }
        }
    }
}
