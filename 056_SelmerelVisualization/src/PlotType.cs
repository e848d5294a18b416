using Selmerel.Core;

namespace Selmerel.Visualization;

/// <summary>
/// Represents the various types of plots i.e., the graphical ways of presenting
/// a BIDataSource.
/// </summary>
public enum PlotType
{
    /// <summary>
    /// Plot type where datapoints are shown with markers and trend line on top.
    /// </summary>
    ScatterWithLine,

    /// <summary>
    /// Only shows the scatter points.
    /// </summary>
    Scatter,
    Histogram,
    Line,
    Pie,
    Box,
    Bar,

    /// <summary>
    /// The EnumDescription attribute supplies the display text; members without one have no
    /// description attribute of their own.
    /// </summary>
    [EnumDescription("Frequency Polygon")]
    FrequencyPolygon,
    Symmetry,
    Spike,
    Radar,
    Tree,
    Seasonal,
    Decomposition,
    HeatMap,
    HeatMapWithSlider,
    Autocorrelation,
    TimeSeriesLine,

    [EnumDescription("Stacked-Bar")]
    StackBar,
    /// <summary>
    /// StackedBarDataPrep sits next to StackBar, and the separate StackedBar member at the end is a
    /// distinct value; changing member order changes the underlying integers.
    /// </summary>
    StackedBarDataPrep,

    [EnumDescription("Nested Pie")]
    NestedPie,
    ImageFileDecisionTree,
    ImageFile,
    HistogramPreAnalytics,
    StackedBar,
    Bubble,
    NormalCurve,
    Pareto,
    PolarBar,
    Probability,
    Step,
    GanttChartBar,
    Violin
}
