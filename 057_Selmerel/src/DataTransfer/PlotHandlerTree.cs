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
  /// <summary>
  /// Builds a category tree from rows whose leading fields are categories and whose last field is
  /// the value, summing values at every level.
  /// </summary>
  public class PlotHandlerTree : PlotHandlerBase
  {
    public override bool ProcessAllFields => true;

    // Separates category levels in a key; a control character that ordinary text does not contain.
    private const char KeySeparator = '\u001F';

    public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
      // Drops the first and last elements: the middle ones are the category path, the last is the
      // numeric value.
      var properties = obj.Skip(1).Take(obj.Length - 2);
      var plotProperties = (TreeProperties)((ISupportsVisualization) visualizationModel).PlotProperties;
      var dataIndex = plotProperties.DataIndex;

      var xValue = "";
      var yValue = double.Parse(obj[^1].ToString());

      // Joins the path with a control separator, so a category containing a comma stays one level.
      xValue = string.Join(KeySeparator, properties.Select(x => x.ToString().UnEscapeString()));
      plotProperties.AddKeyValuePair(xValue, yValue);
    }
    
    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
    {
      var plotProperties = (TreeProperties)((ISupportsVisualization) visualizationModel).PlotProperties;
      
      // An all-zero set would draw an empty chart, so it is rejected before any output is written.
      if(plotProperties.ValuePair.Values.All(x => x == 0))
      {
        throw new Exception(Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
      }

      plotProperties.CategoryDepth = ((DataflowItemDataAnalytics) visualizationModel).Layout.Fields.Count;
      htmlWriter.Write("{\"name\": \"root\", \"children\":[");
      WriteTreeDataSet(htmlWriter, plotProperties.ValuePair, plotProperties.CategoryDepth);
      htmlWriter.Write("]}");
      
      // Clears the pairs so the next run of the same properties starts empty.
      plotProperties.ValuePair = new Dictionary<string, double>();
    }

    /// <summary>
    /// Writes one level per call and recurses until depth exceeds categoryDepth; keys for paths A/X=2
    /// and A/Y=3 give A=5 with children X=2, Y=3.
    /// </summary>
    private void WriteTreeDataSet(HTMLWriter writer, Dictionary<string, double> valuePair, int categoryDepth, int depth = 1, string path = "", string parent = "", string prev = "")
    {
      if (depth > categoryDepth)
        return;

      var totalCategories = valuePair.Keys
        .Select(k => string.Join(KeySeparator, k.Split(KeySeparator).Take(depth)))
        .Distinct();

      int i = 0;
      foreach (var key in totalCategories)
      {
        // Depth is 1-based, so the category name at this level is element depth - 1 of the key.
        var x_value = key.Split(KeySeparator)[depth - 1];
        var y_value = valuePair.Where(x => string.Join(KeySeparator, x.Key.Split(KeySeparator).Take(depth)).Equals(key)).Select(x => x.Value).Sum();

        string current = depth == 1 ? $"dataSet[{i}]" : $"{prev}.Subcategory[{i}]"; 
        string parent_current = depth == 1 ? null : string.Join("[", current.Split('[').Take(depth - 1));

        writer.Write("\n" + "{\"name\": \"" + JavaScriptEncoder.Default.Encode(x_value) + "\",");
        writer.Write("\"value\": " + y_value.ToString() + ",");
        writer.Write("\"children\":[");
        // Only keys under key plus the separator are passed down, so siblings sharing a text prefix
        // such as "A" and "AB" stay apart.
        WriteTreeDataSet(writer, valuePair.Where(x => x.Key.StartsWith(key + KeySeparator, StringComparison.Ordinal)).ToDictionary(dict => dict.Key, dict => dict.Value), categoryDepth, depth + 1, path + x_value + ",", $"{parent_current}[{i}].Subcategory", current);
        // Every object ends with a comma, including the last in a list.
        writer.Write("]},");

        i++;
      }
    }
    
    public override void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel)
    {
      var plotProperties = ((TreeProperties)((ISupportsVisualization) visualizationModel).PlotProperties);
      // Checked against combinations collected so far; reaching the limit, not only exceeding it,
      // fails.
      if (plotProperties.ValuePair.Count >= JaldaLinContext.PlotsCombinationLimit)
      {
        throw new Exception(string.Format(Localizable.Messages.VisualizationCombinationLimitReached.Text,
          JaldaLinContext.PlotsCombinationLimit));
      }
    }
  }
}
