/*
 * Row type for the DocumentProcessingPerformance table: each row holds one named numeric metric
 * with a required TrackingId, plus optional unit and metadata text.
 */
using System;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "DocumentProcessingPerformance")]
public class DocumentProcessingPerformance 
{
    /// <summary>
    /// Flagged as a system-generated, non-null primary key.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated | PersistableColumnFlags.NotNull)]
    public long Id { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long TrackingId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string MetricName { get; set; } = string.Empty;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public decimal MetricValue { get; set; }

    public string? MetricUnit { get; set; }

    public string? MetricMetadata { get; set; }

    /// <summary>
    /// Defaults to the UTC time this object is created, not the time it is saved.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.DateTime)]
    public DateTime MetricDateTime { get; set; } = DateTime.UtcNow;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime UpdateDtTm { get; set; }
}
