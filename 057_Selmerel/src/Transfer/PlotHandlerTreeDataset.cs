/*
 * Drives a tree-dataset plot by delegating to helpers chosen from the plot's AggregateType. An
 * operations object cleans and records each row, an aggregator collects values, and a builder
 * writes the tree at end of input. This handler passes DataIndex to the helpers, writes the
 * dimension list, and turns builder exceptions into messages naming the model and the offending
 * field.
 */
using Selmerel.Visualization;
using System;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Localization;
using System.Text.Encodings.Web;

namespace Selmerel.Transfer
{
    public class PlotHandlerTreeDataset : PlotHandlerBase
    {
        protected readonly TreeDataSetHandlerOperations HandlerOperations;
        protected readonly PlotAggregator PlotAggregator;
        protected readonly TreeDataSetBuilderBase TreeDateSetBuilder;

        public PlotHandlerTreeDataset(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter)
        {
            this.PlotAggregator = new PlotAggregator(plotProperties.AggregateType);
            HandlerOperations = PlotHelper.GetTreeDataSetHandlerOperations(plotProperties.AggregateType, PlotAggregator);
            TreeDateSetBuilder = PlotHelper.GetTreeDataSetBuilder(plotProperties.AggregateType, htmlWriter);
            // The builder is told whether negative values are allowed; the cast throws unless the
            // properties implement ISupportsTreeDataset.
            TreeDateSetBuilder.SupportsNegatives = ((ISupportsTreeDataset)plotProperties).SupportsNegatives;
        }
        public override void AssignProperties(object?[] obj,
                               DataflowItemDataMultiGroupTransformation visualizationModel,
                               HTMLWriter writer)
        {
            var plotProperties = ((ISupportsDataField)((ISupportsVisualization)visualizationModel).PlotProperties);
            var dataIndex = plotProperties.DataIndex;

            // Nulls and blanks are replaced first, so the recording step only sees the cleaned
            // row.
            HandlerOperations.ReplaceNullsAndBlanks(obj, dataIndex);
            HandlerOperations.AssignProperties(obj, dataIndex);
        }
        public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var plotProperties = ((ISupportsDataField)((ISupportsVisualization)visualizationModel).PlotProperties);
            var dataIndex = plotProperties.DataIndex;

            // The data field's name is recorded on the properties before the dimension names are
            // written.
            plotProperties.DataFieldName = visualizationModel.Layout.Fields[dataIndex].Name;
            WriteDimensions(visualizationModel.Layout, htmlWriter, dataIndex);
        }
        private void WriteDimensions(BaseLayout layout, HTMLWriter htmlWriter, int dataIndex)
        {
            htmlWriter.Write("const dimensions = [");
            var dimensions = HandlerOperations.GetDimensions(layout, dataIndex);
            foreach (var item in dimensions)
            {
                htmlWriter.Write("\"" + JavaScriptEncoder.Default.Encode(item?.ToString() ?? string.Empty) + "\",");
            }
            htmlWriter.Write("];\n");
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var plotProperties = ((ISupportsVisualization)visualizationModel).PlotProperties;
            HandlerOperations.CheckAllZeroValues(visualizationModel);
            TreeDateSetBuilder.SetTreeDepth(visualizationModel.Layout);
            try
            {
                TreeDateSetBuilder.Execute(PlotAggregator);
            }
            catch (CategoryLevelLimitException e)
            {
                int dimensionIndex = e.Index;
                // Outside heatmaps, the exception index is treated as counting fields with the
                // data field removed. An index at or past DataIndex is therefore shifted by one.
                // Example: DataIndex 1 and e.Index 1 report layout field 2.
                if (plotProperties.AggregateType != AggregateType.Heatmap && ((ISupportsDataField)plotProperties).DataIndex <= dimensionIndex)
                    dimensionIndex++;

                TreeDateSetBuilder.ThrowCategoryLevelLimitException(visualizationModel, e.Message, dimensionIndex);
            }
            catch (PlotsNegativeValuesException negativeEx)
            {
                var i = ((ISupportsDataField)plotProperties).DataIndex;
                var name = visualizationModel.Layout.Fields[i].Name;
                // The model name is put before the exception message, and the whole text is used
                // as a format string whose {0} becomes the data field's name.
                throw new CPException(string.Format(visualizationModel.Name + ": " + negativeEx.Message, name));
            }
            catch (CPException f)
            {
                // Only exceptions from Execute reach this clause, not ones thrown by the catch
                // clauses above. The message receives the model name as {0}.
                string s = f.Message;
                throw new CPException(string.Format(s, visualizationModel.Name));
            }
        }

        public override void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel)
        {
        }
    }
}
