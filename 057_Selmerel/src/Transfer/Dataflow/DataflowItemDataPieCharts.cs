/*
 * Defines the pie-chart dataflow item, a distribution plot whose constructor installs pie plot
 * properties.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("PieChart")]
public class DataflowItemDataPieCharts : DataflowItemDataDistributionPlots
{
    public DataflowItemDataPieCharts()
    {
        PlotProperties = new PieProperties();
    }
}
