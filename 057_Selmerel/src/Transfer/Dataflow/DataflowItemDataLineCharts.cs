/*
 * Defines the line-chart dataflow item, a basic plot whose constructor installs line plot
 * properties.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("LineChart")]
public class DataflowItemDataLineCharts : DataflowItemDataBasicPlots
{
    public DataflowItemDataLineCharts()
    {
        PlotProperties = new LineProperties();
    }
}
