/*
 * Builds a two-level nested pie from an inner and an outer category field. One
 * PlotAggregatorNested is created in the constructor and shared: HandlerOperations fills it row by
 * row, TreeDateSetBuilder.Execute reads it at end of input, and CheckCategoriesLimit counts its
 * value pairs. SetDimensions stores both field names as labels and writes the dimension names as a
 * script array. When the builder raises a category-level limit error, the index it reports is
 * mapped back to a full layout index.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Visualization;
using System;
using System.Text.Json;
using static Selmerel.Visualization.PlotPropertiesBase;

namespace Selmerel.DataTransfer
{
    internal class PlotHandlerNestedPie : PlotHandlerBase
    {
        /// <summary>
        /// Given the shared aggregator at construction, so every row it processes lands in that
        /// aggregator.
        /// </summary>
        private readonly MultiTreeDataSetHandlerOperations HandlerOperations;

        private readonly MultiTreeDataSetBuilderBase TreeDateSetBuilder;

        private readonly PlotAggregatorNested PlotAggregator;

        /// <summary>
        /// Two levels, matching the inner and outer indices passed in everywhere below.
        /// </summary>
        private readonly int FieldCount = 2;

        public override bool ProcessAllFields => true;
        public PlotHandlerNestedPie(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter)
        {
            PlotAggregator = new PlotAggregatorNested();
            HandlerOperations = new MultiTreeDataSetHandlerOperations(PlotAggregator);
            // The builder keeps the writer given here, so its output goes to this writer rather
            // than to the one passed to EndOfInputCalculation.
            TreeDateSetBuilder = new MultiTreeDataSetBuilderBase(htmlWriter, FieldCount);
        }

        public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {

            NestedPieProperties plotProperties = (NestedPieProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;

            // Indices are passed inner first, then outer; SetDimensions uses the same order.
            HandlerOperations.AssignProperties(obj, new int[] { plotProperties.InnerDataIndex, plotProperties.OuterDataIndex });
        }

        public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            NestedPieProperties plotProperties = (NestedPieProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;

            SetGraphLabels(visualizationModel, plotProperties);
            WriteDimensions(visualizationModel.Layout, htmlWriter, new int[] { plotProperties.InnerDataIndex, plotProperties.OuterDataIndex });
        }

        private void SetGraphLabels(DataflowItemDataMultiGroupTransformation visualizationModel, NestedPieProperties plotProperties)
        {
            plotProperties.InnerGraphLabel = visualizationModel.Layout.Fields[plotProperties.InnerDataIndex].Name;
            plotProperties.OuterGraphLabel = visualizationModel.Layout.Fields[plotProperties.OuterDataIndex].Name;
        }

        private void WriteDimensions(BaseLayout layout, HTMLWriter htmlWriter, int[] indices)
        {
            htmlWriter.Write("const dimensions = [");

            foreach (var fieldName in HandlerOperations.GetDimensions(layout, indices))
            {
                // Each name is JSON-serialized into a quoted, escaped string followed by a comma.
                htmlWriter.Write($"{JsonSerializer.Serialize(Convert.ToString(fieldName))},");
            }
            htmlWriter.Write("];\n");
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            NestedPieProperties plotProperties = (NestedPieProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;

            // Treats the index as counting only fields other than the two category fields, and
            // converts it to a full layout index by stepping past each one, smaller first. With
            // inner 1, outer 3 and index 2: 1 <= 2 gives 3, then 3 <= 3 gives 4, which is the
            // third non-category field (0, 2, 4).
            int AddDataFieldIndex(int index)
            {
                var indexSmaller = plotProperties.OuterDataIndex <= plotProperties.InnerDataIndex ? plotProperties.OuterDataIndex : plotProperties.InnerDataIndex;
                var indexGreater = plotProperties.OuterDataIndex > plotProperties.InnerDataIndex? plotProperties.OuterDataIndex : plotProperties.InnerDataIndex;
                if (indexSmaller <= index)
                {
                    index++;
                }

                if (indexGreater <= index)
                {
                    index++;
                }
                return index;
            }

            try
            {
                // The order matters: all-zero data is rejected first, then the tree depth is taken
                // from the layout, and only then does Execute read the aggregator.
                HandlerOperations.CheckAllZeroValues(visualizationModel);
                TreeDateSetBuilder.SetTreeDepth(visualizationModel.Layout);

                TreeDateSetBuilder.Execute(PlotAggregator);
            }
            catch (CategoryLevelLimitException ex)
            {
                int index = ex.index;
                index = AddDataFieldIndex(index);
                // The builder raises the error again, now naming the field by its full layout
                // index.
                TreeDateSetBuilder.ThrowCategoryLevelLimitException(visualizationModel, ex.Message, index);
            }
        }

        public override void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel)
        {
            NestedPieProperties plotProperties = (NestedPieProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;
            string message = visualizationModel.Name + ": " + Localizable.Messages.VisualizationCombinationLimitReached.Text;
            // Reaching the limit exactly already fails; the limit fills the format placeholder in
            // the message, which is prefixed with the model name.
            if (PlotAggregator.ValuePair.Count >= JaldaLinContext.PlotsCombinationLimit)
            {
                throw new CPException(string.Format(message, JaldaLinContext.PlotsCombinationLimit));
            }
        }
    }
}
