/*
 * Feeds rows into a PlotAggregator for a mean-style aggregation: each row's data column is parsed
 * as a number and added with a count of 1 under a key made from all the other columns.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer
{
    internal class HandlerOperationsMean : TreeDataSetHandlerOperations
    {
        public HandlerOperationsMean(PlotAggregator plotAggregator) : base(plotAggregator)
        {
        }

        public override void AssignProperties(object[] obj, int dataIndex)
        {
            var key = GetKey(obj, dataIndex);
            // Non-numeric text makes double.Parse throw, and a null cell throws before parsing is
            // reached.
            var xValue = double.Parse(obj[dataIndex].ToString());
            PlotAggregator.AddKeyValuePair(key, new ValuePairInfoMean(1, xValue));
        }

        private string GetKey(object[] obj, int dataIndex)
        {
            // For a row (A, 5, B) with dataIndex 1, the key is A and B joined by KeyDelimiter;
            // before joining, any comma in a value is replaced by CommaPlaceholder.
            var combinedRowValues = obj
                .Where((_, index) => index != dataIndex)
                .Select((x) => x.ToString().Replace(",", CommaPlaceholder).UnEscapeString())
                .AsEnumerable();

            return string.Join(KeyDelimiter, combinedRowValues);
        }

        public override void CheckAllZeroValues(DataflowItemDataMultiGroupTransformation model)
        {
            // All is also true when there are no pairs, so an empty aggregation throws here too.
            if (PlotAggregator.ValuePair.Values.All(x => ((ValuePairInfoMean)x.Data).Sum == 0))
                throw new CPException($"{model.Name}: {Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text}");
        }
    }
}
