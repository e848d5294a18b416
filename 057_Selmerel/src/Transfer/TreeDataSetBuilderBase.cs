/*
 * Writes aggregated PlotAggregator entries through an HTMLWriter as a nested tree of
 * Category/Data/Parent/Subcategory objects. Each key is a KeyDelimiter-joined path of category
 * values. WriteTreeDataSet groups keys by their first Depth segments, writes one object per group,
 * recurses into the keys below it, then closes the object. ExtractData decides how a group's value
 * is combined, here a sum of int counts, and subclasses override it along with SetTreeDepth.
 * CategoryDepth, set by SetTreeDepth or left at 1, bounds the recursion.
 */
using System.Text.Encodings.Web;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

/// <summary>
/// Builds a dataset from a aggregated settings, by default it's `Count`
/// </summary>
public class TreeDataSetBuilderBase
{
    protected HTMLWriter HtmlWriter;
    protected const string KeyDelimiter = "$,$";
    protected const string CommaPlaceholder = "#,#";

    /// <summary>
    /// A level fails once its distinct category count reaches this value, so 100 distinct values
    /// already fail.
    /// </summary>
    public int CategoriesLimit { get; set; } = 100;
    public int CategoryDepth { get; set; } = 1;

    public TreeDataSetBuilderBase(HTMLWriter writer)
    {
        HtmlWriter = writer;
    }

    public virtual AggregateType AggregateType => AggregateType.Frequency;
    public bool SupportsNegatives { get; set; } = false;

    public virtual void Execute(PlotAggregator plotAggregator)
    {
        // Only the first level is checked here, with field index 0; deeper levels are checked per
        // parent inside WriteTreeDataSet.
        if (!CheckCategoriesLevel(plotAggregator.ValuePair, 1))
        {
            throw new CategoryLevelLimitException(Messages.VisualizationCategoryLimitFieldP0Level.Text, 0);
        }
        WriteTreeDataSet(plotAggregator.ValuePair, new TreeDataSetBuilderInfo());
    }

    protected virtual void WriteData(DataSetInfo dataSet)
    {
        // Data is written without quotes, as a bare number.
        HtmlWriter.Write($"\"Data\": {dataSet.Data?.ToString()},");
    }

    protected virtual void ExtractData(Dictionary<string, ValuePairInfo> valuePair, int depth, string key, DataSetInfo dataSet)
    {
        // A key belongs to the group when its first depth segments, rejoined, equal key; e.g. at
        // depth 1 both A$,$x and A$,$y count toward A, so A gets their summed int counts.
        dataSet.Data = valuePair
            .Where(x => string.Join(KeyDelimiter, x.Key.Split(KeyDelimiter).Take(depth)).Equals(key))
            .Select(x => int.Parse(x.Value.Data.ToString()))
            .Sum();
    }

    public virtual void SetTreeDepth(BaseLayout layout)
    {
        // One level per layout field, and one level when there are no fields.
        CategoryDepth = layout.Fields.Count == 0 ? 1 : layout.Fields.Count;
    }

    private void WriteTreeDataSet(Dictionary<string, ValuePairInfo> valuePair, TreeDataSetBuilderInfo info)
    {
        // CategoryDepth ends the recursion; when it is 0 nothing is written at all.
        if (info.Depth > CategoryDepth) return;

        // Below depth 1 the dictionary holds only one parent's keys, so the limit counts that
        // parent's subcategories.
        ValidateMaxCategories(valuePair, info.Depth);
        // Distinct keeps first-appearance order, which fixes each sibling's index in its Current
        // path.
        var uniquePaths = valuePair.Keys
            .Select(k => string.Join(KeyDelimiter, k.Split(KeyDelimiter).Take(info.Depth))).Distinct();


        var parentIndex = 0;
        var total = 0d;

        foreach (var path in uniquePaths)
        {
            var datasetInfo = ExtractDataSetInfo(valuePair, info.Depth, info.Previous, parentIndex, path);
            WriteObject(datasetInfo);
            // Only numeric Data enters the sibling total used for the negative check below.
            if (double.TryParse(datasetInfo.Data.ToString(), out _))
            {
                total += Convert.ToDouble(datasetInfo.Data);
            }
            // The trailing delimiter keeps category A from also matching keys under AB.
            var nextLevelPath = GetNextLevelValuePair(valuePair, path);
            var nextLevelInfo = GetNextLevelInfo(info, datasetInfo);

            WriteTreeDataSet(nextLevelPath, nextLevelInfo);
            // Closes the object opened by WriteObject only after its whole subtree has been
            // written inside its Subcategory array.
            WriteTerminatingBracket();
            parentIndex++;
        }

        // Checked after the level is written, on the sum of sibling values rather than on each
        // value.
        if (!SupportsNegatives && total < 0)
        {
            throw new PlotsNegativeValuesException(Messages.VisualizationCannotGenerateGraphDueToNegativeValuesP0.Text);
        }
    }

