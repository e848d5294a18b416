using System;

namespace Selmerel.Core;

/// <summary>
/// Represents extracted data from a document for workflow processing.
/// This class stores individual field values extracted from documents during upload and processing workflows.
/// </summary>
[PersistableTable(TableName = "DocumentExtractedData")]
[Serializable]
public class DocumentExtractedData
{
    /// <summary>
    /// Gets or sets the unique identifier for the extracted data record.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull | PersistableColumnFlags.SystemGenerated)]
    public long Id { get; set; }

    /// <summary>
    /// Gets or sets the reference to the document tracking record.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long TrackingId { get; set; }

    /// <summary>
    /// Gets or sets the name of the extracted field (e.g., "Invoice Number", "Date", "Amount", "Party Names").
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string FieldName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the extracted value from the document.
    /// </summary>
    public string? FieldValue { get; set; }

    /// <summary>
    /// Gets or sets the data type of the field.
    /// Possible values: "text", "number", "date", "currency", "boolean", "url"
    /// </summary>
    public string? FieldType { get; set; }

    /// <summary>
    /// Gets or sets the confidence score for the extracted value (0.0 to 1.0).
    /// Higher values indicate more confidence in the extraction accuracy.
    /// </summary>
    public decimal? FieldConfidence { get; set; }

    /// <summary>
    /// Gets or sets the validation message or error details if the extracted value fails validation.
    /// </summary>
    public string? FieldValidationMessage { get; set; }

    /// <summary>
    /// Gets or sets the validation status of the extracted value.
    /// Possible values: "pending", "valid", "invalid", "warning"
    /// </summary>
    public string? FieldValidationStatus { get; set; } = "pending";

    /// <summary>
    /// Gets or sets the position or location of the extracted value in the source document.
    /// Format: "x,y,width,height" for spatial position or page number for paginated documents.
    /// </summary>
    public string? FieldPosition { get; set; }

    /// <summary>
    /// Gets or sets the page number where this field was extracted from (for multi-page documents).
    /// </summary>
    public int? FieldPage { get; set; }

    /// <summary>
    /// Gets or sets additional metadata about the extraction process.
    /// JSON format containing processing methods, confidence factors, etc.
    /// </summary>
    public string? ExtractionMethod { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this field is required for the workflow.
    /// </summary>
    public bool IsRequired { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the extracted value has been manually verified by an operator.
    /// </summary>
    public bool IsVerified { get; set; }

    /// <summary>
    /// Gets or sets the user ID who verified this extracted value.
    /// </summary>
    public string? VerifiedBy { get; set; }

    /// <summary>
    /// Gets or sets the date and time when the value was verified.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
    public DateTime? VerifiedDate { get; set; }

    /// <summary>
    /// Gets or sets additional metadata about this extracted field.
    /// JSON format containing field-specific information, original text, etc.
    /// </summary>
    public string? FieldMetadata { get; set; }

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
