/*
 * Maps a plot type to a new workbench properties control, creating a separate instance on each
 * call. Both workbench editors use it, so the choice made here decides which control they show for
 * each plot type.
 */
using System;
using MongoDB.Driver;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.Visualization;

namespace Selmerel.TransferControls
{
    public class WorkbenchPlotPropertiesControlFactory : Selmerel.Controls.PlotPropertiesControlFactoryBase
    {
        public override PlotPropertiesControlWPF CreateControl(PlotType plotType)
        {
            // Only the nine listed plot types are handled, and any other value throws
            // ArgumentOutOfRangeException. For example, Bar yields a WorkbenchBarPropertiesControl
            // and StackBar yields a WorkbenchCustomStackBarPropertiesControl. A new plot type
            // needs its own arm here.
            return plotType switch
            {
                PlotType.Line => new WorkbenchLinePropertiesControl(),
                PlotType.Scatter => new WorkbenchScatterPropertiesControl(),
                PlotType.Histogram => new WorkbenchHistogramPropertiesControl(),
                PlotType.FrequencyPolygon => new WorkbenchFrequencyPolygonPropertiesControl(),
                PlotType.Spike => new WorkbenchSpikePropertiesControl(),
                PlotType.Bar => new WorkbenchBarPropertiesControl(),
                PlotType.Pie => new WorkbenchPiePropertiesControl(),
                PlotType.NestedPie => new WorkbenchNestedPiePropertiesControl(),
                PlotType.StackBar => new WorkbenchCustomStackBarPropertiesControl(),
                _ => throw new ArgumentOutOfRangeException(nameof(plotType))
            };
        }
    }
}
