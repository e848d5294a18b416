namespace Selmerel.Visualization;

/// <summary>
/// Interface to indicate the plot supports a certain dimension of aggregation/dimensional analysis.
/// </summary>
internal interface ISupportsAggregate
{
    /// <summary>
    /// Whether or not the given plot supports aggregating data by a dimension.
    /// </summary>
    public bool SupportsAggregateType { get; set; }

    /// <summary>
    /// Aggregation type.
    /// </summary>
    public AggregateType AggregateType { get; set; }
}
