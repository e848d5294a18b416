/*
 * Wraps GemBox worksheets and rows behind IExcelWorksheet and IExcelRow. GetRow makes a new row
 * wrapper on each call, and cell values are passed through as GemBox reports them.
 */
using Selmerel.Core;
using GemBox.Spreadsheet;

namespace Selmerel.Transfer
{
    public class GemboxExcelWorksheet : IExcelWorksheet
    {
        private readonly ExcelWorksheet _Sheet;

        public GemboxExcelWorksheet(ExcelWorksheet sheet)
        {
            _Sheet = sheet;
        }

        public string Name
        {
            get => _Sheet.Name;
            // Setting Name renames the underlying GemBox sheet.
            set => _Sheet.Name = value;
        }

        public IExcelRow GetRow(int index)
        {
            return new GemboxExcelRow(_Sheet.Rows[index]);
        }
    }

    public class GemboxExcelRow: IExcelRow
    {
        private readonly ExcelRow _Row;

        public GemboxExcelRow(ExcelRow row)
        {
            _Row = row;
        }

        public object GetCellValue(int index)
        {
            return _Row.Cells[index].Value;
        }

        /// <summary>
        /// Converts numbers with the 1900 date system, the same as the workbook-level conversion.
        /// </summary>
        public object GetCellValueAsDate(int index)
        {
            var cellValue = GetCellValue(index);
            // Only double values are converted; anything else, including null or text, is returned
            // unchanged, so callers get either a DateTime or the raw value.
            if (cellValue is double dbl)
            {
                return ExcelCell.ConvertExcelNumberToDateTime(dbl, false);
            }
            
            return cellValue;        
        }
    }
}
