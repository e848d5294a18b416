using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Options for exporting tables to spreadsheet or delimited files. The numbers in the attributes
/// set the order of fields in the editor.
/// </summary>
public class ExportDataTargetOptions
{
    [Parameterize(8)]
    public OutputFileType FileType { get; set; } = OutputFileType.Xlsx;

    /// <summary>
    /// Shown read-only in the editor, but required.
    /// </summary>
    [Parameterize(
        9,
        ValueType = ParameterValueType.ReadOnly,
        Required = true)]
    public FilePath Directory { get; set; } = new FilePath();

    /// <summary>
    /// With no initializer, this starts as the enum's default value.
    /// </summary>
    [Parameterize(10)]
    public OutputFileNameType OutputFileNameType { get; set; } 
    
    [Parameterize(11)]
    public bool WriteToMultipleWorksheets { get; set; } = false;

    /// <summary>
    /// Only Excel and Xls files can be picked here.
    /// </summary>
    [ParameterizeFilePath(
        12,
        Required = true,
        FileTypesAllowed = new[] { Selmerel.Core.FileType.Excel, Selmerel.Core.FileType.Xls })]
    public FilePath ExcelFilePath { get; set; } = new FilePath();
    
    /// <summary>
    /// Specifies the field delimiter (used as a separator in CSV files).
    /// </summary>
    [Parameterize(
        13,
        ValueType = ParameterValueType.DelimiterFieldValue)]
    public string FieldDelimiter { get; set; } = ",";
    
    /// <summary>
    /// Specifies the row delimiter.
    /// </summary>
    [Parameterize(14, ValueType = ParameterValueType.RecordDelimiterValue)]
    public string RowDelimiter { get; set; } = "\r\n";

    /// <summary>
    /// Specifies the text qualifier.
    /// </summary>
    [Parameterize(
        15,
        ValueType = ParameterValueType.TextQualifierValue)]
    public string TextQualifier { get; set; } = "\"";
    
    /// <summary>
    ///  Defines the string that separates the schema name from table name, default is '_'. To be only used with Table Naming Conventions.
    /// </summary>
    public string SchemaTableNameSeparator { get; set; } = "_";
    /// <summary>
    /// Stored as plain text and not checked here.
    /// </summary>
    public string CompressionMethod { get; set; } = "Snappy";
    /// <summary>
    /// Defaults to 50000. Nothing here enforces a range.
    /// </summary>
    public int RowSize { get; set; } = 50000;
}
