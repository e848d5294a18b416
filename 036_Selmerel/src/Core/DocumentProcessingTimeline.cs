/*
 * Row type for the DocumentProcessingTimeline table, recording one processing step per row. Each
 * row holds the step's name, an ordering number, status text and optional start and end times,
 * duration, progress, error and metadata values.
 */
using System;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "DocumentProcessingTimeline")]
public class DocumentProcessingTimeline 
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated | PersistableColumnFlags.NotNull)]
    public long Id { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long TrackingId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string StepName { get; set; } = string.Empty;

    public string? StepDescription { get; set; }

    /// <summary>
    /// Required integer position of the step; this type enforces no uniqueness or sequence on it.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int StepOrder { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string StepStatus { get; set; } = string.Empty;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
    public DateTime? StartTime { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
    public DateTime? EndTime { get; set; }

    /// <summary>
    /// Duration and progress are plain values; nothing here derives them from StartTime and
    /// EndTime, so callers keep them consistent.
    /// </summary>
    public int? DurationSeconds { get; set; }

    public string? DurationFormatted { get; set; }

    public decimal? ProgressPercentage { get; set; }

    public string? ErrorMessage { get; set; }

    public string? StepMetadata { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime UpdateDtTm { get; set; }
}
