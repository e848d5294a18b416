namespace Selmerel.Visualization;

/// <summary>
/// Interface to indicate the supported plot allows zooming into data portions.
/// </summary>
internal interface ISupportsDataZoom
{
    /// <summary>
    /// Indicates whether data zooming ability is needed for this plot
    /// </summary>
    public bool SupportsDataZoom { get; set; }

    /// <summary>
    /// Indicates whether zoom scaling of the plot should be enabled
    /// </summary>
    public bool SupportsZoomScaling { get; set; }

    /// <summary>
    /// Indicates whether data zoom should be applied
    /// </summary>
    public bool EnableDataZoom { get; set; }

    /// <summary>
    /// Indicates whether the input dataset should be filtered after zooming into a certain portion of the plot
    /// </summary>
    public bool FilterZoom { get; set; }
}
