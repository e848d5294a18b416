/*
 * Builds a new properties editor for each supported plot type on every call. Several types share
 * one control class and are told apart by setting its PlotType: Box and Violin reuse the histogram
 * control, and StackedBar and GanttChartBar reuse the bar control.
 */
using Selmerel.Visualization;

namespace Selmerel.Controls;

public class WizardPagePlotPropertiesControlFactory : PlotPropertiesControlFactoryBase
{
    public override PlotPropertiesControlWPF CreateControl(PlotType plotType)
    {
        // Line, Histogram, Bar and the other types with their own case keep whatever PlotType
        // their control has after construction. Any plot type not listed here throws
        // NotImplementedException, so a new PlotType needs a case here before this factory can
        // build an editor for it.
        PlotPropertiesControlWPF control = plotType switch
        {
            PlotType.Line                      => new LinePropertiesControlWPF(),
            PlotType.Scatter                   => new ScatterPropertiesControlWPF(),
            PlotType.Histogram                 => new HistogramPropertiesControlWPF(),
            PlotType.Box                   => new HistogramPropertiesControlWPF { PlotType = PlotType.Box },
            PlotType.Violin                    => new HistogramPropertiesControlWPF { PlotType = PlotType.Violin },
            PlotType.Bar                       => new BarPropertiesControlBaseWPF(),
            PlotType.StackedBar                => new BarPropertiesControlBaseWPF { PlotType = PlotType.StackedBar },
            PlotType.Pie                       => new PiePropertiesControlWPF(),
            PlotType.NestedPie                 => new NestedPiePropertiesControlWPF(),
            PlotType.Symmetry                  => new SymmetryPropertiesControlWPF(),
            PlotType.Radar                     => new RadarPropertiesControlWPF(),
            PlotType.Seasonal              => new SeasonalPlotPropertiesControlWPF(),
            PlotType.Decomposition             => new DecompositionPlotPropertiesControlWPF(),
            PlotType.Autocorrelation           => new AutocorrelationPlotPropertiesControlWPF(),
            PlotType.TimeSeriesLine        => new TimeSeriesLinePropertiesControlWPF(),
            PlotType.GanttChartBar             => new BarPropertiesControlBaseWPF { PlotType = PlotType.GanttChartBar },
            _                                  => throw new NotImplementedException()
        };

        return control;
    }
}
