/*
 * Builds a nested tree of category objects from a PlotAggregatorNested and writes it as JSON-like
 * text through the HTML writer. Each key in the aggregator is a comma-joined category path, and
 * each value holds one number per data field. Execute checks the number of distinct first-level
 * categories, then WriteTreeDataSet walks one level at a time. For each distinct prefix it sums
 * the fields of every key sharing that prefix, opens an object, recurses into the keys below it,
 * and closes the object. CategoryDepth must be set first, for example by SetTreeDepth, because
 * recursion stops once depth exceeds it; at zero nothing is written.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;

namespace Selmerel.Transfer;

public class MultiTreeDataSetBuilderBase
{
    /// <summary>
    /// CheckCategoriesLevel needs strictly fewer distinct values than this, so exactly 100
    /// categories at one level already fails.
    /// </summary>
    private const int _CategoriesLimit = 100;
    protected HTMLWriter HtmlWriter;
    public int CategoryDepth { get; set; }
    public int FieldCount { get; set; }

    public MultiTreeDataSetBuilderBase(HTMLWriter writer, int num)
    {
        HtmlWriter = writer;
        FieldCount = num;
    }

    public void Execute(PlotAggregatorNested plotAggregator)
    {
        if (!CheckCategoriesLevel(plotAggregator.ValuePair, 1))
        {
            throw new CategoryLevelLimitException(Localization.Localizable.Messages.VisualizationCategoryLimitFieldP0Level.Text, 0);
        }
        WriteTreeDataSet(plotAggregator.ValuePair);
    }

    public virtual void WriteData(MultiDataSetInfo dataSet)
    {
        for (int i = 0; i < FieldCount; ++i)
        {
            // A zero sum is written as null rather than 0. The invariant culture keeps '.' as the
            // decimal mark. Every entry ends with a comma because Parent always follows.
            HtmlWriter.Write($"\"Data{i}\": " + (dataSet.Data[i] == 0 ? "null" : dataSet.Data[i].ToString(CultureInfo.InvariantCulture)) + ",");
        }
    }

    public virtual void SetTreeDepth(BaseLayout layout)
    {
        // Every layout field that is not a data field counts as a category level, e.g. 5 fields
        // with FieldCount 2 give 3 levels.
        CategoryDepth = layout.Fields.Count - FieldCount;
    }

    private void WriteTreeDataSet(Dictionary<string, ValuePairListInfo> valuePair, int depth = 1, string path = "", string prev = "")
    {
        if (depth > CategoryDepth)
        {
            return;
        }
        // Level 1 was already checked in Execute; deeper levels are checked only against the keys
        // under the current parent.
        if (depth != 1 && !CheckCategoriesLevel(valuePair, depth))
        {
            throw new CategoryLevelLimitException(Localization.Localizable.Messages.VisualizationCategoryLimitFieldP0Level.Text, 0);
        }
        // Keys "A,x", "A,y" and "B,x" give "A" and "B" at depth 1. Under "A" at depth 2 they give
        // "A,x" and "A,y".
        var firstCategories = valuePair.Keys.Select(k => string.Join(",", k.Split(',').Take(depth))).Distinct();

        int index = 0;

        foreach (string key in firstCategories)
        {
            MultiDataSetInfo dataSet = ExtractDataSetInfo(valuePair, depth, prev, index, key);

            WriteObject(dataSet);

            // Appending "," keeps "A" from matching keys under "AB". The child's Current becomes
            // its prev, so the path nests one level deeper. At the last level no key has a further
            // segment, so the child call writes nothing.
            WriteTreeDataSet(valuePair.Where(x => x.Key.StartsWith(key + ",")).ToDictionary(dict => dict.Key, dict => dict.Value), depth + 1, path + dataSet.Category + ",", dataSet.Current);

            // This closes the Subcategory array and the object opened by WriteObject; every
            // object, including the last, is followed by a comma.
            WriteTerminatingBracket();

            index++;
        }
    }

    private MultiDataSetInfo ExtractDataSetInfo(Dictionary<string, ValuePairListInfo> valuePair, int depth, string prev, int parent_index, string key)
    {
        // Category is the depth-th segment. Current for depth 1 and index 2 is "dataSet[2]"; at
        // depth 2, with that prev and index 0, it is "dataSet[2].Subcategory[0]".
        var dataSet = new MultiDataSetInfo(FieldCount)
        {
            Category = key.Split(',')[depth - 1],
            Current = depth == 1 ? $"dataSet[{parent_index}]" : $"{prev}.Subcategory[{parent_index}]"
        };

        // This keeps the first depth-1 bracket segments, so for depth 2
        // "dataSet[0].Subcategory[1]" gives "dataSet".
        dataSet.Parent = depth == 1 ? null : string.Join("[", dataSet.Current.Split('[').Take(depth - 1));

        ExtractData(valuePair, depth, key, dataSet);

        return dataSet;
    }

    private void ExtractData(Dictionary<string, ValuePairListInfo> valuePair, int depth, string key, MultiDataSetInfo dataSet)
    {
        for (int i = 0; i < FieldCount; ++i)
        {
            // Field i is summed over every key whose first depth segments equal key, e.g.
            // "A,x"=[1,2] and "A,y"=[3,4] give [4,6] for "A".
            dataSet.Data[i] = valuePair
                    .Where(x => string.Join(",", x.Key.Split(',').Take(depth)).Equals(key))
                    .Sum(x => (double)x.Value.ValuePairs[i].Data);
        }
    }

    private void WriteObject(MultiDataSetInfo dataSet)
    {
        // Only Category is JavaScript-encoded; Parent is written as built from the generated index
        // paths.
        HtmlWriter.Write("\n{\"Category\": \"" + JavaScriptEncoder.Default.Encode(dataSet.Category ?? string.Empty) + "\",");
        WriteData(dataSet);
        HtmlWriter.Write(dataSet.Parent == null ? "\"Parent\": null," : "\"Parent\": \"" + dataSet.Parent + "\",");
        HtmlWriter.Write("\"Subcategory\":[");
    }

    private void WriteTerminatingBracket()
    {
        HtmlWriter.Write("]},");
    }

    private bool CheckCategoriesLevel(Dictionary<string, ValuePairListInfo> valuePair, int depth)
    {
        // Counts distinct segments at position depth-1. Keys too short for that position yield
        // null, which counts as a single extra value.
        int count = valuePair.Keys
            .Select(x => x.Split(',').Skip(depth - 1).Take(1).FirstOrDefault())
            .Distinct()
            .Count();

        return count < _CategoriesLimit;
    }

    /// <summary>
    /// Prefixes the model name, fills {0} with the field name at index and {1} with the limit, and
    /// always throws.
    /// </summary>
    public void ThrowCategoryLevelLimitException(DataflowItemDataMultiGroupTransformation visualizationModel, string message, int index)
    {
        string name = visualizationModel.Layout.Fields[index].Name;
        message = visualizationModel.Name + ": " + message;
        throw new CPException(string.Format(message, name, _CategoriesLimit));
    }
}

/// <summary>
/// Holds one tree node: its summed field values, its own index path and its parent's path.
/// </summary>
public class MultiDataSetInfo
{
    public string Parent { get; set; }
    public string Category { get; set; }
    public double[] Data { get; set; }
    public string Current { get; set; }
    public MultiDataSetInfo(int n)
    {
        Data = new double[n];
    }
}
