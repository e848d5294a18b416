/*
 * Turns rows into a nested tree of categories for a tree-style chart. Each row's middle fields are
 * joined into a path key, with its last field as the measure. At end of input the collected pairs
 * are written as a JSON-like root node whose children are built level by level by the recursive
 * WriteTreeDataSet. SetDimensions separately writes a JavaScript array of the included field
 * names. The pairs are cleared after writing so each group starts empty.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;

namespace Selmerel.Transfer
{
    public class PlotHandlerTree : PlotHandlerBase
    {
        // Separates category levels in a key; a control character that ordinary text does not contain.
        private const char KeySeparator = '\u001F';

        public override bool ProcessAllFields
        {
            get { return true; }
        }

        public override void AssignProperties(object?[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            // The first field and the last field are left out of the category. The last field is
            // the measure, and the remaining fields form the path.
            var subset = obj.Skip(1).Take(obj.Length - 2);
            var treeProperties = ((TreeProperties)((ISupportsVisualization)visualizationModel).PlotProperties);

            var index = treeProperties.DataIndex;
            // The measure is parsed from the last field's text using the current culture. Example:
            // a row [id, A, B, 5] gives the key A, separator, B with measure 5.
            var measure = double.Parse(obj[obj.Length - 1].ToString());
            // A control separator splits the path into levels, so a category containing a comma
            // stays one level.
            var category = string.Join(KeySeparator, subset.Select(x => x.ToString().UnEscapeString()));

            treeProperties.AddKeyValuePair(category, measure);
        }
        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var treeProperties = ((TreeProperties)((ISupportsVisualization)visualizationModel).PlotProperties);
            string rootName = "root";

            // All is true for an empty dictionary, so a group with no rows is also rejected.
            if (treeProperties.ValuePair.Values.All(x => x == 0))
            {
                throw new Exception(Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
            }

            if (!string.IsNullOrEmpty(treeProperties.SourceFileName))
            {
                rootName = treeProperties.SourceFileName;
            }

            // CategoryDepth caps the recursion at the layout's field count. Recursion also ends
            // sooner once a level has no deeper keys.
            treeProperties.CategoryDepth = ((DataflowItemDataAnalytics)visualizationModel).Layout.Fields.Count;
            htmlWriter.Write($"{{\"name\": \"{JavaScriptEncoder.Default.Encode(rootName)}\", \"children\":[");

            WriteTreeDataSet(htmlWriter, treeProperties.ValuePair, treeProperties.CategoryDepth);
            htmlWriter.Write("]}");
            treeProperties.ValuePair = new Dictionary<string, double>();
        }
        public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            // The model must be a contingency table. Its type's description is stored on the
            // properties before the dimension list is written.
            var type = ((DataflowItemDataContingencyTable)visualizationModel).ContingencyType;
            var contingencyType = Selmerel.Core.EnumProcessor.GetDescription(typeof(ContingencyType), type);
            var parameters = ((TreeProperties)((ISupportsVisualization)visualizationModel).PlotProperties);
            parameters.ContingencyType = contingencyType;
            WriteDimensions(visualizationModel, htmlWriter);
        }
        private void WriteDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            htmlWriter.Write($"const dimensions = [");
            for (int i = 0; i < visualizationModel.Layout.Fields.Count; i++)
            {
                // Only included fields are listed, each JavaScript-encoded inside single quotes.
                if (visualizationModel.Layout.Fields[i].IsIncluded)
                {
                    htmlWriter.Write($"'{JavaScriptEncoder.Default.Encode(visualizationModel.Layout.Fields[i].Name ?? string.Empty)}' ,");
                }
                
            }
            htmlWriter.Write("];\n");
        }
        /// <summary>
        /// Writes one node per distinct path prefix at this depth. Each node's value is the sum of
        /// every leaf under it, and its children are the entries whose key starts with the prefix
        /// plus the separator.
        /// </summary>
        private void WriteTreeDataSet(HTMLWriter writer, Dictionary<string, double> valuePair, int categoryDepth, int depth = 1, string path = "", string parent = "", string prev = "")
        {
            if (depth > categoryDepth)
            {
                return;
            }

            // Keys are cut to their first depth levels and deduplicated, giving this level's
            // nodes. Example: A/X=2, A/Y=3, B/X=4 at depth 1 gives A with value 5 and B with value
            // 4; at depth 2 under A it gives X with 2 and Y with 3.
            var key = valuePair.Keys.Select(k => string.Join(KeySeparator, k.Split(KeySeparator).Take(depth))).Distinct();

            int count = 0;
            foreach (var item in key)
            {
                // Below depth 1, only keys filtered on prefix plus separator arrive, so each has
                // more than depth-1 levels and this index is in range.
                var itemName = item.Split(KeySeparator)[depth - 1];
                var value = valuePair.Where(x => string.Join(KeySeparator, x.Key.Split(KeySeparator).Take(depth)).Equals(item))
                    .Select(x => x.Value).Sum();
                string name = depth == 1 ? $"dataSet[{count}]" : $"{prev}.Subcategory[{count}]";
                var newParent = depth == 1 ? null : string.Join("[", name.Split('[').Take(depth - 1));
                writer.Write($"\n{{\"name\": \"{JavaScriptEncoder.Default.Encode(itemName)}\",");
                writer.Write($"\"value\": {value.ToString(CultureInfo.InvariantCulture)},");
                writer.Write($"\"children\":[");

                // Ordinal comparison keeps culture rules out of the prefix match. Appending the
                // separator stops A from matching a sibling such as AB. A key equal to the prefix
                // itself is a leaf and is not passed down.
                WriteTreeDataSet(writer, valuePair.Where(x => x.Key.StartsWith(item + KeySeparator, StringComparison.Ordinal))
                    .ToDictionary(dict => dict.Key, dict => dict.Value),
                 categoryDepth, depth + 1, $"{path}{itemName},", $"{newParent}[{count}].Subcategory", name);
                
                writer.Write($"]}},");
                count++;
            }
        }

        /// <summary>
        /// Left empty, so this plot makes no category-limit check.
        /// </summary>
        public override void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel)
        {
        }
    }
}
