namespace Selmerel.Visualization;

/// <summary>
/// Interface to indicate the given object supports AxisLabels.
/// </summary>
internal interface ISupportsAxisLabels
{
    /// <summary>
    /// Boolean indicating whether or not the plot has X axis labels.
    /// </summary>
    public bool HasXLabels { get; set; }

    /// <summary>
    /// Boolean indicating whether or not the plot's X axis labels should be shown in the UI.
    /// </summary>
    public bool ShowXAxisLabel { get; set; }

    /// <summary>
    /// Boolean indicating whether or not the plot has Y axis labels.
    /// </summary>
    public bool HasYLabels { get; set; }

    /// <summary>
    /// Boolean indicating whether or not the plot's Y axis labels should be shown in the UI.
    /// </summary>
    public bool ShowYAxisLabel { get; set; }

    /// <summary>
    /// X axis label of the plot.
    /// </summary>
    public string XAxisLabel { get; set; }

    /// <summary>
    /// Y axis label of the plot.
    /// </summary>
    public string YAxisLabel { get; set; }
}
