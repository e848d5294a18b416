namespace Selmerel.Visualization;

/// <summary>
/// Represents the data anchors for a Bar plot.
/// </summary>
public enum BarPosition
{
    /// <summary>
    /// Used by bar plot settings to anchor data to a bar.
    /// </summary>
    Side,
    Middle
}
