/*
 * Row type for the DocumentTracking table that records one uploaded file's processing lifecycle.
 * It covers status, timing, extraction and validation counts, retry and review state, and
 * free-form tags and metadata. It points at a document through the required DocumentId. Properties
 * without a PersistableColumn attribute carry no column flags here.
 */
using System;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "DocumentTracking")]
public class DocumentTracking 
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated | PersistableColumnFlags.NotNull)]
    public long Id { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long DocumentId { get; set; }

    public string? OriginalDocumentId { get; set; } 

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string FileName { get; set; } = string.Empty;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string FileType { get; set; } = string.Empty;

    public long? FileSize { get; set; } 

    public string? FileHash { get; set; } 

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DocumentStatus Status { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string DocumentType { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to DocumentPriority.Normal rather than the enum's default value.
    /// </summary>
    public DocumentPriority Priority { get; set; } = DocumentPriority.Normal;

    public DocumentSource Source { get; set; }

    /// <summary>
    /// UploadDate and LastUpdated both default to the object's UTC creation time, so they start
    /// equal; nothing in this type refreshes LastUpdated.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.DateTime)]
    public DateTime UploadDate { get; set; } = DateTime.UtcNow;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.DateTime)]
    public DateTime LastUpdated { get; set; } = DateTime.UtcNow;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
    public DateTime? ProcessingStartDate { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
    public DateTime? ProcessingEndDate { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
    public DateTime? CompletedDate { get; set; }

    /// <summary>
    /// ProcessingTimeSeconds and ProcessingTimeFormatted are independent values; this type computes
    /// neither from the start and end dates.
    /// </summary>
    public int ProcessingTimeSeconds { get; set; } 

    public string? ProcessingTimeFormatted { get; set; } 

    public decimal? ConfidenceScore { get; set; } 

    public decimal? AccuracyScore { get; set; }

    /// <summary>
    /// Starts at 0.00 and is not capped here, so staying within 0–100 is up to callers.
    /// </summary>
    public decimal ProgressPercentage { get; set; } = 0.00m;

    public string? AiModelVersion { get; set; } 

    public string? ExtractionEngine { get; set; } 

    /// <summary>
    /// Field counts are plain integers and no code here ties them together; for example, 10 total
    /// with 8 extracted and 1 failed is accepted as is. The validation counts below work the same
    /// way.
    /// </summary>
    public int TotalFields { get; set; } 

    public int ExtractedFields { get; set; } 

    public int FailedFields { get; set; } 

    public decimal? FieldsAccuracy { get; set; }

    public int TotalValidations { get; set; }  

    public int ValidationsPassed { get; set; }  

    public int ValidationsFailed { get; set; }

    public decimal? ValidationScore { get; set; } 

    public string? ErrorMessage { get; set; } 

    public string? ErrorCode { get; set; } 

    /// <summary>
    /// RetryCount starts at 0 and MaxRetries at 3; no limit is enforced in this type.
    /// </summary>
    public int RetryCount { get; set; }

    public int MaxRetries { get; set; } = 3;

    public string? UploadedBy { get; set; } 

    public string? AssignedTo { get; set; } 

    public string? WorkflowId { get; set; } 

    public string? WorkflowStep { get; set; } 

    public string? IntegrationSource { get; set; } 

    public string? IntegrationId { get; set; } 

    public string? ExternalReference { get; set; } 

    public bool IsReprocessing { get; set; }

    public int ReprocessCount { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
    public DateTime? OriginalProcessingDate { get; set; }

    public decimal? QualityScore { get; set; } 

    public bool ManualReviewRequired { get; set; }

    public string? ReviewedBy { get; set; } 

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
    public DateTime? ReviewDate { get; set; }

    public string? ReviewNotes { get; set; } 

    public decimal? MemoryUsageMb { get; set; } 

    public decimal? CpuUsagePercent { get; set; } 

    public int? ProcessingQueuePosition { get; set; } 

    public string? Tags { get; set; } 

    public string? Metadata { get; set; } 

    public string? CustomFields { get; set; } 

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime UpdateDtTm { get; set; }

    /// <summary>
    /// Carries the Xml flag and starts as an empty FilePath, so a new object never holds null here.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public FilePath FilePath { get; set; } = new();
}
