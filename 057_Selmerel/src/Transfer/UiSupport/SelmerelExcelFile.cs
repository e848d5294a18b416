/*
 * Wraps a GemBox ExcelFile for reading the rows of one worksheet. Load fills ExcelFile from
 * FilePath once, under a lock. GetRows walks 0-based rows from a start index up to the format's
 * maximum row count, skipping blank rows and stopping when a blank row is followed by
 * MaxBlankRowsForEof more blanks. Blank checks look at as many cells as the sheet's used-column
 * count and are cached in BlankRows during one pass. GetDataTableForDisplay turns rows from index
 * 1 on into a DataTable with columns named 1, 2, 3 and so on.
 */
using Selmerel.Core;
using GemBox.Spreadsheet;
using System.Collections;
using System.Data;
using SelmerelSaveOptions = GemBox.Spreadsheet.SaveOptions;


namespace Selmerel.Transfer.UiSupport;

using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class SelmerelExcelFile
{
    private readonly object _Locker = new();
    /// <summary>
    /// Caches row indexes already found blank. It is cleared each time GetRows starts reading.
    /// </summary>
    private readonly Dictionary<int, object> BlankRows = new();
    /// <summary>
    /// With the default of 2, three blank rows in a row end reading.
    /// </summary>
    public int MaxBlankRowsForEof = 2;

    /// <summary>
    ///     Maximum number of columns with populated fields. Used for XML data extraction from spreadsheet.
    /// </summary>
    public int MaxPopulatedColumns;

    public SelmerelExcelFile(string filePath)
    {
        FilePath = filePath;

        var fileType = filePath.GetFileType();

        // Only this constructor sets IsXlsx; the ExcelFile constructor leaves it false.
        IsXlsx = fileType is FileType.Xlsx;
    }

    public SelmerelExcelFile(ExcelFile file, string filePath = null)
    {
        ExcelFile = file;
        FilePath = filePath;
    }

    private bool IsXlsx { get; }

    public int MaxRows => GetMaxRowCount();
    private string FilePath { get; }
    public ExcelFile ExcelFile { get; set; }
    public int StartAtRow { get; set; }

    /// <summary>
    ///     Worksheet name. If null or empty, the first worksheet will be used.
    /// </summary>
    public string WorkSheet { get; set; }

    public int IndexOfColumnToCheckForBlankRow { get; set; }

    public void Load(IFileContext context = null)
    {
        lock (_Locker)
        {
            // A file already set through the other constructor or by an earlier Load is kept.
            if (ExcelFile != null)
                return;

            ExcelFile = Selmerel.DataTransfer.FileLoaderFactory.LoadWithOptions(FilePath, context);
        }
    }

    public DataTable GetDataTableForDisplay()
    {
        var numberOfColumns = GetNumberOfColumns();
        var dataTable = new DataTable();
        for (var i = 1; i <= numberOfColumns; i++)
        {
            var dc = new DataColumn();
            dataTable.Columns.Add(i.ToString());
        }

        foreach (ExcelRow row in GetRows(1))
        {
            var dataRow = dataTable.NewRow();
            for (var i = 1; i <= numberOfColumns; i++)
            {
                var value = row.Cells[i - 1].Value;

                dataRow[Convert.ToString(i)] = value ?? DBNull.Value;
            }

            dataTable.Rows.Add(dataRow);
        }

        return dataTable;
    }

    public List<string> GetWorksheets()
    {
        var worksheets = new List<string>();
        foreach (var sheet in ExcelFile.Worksheets) worksheets.Add(sheet.Name);

        return worksheets;
    }

    private ExcelWorksheet GetWorksheet()
    {
        try
        {
            // Falls back to the first worksheet when no name is set, the name is not found, or the
            // lookup throws ArgumentOutOfRangeException.
            if (string.IsNullOrEmpty(WorkSheet) || ExcelFile.Worksheets[WorkSheet] == null)
                return ExcelFile.Worksheets[0];

            return ExcelFile.Worksheets[WorkSheet];
        }
        catch (ArgumentOutOfRangeException)
        {
            return ExcelFile.Worksheets[0];
        }
    }

    /// <summary>
    ///     Returns the number of used columns in the worksheet
    /// </summary>
    public int GetNumberOfColumns(int rowsToScan = 50)
    {
        var worksheet = GetWorksheet();
        return worksheet.CalculateMaxUsedColumns();
    }

    public IEnumerable GetRows()
    {
        return GetRows(StartAtRow);
    }

    public IEnumerable GetRows(int startAtRow, bool skipBlank = true)
    {
        var worksheet = GetWorksheet();
        // Cleared so blank indexes cached by an earlier pass are not reused.
        BlankRows.Clear();
        var numberOfColumns = GetNumberOfColumns(50);
        // The upper bound is the format limit from GetMaxRowCount, not the last used row, so on a
        // shorter sheet reading ends through IsEof.
        for (var rowIndex = startAtRow; rowIndex < MaxRows; rowIndex++)
        {
            var row = worksheet.Rows[rowIndex];


            // A blank row followed by enough blank rows ends the sequence. Otherwise a lone blank
            // row is skipped, or yielded when skipBlank is false.
            if (IsRowBlank(worksheet, rowIndex, numberOfColumns))
                if (IsEof(worksheet, rowIndex + 1, numberOfColumns))
                    yield break;

            if (IsRowBlank(worksheet, rowIndex, numberOfColumns) && skipBlank)
                continue;

            yield return row;
        }
    }

    public bool IsEof(
        ExcelWorksheet worksheet,
        int startRow,
        int columnsToCheck
    )
    {
        // Rows at or past MaxRows are never checked and count as blank, so a blank row near the
        // limit ends reading.
        for (var index = startRow; index < MaxBlankRowsForEof + startRow && index < MaxRows; index++)
            if (!IsRowBlank(worksheet, index, columnsToCheck))
                return false;

        return true;
    }

    private bool IsRowBlank(ExcelWorksheet sheet, int rowIndex, int numberOfColumnsToCheck)
    {
        var row = sheet.Rows[rowIndex];

        // Cached blank rows return true without rescanning cells; non-blank rows are never cached.
        if (BlankRows.ContainsKey(rowIndex))
            return true;

        for (var i = 0; i < numberOfColumnsToCheck; i++)
        {
            var cell = row.Cells[i];
            if (cell.Value != null)
                return false;
        }

        BlankRows.Add(rowIndex, null);
        return true;
    }

    private int GetMaxRowCount()
    {
        // Prn uses the CSV row limit, Xlsx the XLSX limit, and every other type the XLS limit.
        var maxCount = FilePath.GetFileType() switch {
            FileType.Prn => SelmerelSaveOptions.CsvDefault.Limitations.MaxRows,
            FileType.Xlsx => SelmerelSaveOptions.XlsxDefault.Limitations.MaxRows,
            _ => SelmerelSaveOptions.XlsDefault.Limitations.MaxRows
        };

        return maxCount;
    }
}
