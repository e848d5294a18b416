namespace Selmerel.Visualization;

/// <summary>
/// Indicator to indicate the given object support scaling.
/// </summary>
internal interface ISupportsScaling
{
    /// <summary>
    /// Indciator of whether or not a given plot supports scaling of the axes.
    /// </summary>
    public bool SupportsScaling { get; set; }

    /// <summary>
    /// Indication whether or not center and scale should be applied to the given plot.
    /// </summary>
    public bool ScaleAxes { get; set; }
}
