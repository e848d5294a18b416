/*
 * Row-handling strategies for building tree data sets. Each subclass turns an object[] row into a
 * key and a value for the shared PlotAggregator, tidies empty cells, rejects results whose values
 * are all zero and lists the dimension field names. Sum and Mean key a row by every column except
 * the data column and store its value, while Frequency keys by every column and stores a count of
 * 1. DataSetInfo and TreeDataSetBuilderInfo only carry values, with defaults of depth 1 and empty
 * strings.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer
{
    public class DataSetInfo
    {
        public string Parent { get; set; }

        public string Category { get; set; }

        public object Data { get; set; }

        public string Current { get; set; }
    }

    public class TreeDataSetBuilderInfo
    {
        public int Depth { get; set; } = 1;

        public string Path { get; set; } = string.Empty;

        public string Previous { get; set; } = string.Empty;

        public TreeDataSetBuilderInfo()
        {
        }

        public TreeDataSetBuilderInfo(int depth, string path, string previous)
        {
            Depth = depth;
            Path = path;
            Previous = previous;
        }
    }

    public class TreeDataSetHandlerOperations
    {
        protected PlotAggregator PlotAggregator;

        public TreeDataSetHandlerOperations(PlotAggregator plotAggregator)
        {
            PlotAggregator = plotAggregator;
        }

        /// <summary>
        /// Does nothing in the base class; the subclasses add a row's key and value to
        /// PlotAggregator.
        /// </summary>
        public virtual void AssignProperties(object[] obj, int dataIndex)
        {
        }

        /// <summary>
        /// The data column is skipped, so numeric values are left as they are.
        /// </summary>
        public virtual void ReplaceNullsAndBlanks(object[] obj, int dataIndex)
        {
            ReplaceNullsAndBlanksByIndex(obj, new[] { dataIndex });
        }

        protected void ReplaceNullsAndBlanksByIndex(object[] obj, int[] indexesToIgnore)
        {
            for (var i = 0; i < obj.Length; i++)
            {
                if (indexesToIgnore != null && indexesToIgnore.Contains(i))
                {
                    continue;
                }

                // Empty text becomes the literal "[NULL]" and whitespace-only text such as "   "
                // becomes a single space. Null cells stay null.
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

        public virtual void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model)
        {
        }

        public virtual string[] GetDimensions(BaseLayout layout, int dataIndex)
        {
            // Drops the name at dataIndex, which matches the columns that GetKey joins in the Sum
            // and Mean operations.
            return layout.Fields.GetNames().Where((str, index) => index != dataIndex).ToArray();
        }
    }

    class HandlerOperationsSum : TreeDataSetHandlerOperations
    {
        public HandlerOperationsSum(PlotAggregator plotAggregator) : base(plotAggregator)
        {

        }

        public override void AssignProperties(object[] obj, int dataIndex)
        {
            var key = GetKey(obj, dataIndex);
            PlotAggregator.AddKeyValuePair(key, obj[dataIndex]);
        }

        private string GetKey(object[] obj, int dataIndex)
        {
            // Example: the row ["A", "B", 5] with dataIndex 2 gives the key "A,B" and the value 5.
            var key = obj.Where((x, index) => index != dataIndex).Select(x => x.ToString().UnEscapeString());

            return string.Join(",", key);
        }

        public override void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model)
        {
            // All returns true for an empty ValuePair, so having no values throws as well.
            var allZero = PlotAggregator.ValuePair.Values.All(x => double.Parse(x.Data.ToString()) == 0);

            if (allZero)
            {
                throw new CPException($"{model.Name}: {Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text}");
            }
        }
    }

    class HandlerOperationsFrequency : TreeDataSetHandlerOperations
    {
        public HandlerOperationsFrequency(PlotAggregator plotAggregator) : base(plotAggregator)
        {

        }

        public override void AssignProperties(object[] obj, int dataIndex)
        {
            var key = GetKey(obj, dataIndex);
            // Each row adds 1 under a key built from all its columns, the data column included.
            PlotAggregator.AddKeyValuePair(key, 1);
        }

        private string GetKey(object[] obj, int index)
        {
            return string.Join(",", obj.Select(x => x.ToString().UnEscapeString()));
        }

        public override void ReplaceNullsAndBlanks(object[] obj, int dataIndex)
        {
            // A null ignore list tidies every column, since the data column is part of the key.
            ReplaceNullsAndBlanksByIndex(obj, null);
        }

        public override void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model)
        {
            if (PlotAggregator.ValuePair.Values.All(x => int.Parse(x.Data.ToString()) == 0))
            {
                throw new PlotsNullException(model.Name + ": " + Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
            }
        }

        public override string[] GetDimensions(BaseLayout layout, int dataIndex)
        {
            return layout.Fields.GetNames().ToArray();
        }
    }

    class HandlerOperationsMean : TreeDataSetHandlerOperations
    {
        public HandlerOperationsMean(PlotAggregator plotAggregator) : base(plotAggregator)
        {

        }

        public override void AssignProperties(object[] obj, int dataIndex)
        {
            var key = GetKey(obj, dataIndex);
            var value = double.Parse(obj[dataIndex].ToString());
            // Each row adds a count of 1 together with its parsed value, so the data cell must
            // parse as a double.
            PlotAggregator.AddKeyValuePair(key, new ValuePairInfoMean(1, value));
        }

        private string GetKey(object[] obj, int dataIndex)
        {
            var key = obj.Where((x, index) => index != dataIndex).Select(x => x.ToString().UnEscapeString());

            return string.Join(",", key);
        }

        public override void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model)
        {
            // Data is cast to ValuePairInfoMean, so every stored value must be of that type. A Sum
            // of zero in every entry, or an empty ValuePair, throws.
            var allZero = PlotAggregator.ValuePair.Values.All(x => ((ValuePairInfoMean)x.Data).Sum == 0);
            if (allZero)
            {
                throw new CPException($"{model.Name}: {Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text}");
            }
        }

    }
}
