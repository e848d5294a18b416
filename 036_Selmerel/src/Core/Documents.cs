/*
 * Row type for the Documents table describing one stored document: file name, type, priority,
 * scanned flag, page count and a file path stored with the Xml flag.
 */
using System;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "Documents")]
public class Documents 
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated | PersistableColumnFlags.NotNull)]
    public long Id { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string FileName { get; set; } = string.Empty;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string DocumentType { get; set; } = string.Empty;

    /// <summary>
    /// Required column that defaults to Normal.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DocumentPriority Priority { get; set; } = DocumentPriority.Normal;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public bool IsScanned { get; set; }

    /// <summary>
    /// Defaults to 1, so a new document counts as one page until set.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int NumberOfPages { get; set; } = 1;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime UpdateDtTm { get; set; }

    /// <summary>
    /// Starts as an empty FilePath, so a new object has something to serialize.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public FilePath FilePath { get; set; } = new();
}
