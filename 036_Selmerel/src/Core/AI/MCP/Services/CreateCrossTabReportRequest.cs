namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// GroupByFields defaults to an empty array, so it is null only when a caller assigns null.
/// </summary>
public class CreateCrossTabReportRequest: BaseReportRequest
{
    /// <summary>
    /// The name of the field to summarize over
    /// </summary>
    public string ColumnField { get; set; } = string.Empty;

    /// <summary>
    /// The name of the numeric field to pull from and summarize.
    /// </summary>
    public string MeasureField { get; set; } = string.Empty;

    /// <summary>
    /// Fields to group by in the report
    /// </summary>
    public Tuple<string, string>[] GroupByFields { get; set; } = [];

    /// <summary>
    /// The AggregateFunction to use to summarize the measure field.
    /// Valid values are: Sum, Count, Average, Maximum, Minimum, or CountDistinct.
    /// </summary>
    public AggregateFunction AggregateFunction { get; set; }
}
