namespace Selmerel.Visualization;

/// <summary>
/// Interface to inidicate the given object supports Plot Labels.
/// </summary>
public interface ISupportsPlotLabels
{
    /// <summary>
    /// Whether or not plot labels should be shown in the plot.
    /// </summary>
    public bool ShowPlotLabels { get; }
}
