/*
 * Reads and writes spreadsheets through Aspose.Cells behind the loader and IExcel interfaces. The
 * static constructor applies the library license once, before the first loader is made. Load wraps
 * a workbook read from a stream; the wrapper hands out worksheet wrappers, which hand out row
 * wrappers, each holding the Aspose object it was given. Row reads fall back to the first non-null
 * value of a merged range when a cell itself is empty.
 */
using Selmerel.Core;
using Aspose.Cells;
using License = Aspose.Cells.License;
using System;
using System.IO;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class ExcelAsposeFileLoader: ExcelFileLoader
    {
        static ExcelAsposeFileLoader()
        {
            ApplyLicense();
        }
       
        protected string  Name = "ASPOSE";

        public ExcelAsposeFileLoader(FileType fileType): base(fileType) { }

        private int _MaxColumns;
        /// <summary>
        /// Lazily taken from an empty workbook of the loader's format; Settings.MaxColumn is a
        /// zero-based index, so one is added to get a count. Zero marks the value as not yet
        /// computed.
        /// </summary>
        public override int MaxColumns { 
            get 
            {
                if (_MaxColumns == 0)
                {
                    var file = new Workbook(GetFileFormatType());
                    _MaxColumns = file.Settings.MaxColumn + 1;
                }
                
                return _MaxColumns;
            }
        }

        private int _MaxRows;
        /// <summary>
        /// Same caching as MaxColumns, using the zero-based MaxRow.
        /// </summary>
        public override int MaxRows {
                    get 
                    {
                        if (_MaxRows == 0)
                        {
                            var file = new Workbook(GetFileFormatType());
                            _MaxRows = file.Settings.MaxRow + 1;
                        }
                        return _MaxRows;
                    }
        }

        private static void ApplyLicense()
        {
            var license = new License();
            license.SetLicense("Aspose.Cells.lic");
        }

        public override IExcelFile Load(Stream fileStream)
        {
            var excel = new Workbook(fileStream);
            return new AsposeExcelWrapper(excel);
        }

        private FileFormatType GetFileFormatType()
        {
            // Types without a match, including ODS which the factory sends here, get CSV limits.
            return fileType switch
            {
                FileType.Xlsb => FileFormatType.Xlsb,
                FileType.Xls => FileFormatType.Excel97To2003,
                FileType.Xlsx => FileFormatType.Xlsx,
                _ => FileFormatType.Csv,
            };
        }
    }

    public class AsposeExcelWrapper : IExcelFile
    {
        private readonly Workbook _ExcelFile;

        public AsposeExcelWrapper(Workbook file)
        {
            _ExcelFile = file;
        }

        public bool DoesWorkSheetExist(string worksheetName)
        {
            // Names are compared with ordinal, case-sensitive equality.
            return _ExcelFile.Worksheets.Any(worksheet => worksheet.Name == worksheetName);
        }

        public IExcelWorksheet GetWorksheet(string name)
        {
            return new AsposeExcelWorksheet(_ExcelFile.Worksheets[name]);
        }

        public IExcelWorksheet GetWorksheet(int index)
        {
            return new AsposeExcelWorksheet(_ExcelFile.Worksheets[index]);
        }

        public System.Collections.Generic.List<string> GetWorkSheetNames()
        {
            return _ExcelFile.Worksheets.Select(worksheet => worksheet.Name).ToList();
        }

        public void Save(System.IO.Stream stream, FileType fileType)
        {
            // Types not listed let the library pick the save format.
            var saveFormat = fileType switch
            {
                FileType.Xlsb => SaveFormat.Xlsb,
                FileType.Xls => SaveFormat.Excel97To2003,
                FileType.Xlsx => SaveFormat.Xlsx,
                _ => SaveFormat.Auto,
            };
            _ExcelFile.Save(stream, saveFormat);
        }

    }

    public class AsposeExcelWorksheet : IExcelWorksheet
    {
        private readonly Worksheet _Sheet;

        public AsposeExcelWorksheet(Worksheet sheet)
        {
            _Sheet = sheet;
        }

        public string Name
        {
            get => _Sheet.Name;
            set => _Sheet.Name = value;
        }

        public IExcelRow GetRow(int index)
        {
            return new AsposeExcelRow(_Sheet.Cells.Rows[index]);
        }
    }

    public class AsposeExcelRow : IExcelRow
    {
        private readonly Row _Row;

        public AsposeExcelRow(Row row)
        {
            _Row = row;
        }

        public object GetCellValue(int index)
        {
            var cell = _Row[index];
            var value = cell.Value;

            // In a merged range Excel keeps the value in the top-left cell, so the other cells
            // read null and need the range lookup.
            if (value == null && cell.IsMerged)
            {
                value = GetFirstValueInMergedCell(cell);
            }

            return value;
        }

        public object GetCellValueAsDate(int index)
        {
            var cell = _Row[index];
            // Reads through the date-aware overload, so a numeric cell comes back as a DateTime
            // and anything else unchanged.
            var value = GetCellValue(cell, true);

            if (value == null && cell.IsMerged)
            {
                value = GetFirstValueInMergedCell(cell);
            }

            return value;
        }

        private object GetFirstValueInMergedCell(Cell cell)
        {
            var range = cell.GetMergedRange();

            // Scans with the first array dimension outermost and returns the first non-null value;
            // a range whose Value is not a two-dimensional array yields null.
            if (range.Value is object[,] data)
            {
                var xMax = data.GetUpperBound(0);
                var yMax = data.GetUpperBound(1);

                for (int x = data.GetLowerBound(0); x <= xMax; x++)
                {
                    for (int y = data.GetLowerBound(1); y <= yMax; y++)
                    {
                        var value = data[x, y];
                        if (value != null)
                            return value;
                    }
                }
            }

            return null;
        }

        private object GetCellValue(Cell cell, bool isDate = false)
        {
            try
            {
                // A numeric cell is read as a date serial and converted; a string cell falls
                // through to its raw value.
                if (isDate && cell.Value != null && cell.Type == CellValueType.IsNumeric)
                {
                    return cell.DateTimeValue;
                }
                else
                {
                    // Returns the original string if cell is expected to be a Date
                    // But is a string
                    return cell.Value;
                }
            }
            catch (CellsException)
            {
                // If the conversion throws, the raw value is returned instead.
                return cell.Value;
            }
        }

    }
}
