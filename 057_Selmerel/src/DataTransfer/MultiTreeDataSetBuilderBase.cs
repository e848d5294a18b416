/*
 * Turns the comma-joined category keys of a PlotAggregatorNested into a nested JSON-like tree,
 * written straight to an HTMLWriter. Execute checks the first level against the 100-category
 * limit. WriteTreeDataSet then walks the key prefixes one level at a time. For each distinct
 * prefix it sums the value fields of all matching keys, writes an object with Category, Data
 * fields, Parent and an open Subcategory array, recurses on the keys under that prefix, and closes
 * the array. SetTreeDepth must run first, because CategoryDepth defaults to 0 and nothing is
 * written until it is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

public class MultiTreeDataSetBuilderBase
{
    protected HTMLWriter HtmlWriter;

    /// <summary>
    /// Maximum number of distinct values per level: CheckCategoriesLevel fails at 100 or more, and
    /// ThrowCategoryLevelLimitException puts this number into its message.
    /// </summary>
    private const int _CategoriesLimit = 100;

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
            throw new CategoryLevelLimitException(Messages.VisualizationCategoryLimitFieldP0Level.Text, 0);
        }
        WriteTreeDataSet(plotAggregator.ValuePair);
    }

    public virtual void WriteData(MultiDataSetInfo dataSet)
    {
        for (int i = 0; i < FieldCount; i++)
        {
            // A zero sum is written as null, and InvariantCulture keeps a dot as the decimal
            // separator; each entry ends with a comma because Parent is written after it.
            HtmlWriter.Write($"\"Data{i}\": " + (dataSet.Data[i] == 0 ? "null" : dataSet.Data[i].ToString(CultureInfo.InvariantCulture)) + ",");
        }
    }

    public virtual void SetTreeDepth(BaseLayout layout)
    {
        // Number of category fields, that is the fields that are not value fields: 5 layout fields
        // with FieldCount 2 give a tree 3 levels deep.
        CategoryDepth = layout.Fields.Count - FieldCount;
    }

    private void WriteTreeDataSet(
        Dictionary<string, ValuePairListInfo> valuePair,
        int depth = 1,
        string path = "",
        string prev = "")
    {
        // Stops the recursion below the last category level; with CategoryDepth 0 the whole tree
        // is empty.
        if (depth > CategoryDepth)
        {
            return;
        }

        // Level 1 is skipped here because Execute has already checked it.
        if (depth != 1 && !CheckCategoriesLevel(valuePair, depth))
        {
            throw new CategoryLevelLimitException(Messages.VisualizationCategoryLimitFieldP0Level.Text, 0);
        }

        // Distinct prefixes of the first depth segments: keys "A,x", "A,y" and "B,x" give "A" and
        // "B" at depth 1, then "A,x" and "A,y" under "A".
        var listIds = valuePair.Keys.Select(k => string.Join(",", k.Split(',').Take(depth))).Distinct();

        var parent_index = 0;
        foreach (var key in listIds)
        {
            var dataSet = ExtractDataSetInfo(valuePair, depth, prev, parent_index, key);
            WriteObject(dataSet);
            // Children are the keys that start with this prefix plus a comma, so "A" selects "A,x"
            // and "A,y" but not "AB,x"; the node's path becomes prev for the next level.
            WriteTreeDataSet(
                valuePair
                    .Where(x => x.Key.StartsWith(key + ","))
                    .ToDictionary(dict => dict.Key, dict => dict.Value),
                depth + 1, path + dataSet.Category + ",", dataSet.Current);
            WriteTerminatingBracket();
            parent_index++;
        }
    }

    private MultiDataSetInfo ExtractDataSetInfo(
        Dictionary<string, ValuePairListInfo> valuePair, int depth,
        string prev,
        int parent_index,
        string key)
    {
        var dataSet = new MultiDataSetInfo(FieldCount);
        dataSet.Category = key.Split(',')[depth - 1];
        // Current is the node's path in the client-side array: dataSet[0] at depth 1, then
        // dataSet[0].Subcategory[1] for the second child of that node.
        dataSet.Current = depth == 1 ? $"dataSet[{parent_index}]" : $"{prev}.Subcategory[{parent_index}]";
        // Parent keeps the first depth-1 pieces of Current split on '[': for
        // dataSet[0].Subcategory[1].Subcategory[2] at depth 3 these are "dataSet" and
        // "0].Subcategory", joined back as dataSet[0].Subcategory.
        dataSet.Parent = depth == 1 ? null : string.Join("[", dataSet.Current.Split('[').Take(depth - 1));
        ExtractData(valuePair, depth, key, dataSet);
        return dataSet;
    }

    private void ExtractData(Dictionary<string, ValuePairListInfo> valuePair, int depth, string key,
        MultiDataSetInfo dataSet)
    {
        for (int i = 0; i < FieldCount; i++)
        {
            // Sums field i over every key whose first depth segments equal this prefix, so each
            // node holds the totals of all rows below it.
            dataSet.Data[i] = valuePair
                .Where(x => string.Join(",", x.Key.Split(',').Take(depth)).Equals(key))
                .Select(x => (double)x.Value.ValuePairs[i].Data)
                .Sum();
        }
    }

    private void WriteObject(MultiDataSetInfo dataSet)
    {
        // The category text is JavaScript-encoded, while Parent is a generated path and is written
        // as is.
        HtmlWriter.Write($"\n{{\"Category\": \"{JavaScriptEncoder.Default.Encode(dataSet.Category ?? string.Empty)}\",");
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
        // Counts distinct values of segment depth-1 across all keys; keys with fewer segments all
        // yield null and count together as one value.
        return valuePair.Keys
                   .Select(x => x.Split(',').Skip(depth - 1).Take(1).FirstOrDefault())
                   .Distinct()
                   .Count()
               >= _CategoriesLimit
            ? false
            : true;
    }

    public void ThrowCategoryLevelLimitException(DataflowItemDataMultiGroupTransformation visualizationModel, string message,
        int index)
    {
        // Formats the message with the name of the field at index as {0} and the limit as {1},
        // prefixed with the model name; the method always throws.
        var fieldName = visualizationModel.Layout.Fields[index].Name;

        message = visualizationModel.Name + ": " + message;

        throw new CPException(string.Format(message, fieldName, _CategoriesLimit));
    }
}

/// <summary>
/// One tree node: its category text, its own path (Current), its parent's path, and one summed
/// value per value field.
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
