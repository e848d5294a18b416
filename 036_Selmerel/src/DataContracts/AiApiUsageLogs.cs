using Selmerel.Core;

namespace Selmerel.DataContracts;

/// <summary>
/// Represents AI API usage logs in the CP system.
/// </summary>
[Serializable]
[PersistableTable(TableName = "AiApiUsageLogs")]
public class AiApiUsageLogs
{
    /// <summary>
    /// Gets or sets the unique identifier for the usage log entry.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
    public long Id { get; set; }

    /// <summary>
    /// Gets or sets the creation date and time.
    /// </summary>
    [PersistableColumn]
    public DateTime? CreateDtTm { get; set; }

    /// <summary>
    /// Gets or sets the total number of tokens used.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long TotalTokens { get; set; }

    /// <summary>
    /// Gets or sets the user email.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string UserEmail { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the AI provider type.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string AiProviderType { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the request ID for the API call.
    /// </summary>
    [PersistableColumn]
    public string? RequestId { get; set; }

    /// <summary>
    /// Gets or sets the AI model used for the request.
    /// </summary>
    [PersistableColumn]
    public string? Model { get; set; }

    /// <summary>
    /// Gets or sets the request duration in milliseconds.
    /// </summary>
    [PersistableColumn]
    public long? RequestDuration { get; set; }

    /// <summary>
    /// Gets or sets the organization ID.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid OrganizationId { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AiApiUsageLogs"/> class.
    /// </summary>
    public AiApiUsageLogs()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AiApiUsageLogs"/> class.
    /// </summary>
    /// <param name="organizationId">The organization ID.</param>
    /// <param name="userEmail">The user email.</param>
    /// <param name="totalTokens">The total number of tokens used.</param>
    /// <param name="aiProviderType">The AI provider type.</param>
    public AiApiUsageLogs(Guid organizationId, string userEmail, long totalTokens, string aiProviderType)
    {
        // The creation time is set in UTC here; the parameterless constructor leaves it null.
        OrganizationId = organizationId;
        UserEmail = userEmail;
        TotalTokens = totalTokens;
        AiProviderType = aiProviderType;
        CreateDtTm = DateTime.UtcNow;
    }
}
