/*
 * Collects the third column of each record as a number, then at end of input writes the values as
 * bracketed groups of [row, column, value] cells. The grid is 2 by 2 when the analytics node's
 * runtime type name is DataflowItemDataGeneralizedLinearModel; otherwise each side is the layout
 * field count.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
namespace Selmerel.Transfer;

public class PlotHandlerHeatMapLogisticRegression : PlotHandlerHeatMap
{
    public override void AssignProperties(object[] obj,
		DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        var plotProperties = visualizationModel.PlotProperties as HeatMapProperties;
        plotProperties.AddValues(double.Parse(obj.ElementAt(2).ToString()));
    }

    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel,
		HTMLWriter htmlWriter)
    {
        var plotProperties = visualizationModel.PlotProperties as HeatMapProperties;

        var node = visualizationModel as DataflowItemDataAnalytics;

        int indexMax = node.GetType().Name == "DataflowItemDataGeneralizedLinearModel"
            ? 1
            : visualizationModel.Layout.Fields.Count - 1;

        int xdimensions = indexMax;
        int ydimensions = xdimensions;

        int count = 0;

        htmlWriter.Write("[");
        // There are ten passes, and each reads (indexMax + 1)² values in order, so with indexMax 1
        // the Values list must hold at least 40 entries or ElementAt throws.
        for (int y = 0; y < 10; y++)
        {
            if ((count) % 4 == 0 && count != 0)
                htmlWriter.Write("], [ \n");

            for (var i = 0; i <= ydimensions; i++)
            {
                for (var j = 0; j <= xdimensions; j++)
                {
                    // Every fourth cell drops its trailing comma. The check at the top of a pass
                    // opens a new group only when the pass begins on a nonzero multiple of four,
                    // so with indexMax 1 each pass forms one group of four cells.
                    if ((count + 1) % 4 == 0)
                    {
                        htmlWriter.Write(
                            $"[{i},{j},{FormatCellValue(plotProperties.Values.ElementAt(count))}]");
                    }
                    else
                    {
                        htmlWriter.Write(
                            $"[{i},{j},{FormatCellValue(plotProperties.Values.ElementAt(count))}],");
                    }

                    count++;
                }
            }
        }

        htmlWriter.Write("]");
    }
}
