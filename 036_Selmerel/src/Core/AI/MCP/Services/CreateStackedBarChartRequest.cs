namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// Like a bar chart, plus StackByField. All three fields default to empty strings, not null.
/// </summary>
public class CreateStackedBarChartRequest: BaseReportRequest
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
    /// The query value to use for the stackByField
    /// You can use the "query" field for this, to populate the value field
    /// Just use a query statement using the a right assignment
    /// ie: "dataset_table.value_field -> valueField"
    /// Additionally, you must provide row.value_field so the AI knows what the select statement will look like
    /// </summary>
    public string StackByField { get; set; } = string.Empty;
}
