using Selmerel.Core;

namespace Selmerel.DataContracts;

/// <summary>
/// Filter class for querying AI API usage logs.
/// </summary>
[PersistableTable(TableName = "AiApiUsageLogs")]
public class AiApiUsageLogsFilter : PersistableFilterBase
{
    /// <summary>
    /// Gets or sets the unique identifier for the usage log entry.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.SystemGenerated)]
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long Id { get; set; }

    /// <summary>
    /// Gets or sets the creation date and time.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public DateTime? CreateDtTm { get; set; }

    /// <summary>
    /// Gets or sets the organization ID.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public Guid OrganizationId { get; set; }

    /// <summary>
    /// Gets or sets the user email.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string? UserEmail { get; set; }

    /// <summary>
    /// Gets or sets the total number of tokens used.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long TotalTokens { get; set; }

    /// <summary>
    /// Gets or sets the AI provider type.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string? AiProviderType { get; set; }

    /// <summary>
    /// Gets or sets the request ID for the API call.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string? RequestId { get; set; }

    /// <summary>
    /// Gets or sets the AI model used for the request.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string? Model { get; set; }

    /// <summary>
    /// Gets or sets the request duration in milliseconds.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long? RequestDuration { get; set; }

    /// <summary>
    /// Gets or sets the minimum creation date filter.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "CreateDtTm", Operator = FilterOperator.GreaterThanEqual)]
    public DateTime? CreateDtTmFrom { get; set; }

    /// <summary>
    /// Gets or sets the maximum creation date filter.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "CreateDtTm", Operator = FilterOperator.LessThanEqual)]
    public DateTime? CreateDtTmTo { get; set; }

    /// <summary>
    /// Gets or sets the minimum total tokens filter.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "TotalTokens", Operator = FilterOperator.GreaterThanEqual)]
    public long? TotalTokensMin { get; set; }

    /// <summary>
    /// Gets or sets the maximum total tokens filter.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "TotalTokens", Operator = FilterOperator.LessThanEqual)]
    public long? TotalTokensMax { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AiApiUsageLogsFilter"/> class.
    /// </summary>
    public AiApiUsageLogsFilter()
    {
    }
}
