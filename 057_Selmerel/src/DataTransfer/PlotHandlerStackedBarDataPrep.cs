/*
 * Writes stacked-bar column names as a JavaScript dimensions array, leaving out the data column
 * unless aggregating by Mean.
 */
using System.Text.Encodings.Web;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

public class PlotHandlerStackedBarDataPrep : PlotHandlerBar
{
    public PlotHandlerStackedBarDataPrep(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties, htmlWriter)
    {
    }

    public override void SetDimensions(DataflowItemDataVisualization visualizationModel, HTMLWriter htmlWriter, string[] data)
    {
        var prop = (BarProperties)visualizationModel.PlotProperties;
        var dataIndex = prop.DataIndex;
        if (prop.AggregateType != AggregateType.Mean)
        {
            // The column at DataIndex is taken as the value field for non-Mean aggregates, so
            // DataIndex must lie within data.
            prop.DataFieldName = data[dataIndex];
        }
        htmlWriter.Write("const dimensions = [");
        var index = 0;
        foreach (string value in data)
        {
            var d = JavaScriptEncoder.Default.Encode(value);
            // Example: data ["X","Y"], DataIndex 0, Sum aggregate writes ["Y",]; with Mean, both
            // names are written.
            if (prop.AggregateType == AggregateType.Mean || index != dataIndex)
            {
                htmlWriter.Write("\"" + d + "\",");
            }
            index++;
        }
        htmlWriter.Write("];\n");
    }
}
