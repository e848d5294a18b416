namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// A bar chart takes one category field and one value field. SeriesField is optional and may be
/// null.
/// </summary>
public class CreateBarChartRequest: BaseReportRequest
{
    /// <summary>
    /// The query value to use for the categoryField
    /// You can use the "query" field for this, to populate the category field
    /// Just use a query statement using the a right assignment
    /// ie: "dataset_table.category_field -> categoryField"
    /// Additionally, you must provide row.category_field so the AI knows what the select statement will look like
    /// </summary>
    public string CategoryField { get; set; } = string.Empty;

    /// <summary>
    /// The query value to use for the valueField
    /// You can use the "query" field for this, to populate the value field
    /// Just use a query statement using the a right assignment
    /// ie: "dataset_table.value_field -> valueField"
    /// Additionally, you must provide row.value_field so the AI knows what the select statement will look like
    /// </summary>
    public string ValueField { get; set; } = string.Empty;

    /// <summary>
    /// For group by, the name of the group that defines series
    /// </summary>
    public string? SeriesField { get; set; }
}
