namespace Selmerel.Visualization;

/// <summary>
/// Interface to indiciate the given object supports Visualization.
/// </summary>
public interface ISupportsVisualization : ISupportsHTMLRendering
{
    /// <summary>
    /// Properties of each of the plots. Generic type
    /// </summary>
    PlotPropertiesBase PlotProperties { get; set; }
}
