namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// A line chart takes one X field and any number of Y fields, each written as a query right
/// assignment. SeriesField may be null.
/// </summary>
public class CreateLineChartRequest: BaseReportRequest
{
    /// <summary>
    /// The query value to use for the categoryField
    /// You can use the "query" field for this, to populate the category field
    /// Just use a query statement using the a right assignment
    /// ie: "dataset_table.category_field -> categoryField"
    /// Additionally, you must provide row.category_field so the AI knows what the select statement will look like
    /// </summary>
    public string XAxisField { get; set; } = string.Empty;

    /// <summary>
    /// The query value to use for the yAxisFields
    /// You can use the "query" field for this, to populate the category field
    /// Just use a query statement using the a right assignment
    /// ie: "dataset_table.category_field -> categoryField"
    /// Additionally, you must provide row.category_field so the AI knows what the select statement will look like
    /// </summary>
    public string[] YAxisFields { get; set; } = [];

    /// <summary>
    /// For group by, the name of the group that defines series
    /// </summary>
    public string? SeriesField { get; set; }
}
