namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// TimeUnit is nullable here, unlike the time series report where it always has a value, so a
/// missing grouping unit stays null.
/// </summary>
public class CreateTimeSeriesChartRequest: BaseReportRequest
{
    /// <summary>
    /// The query value to use for the timeField
    /// You can use the "query" field for this, to populate the week, etc field
    /// Just use a query statement using the a right assignment
    /// ie: "dataset_table.week -> timeField"
    /// Additionally, you must provide row.week so the AI knows what the select statement will look like
    /// </summary>
    public string TimeField { get; set; } = string.Empty;

    /// <summary>
    /// The query value to use for the valueField
    /// You can use the "query" field for this, to populate the value field
    /// Just use a query statement using the a right assignment
    /// ie: "dataset_table.value_field -> valueField"
    /// Additionally, you must provide row.value_field so the AI knows what the select statement will look like
    /// </summary>
    public string ValueField { get; set; } = string.Empty;

    /// <summary>
    /// The optional time unit for grouping (day, week, month, quarter, year)
    /// </summary>
    public TimeUnit? TimeUnit { get; set; }

    /// <summary>
    /// For group by, the name of the group that defines series
    /// </summary>
    public string? SeriesField { get; set; }
}
