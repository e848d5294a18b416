namespace Selmerel.Visualization;

/// <summary>
/// Represents the types of aggregations.
/// </summary>
public enum AggregateType
{
    /// <summary>
    /// Selected through ISupportsAggregate.AggregateType.
    /// </summary>
    Sum,
    Mean,
    Minimum,
    Maximum,
    Frequency,
    Time,
    CountUnique,
    DataGrid,
    Range,
    Heatmap,
    None,
    Density,
    AggregatedData,
    Missing
}
