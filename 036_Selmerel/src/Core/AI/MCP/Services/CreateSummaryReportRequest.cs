namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// Inherits Columns from the list request. GroupByFields is declared nullable but starts as an
/// empty array.
/// </summary>
public class CreateSummaryReportRequest: CreateListReportRequest
{
    /// <summary>
    /// Fields to group by in the report
    /// </summary>
    public Tuple<string, string>[]? GroupByFields { get; set; } = [];

    /// <summary>
    /// The numeric field to summarize over
    /// </summary>
    public string MeasureField { get; set; } = string.Empty;

    /// <summary>
    /// The AggregateFunction to use to summarize the measure field.
    /// </summary>
    public AggregateFunction AggregateFunction { get; set; }
}
