/*
 * Describes where field definitions sit in a spreadsheet layout specification: which 1-based
 * columns hold name, type, length, positions and comments, plus the start row, the worksheet and
 * how field length is worked out. Verify reports a missing column index for the length mode in
 * use. GetDataTypeStrings collects the distinct type names found in the type column.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using ExcelRow = GemBox.Spreadsheet.ExcelRow;

namespace Selmerel.Transfer.UiSupport;

[Serializable]
public class LayoutSpecInfo : IVerifiable
{
    public int CommentColumnIndex;
    public int DataTypeColumnIndex;
    public List<DataTypeMap> DataTypeMaps = new();
    public string DateFormat;
    public int EndPositionColumnIndex;
    public int FieldLengthColumnIndex;
    public FieldLengthDeterminationMode FieldLengthDeterminationMode = FieldLengthDeterminationMode.DetermineLengthUsingStartPosition;
    public int FieldNameColumnIndex;
    public FilePath FilePath = new();
    public int StartAtRow = 1;
    public int StartPositionColumnIndex;

    /// <summary>
    /// Not written to XML, so it must be set at run time; while false, the start position column is
    /// never required.
    /// </summary>
    [XmlIgnore]
    public bool SupportsStartPositionColumn;

    public string Worksheet;

    public int LastFieldLength { get; set; }

    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        // 0 means unset. Only the name column is required in every mode; errors pile up in context
        // rather than being thrown.
        if (FieldNameColumnIndex == 0)
            context.Errors.Add(new VerificationMessage(Localization.Localizable.Messages.FieldNameColumnIndexMustBeGreaterThan0.Text));

        // Each later check applies only to the length mode that needs that column.
        if (FieldLengthDeterminationMode == FieldLengthDeterminationMode.DetermineLengthUsingStartPosition
         && SupportsStartPositionColumn && StartPositionColumnIndex == 0)
            context.Errors.Add(new VerificationMessage(Localization.Localizable.Messages.StartPositionColumnIndexMustBeGreaterThan0.Text));

        if (FieldLengthDeterminationMode == FieldLengthDeterminationMode.UseFieldLength &&
            FieldLengthColumnIndex == 0)
            context.Errors.Add(new VerificationMessage(Localization.Localizable.Messages.FieldLengthColumnIndexMustBeGreaterThan0.Text));

        if (FieldLengthDeterminationMode == FieldLengthDeterminationMode.UseFieldEndPosition &&
            EndPositionColumnIndex == 0)
            context.Errors.Add(new VerificationMessage(Localization.Localizable.Messages.EndPositionColumnIndexMustBeGreaterThan0.Text));
    }

    /// <summary>
    ///     If DataType map has been set, return a list of data type strings
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public List<string> GetDataTypeStrings(SelmerelExcelFile file)
    {
        var dataTypeMaps = new List<string>();

        // 0 or negative means there is no type column, giving an empty list.
        if (DataTypeColumnIndex <= 0)
            return dataTypeMaps;

        try
        {
            foreach (ExcelRow row in file.GetRows())
            {
                // The column index is 1-based, so column 3 reads Cells[2].
                var dataTypeString = Convert.ToString(row.Cells[DataTypeColumnIndex-1].Value);
                // Blank or whitespace values are skipped and duplicates are kept once. The
                // comparison is exact and untrimmed, so "int" and "int " both get kept.
                if (!string.IsNullOrEmpty(dataTypeString) && !string.IsNullOrEmpty(dataTypeString.Trim()) &&
                    !dataTypeMaps.Contains(dataTypeString))
                    dataTypeMaps.Add(dataTypeString);
            }
        }
        catch (Exception ex)
        {
            // Any failure, including one from reading rows, is wrapped in TransferException.
            throw new TransferException(ex.Message, ex);
        }

        return dataTypeMaps;
    }
}