    private Dictionary<string, ValuePairInfo> GetNextLevelValuePair(Dictionary<string, ValuePairInfo> valuePair, string key)
    {
        return valuePair.Where(x => x.Key.StartsWith($"{key}{KeyDelimiter}"))
            .ToDictionary(d => d.Key, d => d.Value);
    }

    private TreeDataSetBuilderInfo GetNextLevelInfo(TreeDataSetBuilderInfo info, DataSetInfo dataSet)
    {
        // Previous carries this node's Current, so children build paths such as
        // dataSet[0].Subcategory[1].
        return new TreeDataSetBuilderInfo(info.Depth + 1, info.Path + dataSet.Category + KeyDelimiter, dataSet.Current);
    }

    private void ValidateMaxCategories(Dictionary<string, ValuePairInfo> valuePair, int depth)
    {
        // Depth 1 is skipped because Execute checks it; depth - 1 is the zero-based field index
        // reported in the error.
        if (depth != 1 && !CheckCategoriesLevel(valuePair, depth))
        {
            throw new CategoryLevelLimitException(Messages.VisualizationCategoryLimitFieldP0Level.Text, depth - 1);
        }
    }

    private DataSetInfo ExtractDataSetInfo(Dictionary<string, ValuePairInfo> valuePair, int depth, string prev, int parent_index, string key)
    {
        var dataSet = new DataSetInfo();
        ExtractData(valuePair, depth, key, dataSet);
        ExtractFields(depth, prev, parent_index, key, dataSet);

        return dataSet;
    }

    private void ExtractFields(int depth, string prev, int parent_index, string key, DataSetInfo dataSet)
    {
        // The segment at depth - 1 is this level's label, with the comma placeholder turned back
        // into a comma.
        dataSet.Category = key.Split(KeyDelimiter)[depth - 1].Replace(CommaPlaceholder, ",");
        dataSet.Current = depth == 1 ? $"dataSet[{parent_index}]" : $"{prev}.Subcategory[{parent_index}]";
        // Splits Current on '[' and keeps depth-1 pieces: the array that holds the parent node,
        // which the chart's MoveBack evals. For "dataSet[0].Subcategory[2]" at depth 2 this gives "dataSet".
        dataSet.Parent = depth == 1 ? null : string.Join("[", dataSet.Current.Split('[').Take(depth - 1));
    }

    private void WriteObject(DataSetInfo dataSet)
    {
        // Category is encoded for JavaScript; Parent is written as built.
        HtmlWriter.Write("\n{\"Category\": \"" + JavaScriptEncoder.Default.Encode(dataSet.Category ?? string.Empty) + "\",");
        WriteData(dataSet);
        HtmlWriter.Write(dataSet.Parent == null ? "\"Parent\": null," : "\"Parent\": \"" + dataSet.Parent + "\",");
        HtmlWriter.Write("\"Subcategory\":[");
    }

    private void WriteTerminatingBracket()
    {
        HtmlWriter.Write("]},");
    }

    private bool CheckCategoriesLevel(Dictionary<string, ValuePairInfo> valuePair, int depth)
    {
        // Keys with fewer than depth segments yield null, which counts as one more distinct value.
        var count = valuePair.Keys
                              .Select(x => x.Split(KeyDelimiter).Skip(depth - 1).Take(1).FirstOrDefault())
                              .Distinct()
                              .Count();
        return count < CategoriesLimit;
    }

    public void ThrowCategoryLevelLimitException(DataflowItemDataMultiGroupTransformation visualizationModel, string message, int index)
    {
        // index is a position in Layout.Fields; the format fills in that field's name and the
        // limit.
        string dimension = visualizationModel.Layout.Fields[index].Name;
        message = visualizationModel.Name + ": " + message;
        throw new CPException(string.Format(message, dimension, CategoriesLimit));
    }
}
