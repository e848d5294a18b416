/*
 * Base row handler for tree charts. It holds the shared PlotAggregator and by default replaces
 * blank values in every field except the data field. It reports all other fields as dimensions.
 * AssignProperties and CheckAllZeroValues do nothing until overridden.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

public class TreeDataSetHandlerOperations
{
    protected PlotAggregator PlotAggregator;
    protected const string KeyDelimiter = "$,$";
    protected const string CommaPlaceholder = "#,#";

    public TreeDataSetHandlerOperations(PlotAggregator plotAggregator)
    {
        this.PlotAggregator = plotAggregator;
    }

    public virtual void AssignProperties(object[] obj, int dataIndex)
    { }

    public virtual void ReplaceNullsAndBlanks(object[] obj, int dataIndex)
    {
        ReplaceNullsAndBlanksByIndex(obj, new[] { dataIndex });
    }

    protected void ReplaceNullsAndBlanksByIndex(object[] obj, int[] indexesToIgnore)
    {
        for (var i = 0; i < obj.Length; i++)
        {
            if (indexesToIgnore != null && indexesToIgnore.Contains(i))
                continue;

            // The empty check comes first because IsNullOrWhiteSpace is also true for an empty
            // string; null entries are left unchanged.
            if ((obj[i] != null) && string.IsNullOrEmpty(obj[i].ToString()))
            {
                obj[i] = Selmerel.Localization.Localizable.Strings.NULL;
                continue;
            }

            if (obj[i] != null && string.IsNullOrWhiteSpace(obj[i].ToString()))
            {
                // A whitespace-only value becomes a single space, e.g. three spaces become one.
                obj[i] = " ";
                continue;
            }
        }
    }

    public virtual void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model) { }

    public virtual string[] GetDimensions(BaseLayout layout, int dataIndex)
    {
        return layout.Fields.GetNames().Where((_, index) => index != dataIndex).ToArray();
    }
}
