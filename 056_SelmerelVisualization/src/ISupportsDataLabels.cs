namespace Selmerel.Visualization;

/// <summary>
/// Interface to inidicate the given object supports Data Labels.
/// </summary>
public interface ISupportsDataLabels
{
    /// <summary>
    /// Whether or not the data labels should be shown in the plot.
    /// </summary>
    public bool ShowDataLabels { get; }
}
