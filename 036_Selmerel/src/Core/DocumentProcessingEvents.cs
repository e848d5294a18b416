using System;

namespace Selmerel.Core;

/// <summary>
/// Tracks document processing events and workflow notifications.
/// This class maintains an audit trail of document processing activities and notification events.
/// </summary>
[PersistableTable(TableName = "DocumentProcessingEvents")]
[Serializable]
public class DocumentProcessingEvents
{
    /// <summary>
    /// Gets or sets the unique identifier for the processing event.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull | PersistableColumnFlags.SystemGenerated)]
    public long Id { get; set; }

    /// <summary>
    /// Gets or sets the reference to the document tracking record.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long TrackingId { get; set; }

    /// <summary>
    /// Gets or sets the type of processing event.
    /// Possible values: "upload", "processing", "notification", "review", "approval", "rejection", "error"
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string EventType { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets a short title or headline for the event.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string EventTitle { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the detailed message or description of the event.
    /// </summary>
    public string? EventMessage { get; set; }

    /// <summary>
    /// Gets or sets additional metadata about the event.
    /// JSON format containing event-specific information, error details, etc.
    /// </summary>
    public string? EventMetadata { get; set; }

    /// <summary>
    /// Gets or sets the severity level of the event.
    /// Possible values: "info", "warning", "error", "critical"
    /// </summary>
    public string? EventSeverity { get; set; } = "info";

    /// <summary>
    /// Gets or sets the date and time when the event occurred.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.DateTime)]
    public DateTime EventDateTime { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Gets or sets a value indicating whether a notification was sent for this event.
    /// </summary>
    public bool NotificationSent { get; set; }

    /// <summary>
    /// Gets or sets the list of recipients who were notified about this event.
    /// JSON array format containing email addresses or user IDs.
    /// </summary>
    public string? NotificationRecipients { get; set; }

    /// <summary>
    /// Gets or sets the date and time when this record was created.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    /// <summary>
    /// Gets or sets the date and time when this record was last updated.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime UpdateDtTm { get; set; }
}
