/*
 * Handles nested pie plots whose inner and outer rings come from two category fields. Each record
 * goes, together with the inner and outer indices, to an operations object that feeds the nested
 * aggregator. At end of input the tree builder, created with a field count of two, produces the
 * output. Category limits are not checked per record; they are reported when the build raises
 * CategoryLevelLimitException.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

class PlotHandlerNestedPie : PlotHandlerBase
{
    private readonly MultiTreeDataSetHandlerOperations HandlerOperations;
    private readonly PlotAggregatorNested PlotAggregator;
    private readonly MultiTreeDataSetBuilderBase TreeDateSetBuilder;
    private readonly int FieldCount = 2;

    public PlotHandlerNestedPie(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter)
    {
        PlotAggregator = new PlotAggregatorNested();
        HandlerOperations = new MultiTreeDataSetHandlerOperations(PlotAggregator);
        TreeDateSetBuilder = new MultiTreeDataSetBuilderBase(htmlWriter, FieldCount);
    }


    public override bool ProcessAllFields => true;

    public override void AssignProperties(object[] obj,
		DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        var plotProperties = visualizationModel.PlotProperties as NestedPieProperties;

        HandlerOperations.AssignProperties(obj, [plotProperties.InnerDataIndex, plotProperties.OuterDataIndex]);
    }

    public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel,
		HTMLWriter htmlWriter)
    {
        var plotProperties = (visualizationModel.PlotProperties as NestedPieProperties);

        SetGraphLabels(visualizationModel, plotProperties);
        WriteDimensions(visualizationModel.Layout, htmlWriter, [plotProperties.InnerDataIndex, plotProperties.OuterDataIndex]);
    }

    private void SetGraphLabels(DataflowItemDataMultiGroupTransformation visualizationModel,
		NestedPieProperties plotProperties)
    {
        plotProperties.InnerGraphLabel = visualizationModel.Layout.Fields[plotProperties.InnerDataIndex].Name;
        plotProperties.OuterGraphLabel = visualizationModel.Layout.Fields[plotProperties.OuterDataIndex].Name;
    }

    private void WriteDimensions(BaseLayout layout, HTMLWriter htmlWriter, int[] indices)
    {
        htmlWriter.Write($"const dimensions = [");

        var dimensions = HandlerOperations.GetDimensions(layout, indices);

        foreach (var dimension in dimensions)
        {
            htmlWriter.Write($"\"" + dimension + "\",");
        }

        htmlWriter.Write($"];\n");
    }

    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel,
		HTMLWriter htmlWriter)
    {
        var plotProperties = visualizationModel.PlotProperties as NestedPieProperties;

        // Turns an index that counts only the fields other than the two category fields into a
        // full layout index by stepping past each category position it reaches. With inner 0,
        // outer 2 and exception index 1, the steps go 1 to 2 to 3, so layout field 3 is reported,
        // and index 0 maps to 1.
        int AddDataFieldIndex(int index)
        {
            var smallerIndex = plotProperties.OuterDataIndex <= plotProperties.InnerDataIndex
                ? plotProperties.OuterDataIndex
                : plotProperties.InnerDataIndex;

            var greaterIndex = plotProperties.OuterDataIndex <= plotProperties.InnerDataIndex
                ? plotProperties.InnerDataIndex
                : plotProperties.OuterDataIndex;

            // The smaller position has to be tested first, because stepping past it can push the
            // index onto or past the larger one.
            if (smallerIndex <= index)
            {
                index += 1;
            }

            if (greaterIndex <= index)
            {
                index += 1;
            }

            return index;
        }


        try
        {
            HandlerOperations.CheckAllZeroValues(visualizationModel);
            TreeDateSetBuilder.SetTreeDepth(visualizationModel.Layout);
            TreeDateSetBuilder.Execute(PlotAggregator);
        }
        catch (CategoryLevelLimitException e)
        {
            var index = e.Index;
            index = AddDataFieldIndex(index);

            // The builder gets the exception message together with the mapped layout index, so the
            // reported field follows layout numbering.
            TreeDateSetBuilder.ThrowCategoryLevelLimitException(visualizationModel, e.Message, index);
        }
    }

    public override void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel)
    {
        // nested pie does not throw exception here 
    }
}
