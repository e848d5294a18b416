/*
 * Row type for the DocumentValidationResults table, with one row per validation rule applied. Each
 * row has a required TrackingId, rule name and status text, plus optional rule type, message,
 * validated fields, score and metadata.
 */
using System;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "DocumentValidationResults")]
public class DocumentValidationResults 
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated | PersistableColumnFlags.NotNull)]
    public long Id { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long TrackingId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string ValidationRuleName { get; set; } = string.Empty;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string ValidationStatus { get; set; } = string.Empty;

    public string? ValidationRuleType { get; set; }

    public string? ValidationMessage { get; set; }

    /// <summary>
    /// Defaults to the object's UTC creation time.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.DateTime)]
    public DateTime ValidationDate { get; set; } = DateTime.UtcNow;

    public string? ValidatedFields { get; set; }

    /// <summary>
    /// Nullable, so a rule that produced no score differs from a score of zero.
    /// </summary>
    public decimal? ValidationScore { get; set; }

    public string? ValidationMetadata { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime UpdateDtTm { get; set; }
}
