/*
 * Bar chart item that keeps all inherited distribution-plot behaviour and only swaps in bar
 * properties when constructed.
 */
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("BarChart")]
public class DataflowItemDataBarCharts : DataflowItemDataDistributionPlots
{
    public DataflowItemDataBarCharts()
    {
        PlotProperties = new BarProperties();
    }
}
