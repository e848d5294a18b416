using Selmerel.Localization;
using Selmerel.Transfer;
using GemBox.Spreadsheet;
using System.Reflection;
using System.Windows.Media;

namespace Selmerel.ServerManager;

/// <summary>
/// Converter class to convert list of class objects into excel file
/// </summary>
public class ExcelConverter
{
    /// <summary>
    /// Convert list of class objects of T type into excel file
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="objectsListT"></param>
    /// <param name="outputFilePath"></param>
    /// <exception cref="TransferException"></exception>
    public async Task ClassObjectToExcelFileAsync<T>(List<T> objectsListT, string outputFilePath)
    {
        try
        {
            // Public instance properties of T become the columns, in reflection order; an empty
            // list still produces a header row.
            var propertiesOfT = typeof(T).GetProperties();

            var file = new ExcelFile();
            // Pass propertiesOfT(property type object list) as columns to excel from above <T>() PropertyInfo type variable
            await SaveExcelFileAsync(propertiesOfT, objectsListT, file, outputFilePath);
        }
        catch (Exception e)
        {
            throw new TransferException(e.Message, e);
        }
    }

    /// <summary>
    /// Row 0 holds the header; data starts at row 1 because WriteSourceRecords increments the row
    /// before writing.
    /// </summary>
    private async Task SaveExcelFileAsync<T>(PropertyInfo[] propertiesOfT, List<T> objectsListT, ExcelFile file, string outputFilePath)
    {
        var currentRow = 0;
        //Create worksheet "SourceRecords"
        var worksheet = file.Worksheets.Add(Localizable.Strings.SourceRecords);
        AddHeaderStyle(worksheet);
        //Create column names
        CreateExcelColumnNames(worksheet, propertiesOfT, currentRow);
        //Create data rows
        WriteSourceRecords(worksheet, objectsListT, propertiesOfT, currentRow);
        await ExcelLayout.SaveExcelFileAsync(file, outputFilePath);
    }

    private void CreateExcelColumnNames(ExcelWorksheet worksheet, PropertyInfo[] propertiesOfT, int currentRow)
    {
        var headerColumn = 0;
        foreach (var property in propertiesOfT)
        {
            //Insert column name in sheet row, column
            worksheet.Rows[currentRow].Cells[headerColumn].Value = property.Name.ToString();
            headerColumn++;
        }
    }

    /// <summary>
    /// currentRow is passed by value, so the header row index here is a local copy; the first
    /// record lands in row 1, the second in row 2.
    /// </summary>
    private void WriteSourceRecords<T>(ExcelWorksheet worksheet, List<T> objectsListT, PropertyInfo[] propertiesOfT, int currentRow)
    {
        foreach (var recordX in objectsListT)
        {
            currentRow++;
            FillPropertyValues(worksheet, recordX, propertiesOfT, currentRow);
        }
    }

    /// <summary>
    /// One cell per property, in the same order as the header columns, so values stay aligned with
    /// their names.
    /// </summary>
    private void FillPropertyValues<T>(ExcelWorksheet worksheet, T obj, PropertyInfo[] propertiesOfT, int currentRow)
    {
        var column = 0;
        foreach (var property in propertiesOfT)
        {
            worksheet.Rows[currentRow].Cells[column].Value = property.GetValue(obj, null);
            column++;
        }

        // Clearing formatting after writing keeps data rows plain even if styling carries over
        // from the header row.
        worksheet.Rows[currentRow].Cells.Clear(ClearOptions.Formatting);
    }

    /// <summary>
    /// The light gray fill is applied to row 0 only, marking the header.
    /// </summary>
    private void AddHeaderStyle(ExcelWorksheet worksheet)
    {
        var headerRow = new CellStyle
        {
            FillPattern =
            {
                PatternStyle = FillPatternStyle.Gray6,
                PatternBackgroundColor = SpreadsheetColor.FromArgb(Colors.LightGray.R, Colors.LightGray.G, Colors.LightGray.B),
                PatternForegroundColor = SpreadsheetColor.FromArgb(Colors.LightGray.R, Colors.LightGray.G, Colors.LightGray.B)
            }
        };

        worksheet.Rows[0].Style = headerRow;
    }
}
