using System.Dynamic;

namespace Selmerel.Visualization.PlotProviders;

/// <summary>
/// IsLightMode is protected internal, so only derived renderers or code in this assembly can set
/// it.
/// </summary>
public class PlotRenderer
{
    /// <summary>
    /// This property indicates whether the user has selected the light mode in the visualizations tab
    /// </summary>
    protected internal bool IsLightMode { get; set; }
}
