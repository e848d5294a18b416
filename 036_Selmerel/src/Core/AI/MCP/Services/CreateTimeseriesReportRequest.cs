namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// If StartDate and EndDate are not set, the range covers one calendar year, from January 1 to
/// December 31 of the same year. TimeUnit is not nullable, so an unset value is the enum's default.
/// </summary>
public class CreateTimeseriesReportRequest: BaseReportRequest
{
    /// <summary>
    /// The query value to use for the dateField
    /// You can use the "query" field for this, to populate the date field
    /// Just use a query statement using the a right assignment
    /// ie: "dataset_table.date_field -> dateField"
    /// </summary>
    public string DateField { get; set; } = String.Empty;

    /// <summary>
    /// The TimeUnit of interval value.
    /// Valid values are: Day, Week, Month, Quarter, and Year
    /// </summary>
    public TimeUnit TimeUnit { get; set; }

    /// <summary>
    /// The start date for the dataset
    /// </summary>
    public DateTime StartDate { get; set; } = new DateTime(1997, 1, 1);

    /// <summary>
    /// The end date for the dataset
    /// </summary>
    public DateTime EndDate { get; set; } = new DateTime(1997, 12, 31);

    /// <summary>
    /// The name of the numeric field to pull from and summarize.
    /// </summary>
    public string MeasureField { get; set; } = string.Empty;

    /// <summary>
    /// The AggregateFunction to use to summarize the measure field.
    /// Valid values are: Sum, Count, Average, Maximum, Minimum, or CountDistinct.
    /// </summary>
    public AggregateFunction AggregateFunction { get; set; }

    /// <summary>
    /// Fields to group by in the report
    /// </summary>
    public List<string>? GroupByFields { get; set; }

    /// <summary>
    /// Whether to add totals for the columns
    /// </summary>
    public bool AddColumnTotals { get; set; }
}
