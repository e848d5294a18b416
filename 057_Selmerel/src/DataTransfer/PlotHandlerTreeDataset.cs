/*
 * Turns grouped rows into a nested tree of categories for a chart, written as script text, where
 * each level is one category field and each node carries an aggregated value.
 * PlotHandlerTreeDataset feeds rows through handler operations into a PlotAggregator and writes a
 * dimensions array. At end of input it hands the aggregator's comma-joined ValuePair keys to a
 * builder picked by aggregate type. The builder recurses one level per call and writes Category,
 * Data, Parent and a Subcategory array for each node. Its subclasses change only the tree depth
 * and how Data is combined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer
{
  public class PlotHandlerTreeDataset : PlotHandlerBase
  {
    protected readonly TreeDataSetHandlerOperations HandlerOperations;
    protected readonly TreeDataSetBuilderBase TreeDateSetBuilder;
    protected readonly PlotAggregator PlotAggregator;

    /// <summary>
    /// All three collaborators are chosen from the same AggregateType, so the operations that fill
    /// PlotAggregator and the builder that later reads it agree on the value format.
    /// </summary>
    public PlotHandlerTreeDataset(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter)
    {
      PlotAggregator = new PlotAggregator(plotProperties.AggregateType);
      HandlerOperations = PlotHelper.GetTreeDataSetHandlerOperations(plotProperties.AggregateType, PlotAggregator);
      TreeDateSetBuilder = PlotHelper.GetTreeDataSetBuilder(plotProperties.AggregateType, htmlWriter);
    }

    public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
      var plotProperties = (ISupportsDataField) ((ISupportsVisualization)visualizationModel).PlotProperties;
      var dataIndex = plotProperties.DataIndex;
      
      // Nulls and blanks are replaced first, so AssignProperties records the row with its
      // placeholders already in place.
      HandlerOperations.ReplaceNullsAndBlanks(obj, dataIndex);
      HandlerOperations.AssignProperties(obj, dataIndex);
    }

    public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
    {
      var plotProperties = (ISupportsDataField) (((ISupportsVisualization)visualizationModel).PlotProperties);
      var dataIndex = plotProperties.DataIndex;
      plotProperties.DataFieldName = visualizationModel.Layout.Fields[dataIndex].Name;
      
      WriteDimensions(visualizationModel.Layout, htmlWriter, dataIndex);
    }
    
    /// <summary>
    /// Emits a script statement such as const dimensions = ["A","B",]; each name is script-encoded,
    /// a null name becomes an empty string, and every entry, the last included, is followed by a
    /// comma.
    /// </summary>
    private void WriteDimensions(BaseLayout layout, HTMLWriter htmlWriter, int dataIndex)
    {
      htmlWriter.Write("const dimensions = [");
      var dimensions = HandlerOperations.GetDimensions(layout, dataIndex);
      foreach (var str in dimensions)
      {
        htmlWriter.Write("\"" + JavaScriptEncoder.Default.Encode(str ?? string.Empty) + "\",");
      }
      htmlWriter.Write("];\n");
    }
    
    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
    {
      var plotProperties = ((ISupportsVisualization) visualizationModel).PlotProperties;

      HandlerOperations.CheckAllZeroValues(visualizationModel);
      
      // The depth must be set before Execute, because the recursive writer stops once a level
      // exceeds CategoryDepth.
      TreeDateSetBuilder.SetTreeDepth(visualizationModel.Layout);
      try
      {
        TreeDateSetBuilder.Execute(this.PlotAggregator);
      }
      catch (CategoryLevelLimitException e)
      {
        // The exception's index counts category levels only; for non-frequency aggregates the data
        // field also holds a layout position, so an index at or past DataIndex is shifted by one.
        // With fields Region, Amount, City and DataIndex 1, level index 1 becomes 2 and names
        // City.
        var indexOffset = e.index;
        if(plotProperties.AggregateType != AggregateType.Frequency && ((ISupportsDataField) plotProperties).DataIndex <= indexOffset)
          indexOffset++;
        
        TreeDateSetBuilder.ThrowCategoryLevelLimitException(visualizationModel, e.Message, indexOffset);
      }
      catch (CPException e)
      {
        // The builder's message is used as a format string whose {0} receives the visualization
        // name.
        throw new CPException(string.Format(e.Message, visualizationModel.Name));
      }
    }

    public override void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel)
    {
      // The test is greater-or-equal, so reaching the limit exactly already fails.
      if (this.PlotAggregator.ValuePair.Count >= JaldaLinContext.PlotsCombinationLimit)
      {
        throw new CPException(string.Format(visualizationModel.Name + ": " + Localizable.Messages.VisualizationCombinationLimitReached.Text, JaldaLinContext.PlotsCombinationLimit));
      }
    }
  }

  /// <summary>
  /// The base builder serves the Frequency aggregate and counts rows; the subclasses override depth
  /// and data extraction.
  /// </summary>
  public class TreeDataSetBuilderBase
  {
    protected HTMLWriter HtmlWriter;
    public int CategoryDepth { get; set; } = 1;
    /// <summary>
    /// A level fails the check when it has this many distinct values or more.
    /// </summary>
    public int _CategoriesLimit = 100;
    public virtual AggregateType AggregateType => AggregateType.Frequency;

    public TreeDataSetBuilderBase(HTMLWriter writer)
    {
      HtmlWriter = writer;
    }

    public virtual void Execute (PlotAggregator plotAggregator)
    {
      // Level one is checked here because ValidateMaxCategories skips depth 1; index 0 points at
      // the first category field.
      if (!CheckCategoriesLevel(plotAggregator.ValuePair, 1))
        throw new CategoryLevelLimitException(Localizable.Messages.VisualizationCategoryLimitFieldP0Level.Text, 0);

      WriteTreeDataSet(plotAggregator.ValuePair, new TreeDataSetBuilderInfo());
    }

    protected virtual void WriteData(DataSetInfo dataSet)
    {
      HtmlWriter.Write("\"Data\": " + dataSet.Data?.ToString() + ",");
    }

    /// <summary>
    /// Sums the integer counts of every key whose first depth parts equal key; with "A,X"=2 and
    /// "A,Y"=3, key "A" at depth 1 gets 5.
    /// </summary>
    protected virtual void ExtractData(Dictionary<string, ValuePairInfo> valuePair, int depth, string key, DataSetInfo dataSet)
    {
      dataSet.Data = valuePair
        .Where(x => string.Join(",", x.Key.Split(',').Take(depth)).Equals(key))
        .Select(x => int.Parse(x.Value.Data.ToString())).Sum();
    }
    
    public virtual void SetTreeDepth(BaseLayout layout)
    {
      // A layout with no fields still gets a depth of 1, so the first level is written.
      CategoryDepth = layout.Fields.Count == 0 ? 1 : layout.Fields.Count;
    }

    /// <summary>
    /// Writes the nodes of one level, each opened by WriteObject, filled by a recursive call for
    /// its children and closed with "]},", so every node is followed by a comma.
    /// </summary>
    private void WriteTreeDataSet(Dictionary<string, ValuePairInfo> valuePair, TreeDataSetBuilderInfo info)
    {
      if (info.Depth > CategoryDepth)
        return;

      ValidateMaxCategories(valuePair, info.Depth);

      var totalCategories = valuePair.Keys
        .Select(k => k.Split(',').Take(info.Depth))
        .Select(s => string.Join(",", s))
        .Distinct();

      int parentIndex = 0;
      foreach (var key in totalCategories)
      {
        DataSetInfo dataSet = ExtractDataSetInfo(valuePair, info.Depth, info.Previous, parentIndex, key);
        WriteObject(dataSet);

        // The filter uses key plus a comma, so children of "A" do not pick up keys under a sibling
        // "AB".
        var valuePairInfos = GetNextLevelValuePair(valuePair, key);
        var infoNextLevel = GetNextLevelInfo(info, dataSet);
        WriteTreeDataSet(valuePairInfos, infoNextLevel);

        WriteTerminatingBracket();

        parentIndex++;
      }
    }

    private Dictionary<string, ValuePairInfo> GetNextLevelValuePair(Dictionary<string, ValuePairInfo> valuePair, string key)
    {
      return valuePair
        .Where(x => x.Key.StartsWith(key + ","))
        .ToDictionary(d => d.Key, d => d.Value);
    }

    private TreeDataSetBuilderInfo GetNextLevelInfo(TreeDataSetBuilderInfo info, DataSetInfo dataSet)
    {
      return new TreeDataSetBuilderInfo(info.Depth + 1, info.Path + dataSet.Category + ",", dataSet.Current);
    }

    private void ValidateMaxCategories(Dictionary<string, ValuePairInfo> valuePair, int depth)
    {
      // The exception index is depth - 1, the zero-based position of the level that broke the
      // limit.
      if (depth != 1 && !CheckCategoriesLevel(valuePair, depth))
        throw new CategoryLevelLimitException(Localizable.Messages.VisualizationCategoryLimitFieldP0Level.Text, depth - 1);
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
      dataSet.Category = key.Split(',')[depth - 1];
      // Current is a script path built from indices only; at depth 3 under
      // dataSet[0].Subcategory[1] it is dataSet[0].Subcategory[1].Subcategory[2], and Parent,
      // taking the first two pieces split at '[', becomes dataSet[0].Subcategory.
      dataSet.Current = depth == 1 ? $"dataSet[{parent_index}]" : $"{prev}.Subcategory[{parent_index}]";
      dataSet.Parent = depth == 1 ? null : string.Join("[", dataSet.Current.Split('[').Take(depth - 1));
    }

    private void WriteObject(DataSetInfo dataSet)
    {
      HtmlWriter.Write("\n" + "{\"Category\": \"" + JavaScriptEncoder.Default.Encode(dataSet.Category ?? string.Empty) + "\",");

      WriteData(dataSet);

      // Top-level nodes write a script null, while deeper ones write their Parent path as a quoted
      // string.
      HtmlWriter.Write(dataSet.Parent == null ? "\"Parent\": null," : "\"Parent\": \"" + dataSet.Parent + "\",");

      HtmlWriter.Write("\"Subcategory\":[");
    }

    private void WriteTerminatingBracket()
    {
      HtmlWriter.Write("]},");
    }
    
    /// <summary>
    /// Counts the distinct values at position depth - 1 across the given keys and returns true
    /// while that count is below _CategoriesLimit; keys with fewer parts contribute a null value
    /// that counts once.
    /// </summary>
    private bool CheckCategoriesLevel(Dictionary<string, ValuePairInfo> valuePair, int depth)
    {
      return valuePair.Keys
        .Select(x => x.Split(',').Skip(depth - 1).Take(1).FirstOrDefault())
        .Distinct()
        .Count() < _CategoriesLimit;
    }
    
    /// <summary>
    /// The message receives the field name as {0} and the limit as {1}, and the method always ends
    /// by throwing.
    /// </summary>
    public void ThrowCategoryLevelLimitException(DataflowItemDataMultiGroupTransformation visualizationModel, string message, int index)
    {
      string fieldName = visualizationModel.Layout.Fields[index].Name;
      message = visualizationModel.Name + ": " + message;
      throw new CPException(string.Format(message, fieldName, _CategoriesLimit));
    }
  }
  
public class TreeDataSetBuilderSum : TreeDataSetBuilderBase
  {
    public override AggregateType AggregateType => AggregateType.Sum;

    public TreeDataSetBuilderSum(HTMLWriter writer) : base(writer)
    {
    }
    
    public override void SetTreeDepth(BaseLayout layout)
    {
      // One layout field holds the aggregated value rather than a category, so the tree has one
      // level fewer than the field count.
      CategoryDepth = layout.Fields.Count - 1;
    }

    protected override void ExtractData(Dictionary<string, ValuePairInfo> valuePair, int depth, string key, DataSetInfo dataSet)
    {
      dataSet.Data = valuePair.Where(x => string.Join(",", x.Key.Split(',').Take(depth)).Equals(key))
        .Select(x => double.Parse(x.Value.Data.ToString())).Sum();
    }
  }

  public class TreeDataSetBuilderMean : TreeDataSetBuilderBase
  {
    public override AggregateType AggregateType => AggregateType.Mean;

    public TreeDataSetBuilderMean(HTMLWriter writer) : base(writer)
    {
    }

    public override void SetTreeDepth(BaseLayout layout)
    {
      CategoryDepth = layout.Fields.Count - 1;
    }
    
    protected override void ExtractData(Dictionary<string, ValuePairInfo> valuePair, int depth, string key, DataSetInfo dataSet)
    {
      // Sums and counts are totalled separately before dividing, so with "A,X" sum 10 count 2 and
      // "A,Y" sum 6 count 1, node A gets 16/3 ≈ 5.33 rather than the mean of 5 and 6.
      int quantity = valuePair.Where(x => string.Join(",", x.Key.Split(',').Take(depth)).Equals(key)).Select(x => ((ValuePairInfoMean) x.Value.Data).Count).Sum();
      double value = valuePair.Where(x => string.Join(",", x.Key.Split(',').Take(depth)).Equals(key)).Select(x => ((ValuePairInfoMean)x.Value.Data).Sum).Sum();
      dataSet.Data = value / quantity;
    }
  }

  public class TreeDataSetBuilderMinimum : TreeDataSetBuilderBase
  {
    public override AggregateType AggregateType => AggregateType.Minimum;

    public TreeDataSetBuilderMinimum(HTMLWriter writer) : base(writer)
    {
    }
    
    public override void SetTreeDepth(BaseLayout layout)
    {
      CategoryDepth = layout.Fields.Count - 1;
    }
    
    protected override void ExtractData(Dictionary<string, ValuePairInfo> valuePair, int depth, string key, DataSetInfo dataSet)
    {
      // A parent node shows the smallest value among all keys beneath it, not a combination of its
      // children's values.
      dataSet.Data = valuePair.Where(x => string.Join(",", x.Key.Split(',').Take(depth)).Equals(key))
        .Select(x => double.Parse(x.Value.Data.ToString())).Min();
    }
  }

  public class TreeDataSetBuilderMaximum : TreeDataSetBuilderBase
  {
    public override AggregateType AggregateType => AggregateType.Maximum;

    public TreeDataSetBuilderMaximum(HTMLWriter writer) : base(writer)
    {
    }
    
    public override void SetTreeDepth(BaseLayout layout)
    {
      CategoryDepth = layout.Fields.Count - 1;
    }

    protected override void ExtractData(Dictionary<string, ValuePairInfo> valuePair, int depth, string key, DataSetInfo dataSet)
    {
      // A parent node shows the largest value among all keys beneath it.
      dataSet.Data = valuePair.Where(x => string.Join(",", x.Key.Split(',').Take(depth)).Equals(key))
        .Select(x => double.Parse(x.Value.Data.ToString())).Max();
    }
  }
}
