namespace Selmerel.Visualization;

/// <summary>
/// Indicates whether the given plot supports trend lines.
/// </summary>
public interface ISupportsTrendLine
{
    /// <summary>
    /// The type of trend line.
    /// Possible types: <see cref="TrendLineType"/>
    /// </summary>
    public TrendLineType TrendLineType { get; set; }

    /// <summary>
    /// Whether or not to show the trend line.
    /// </summary>
    public bool ShowTrendLine { get; set; }
}
