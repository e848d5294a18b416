/*
 * Prepares bar-chart data: once input ends it builds the category tree under a raised category
 * limit, and it writes the column names as a JavaScript array, leaving out the data column unless
 * aggregating by Mean.
 */
using System.Text.Encodings.Web;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.Localization;

namespace Selmerel.DataTransfer;

public class PlotHandlerBarDataPrep : PlotHandlerBar
{
    public PlotHandlerBarDataPrep(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties, htmlWriter)
    {
    }
    
    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
    {
        var prop = (BarProperties)((ISupportsVisualization)visualizationModel).PlotProperties;

        HandlerOperations.CheckAllZeroValues(visualizationModel);
        
        // The static limit and the tree depth from the layout must both be set before Execute runs
        // with the plot aggregator.
        TreeDateSetBuilder._CategoriesLimit = 10000;
        TreeDateSetBuilder.SetTreeDepth(visualizationModel.Layout);

        try
        {
            TreeDateSetBuilder.Execute(PlotAggregator);
        }
        catch (CategoryLevelLimitException ex)
        {
            var tmp = ex.index;
            if (prop.AggregateType != AggregateType.Mean && prop.DataIndex <= tmp)
            {
                tmp += 1;
            }
            // A category-limit overflow is rethrown as a new exception carrying the localized
            // message.
            throw new CategoryLevelLimitException(Localizable.Messages.VisualizationCategoryLimitFieldP0Level.Text, 0);
        }
        
    }
    
    public override void SetDimensions(DataflowItemDataVisualization visualizationModel, HTMLWriter htmlWriter, string[] data)
    {
        var prop = (BarProperties)visualizationModel.PlotProperties;
        var dataIndex = prop.DataIndex;

        if(prop.AggregateType != AggregateType.Mean)
        {
            // For non-Mean aggregates, the column at DataIndex holds the values, so its name
            // becomes the data field name.
            prop.DataFieldName = data[dataIndex];
        } 
        
        htmlWriter.Write("const dimensions = [");
        var index = 0;
        foreach(string dimension in data)
        {
            var d = JavaScriptEncoder.Default.Encode(dimension);
            
            // Example: data ["A","B","C"], DataIndex 1, Sum aggregate gives DataFieldName "B" and
            // writes const dimensions = ["A","C",]; which JavaScript accepts with its trailing
            // comma.
            if(prop.AggregateType == AggregateType.Mean || index != dataIndex)
            {
                htmlWriter.Write("\""+ d + "\",");
            }

            index++;
        }
        htmlWriter.Write("];\n");
    }
}
