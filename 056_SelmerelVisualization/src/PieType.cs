namespace Selmerel.Visualization;

/// <summary>
/// Represents the types of Pie Plots available.
/// </summary>
public enum PieType
{
    /// <summary>
    /// Member order defines the underlying values, so new members should be appended at the end.
    /// </summary>
    Pie,
    Doughnut,
    Nightingale,
    Nested,
}
