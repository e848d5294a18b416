// Stand-in for the GemBox.Spreadsheet library (which no registry serves): cells and cell ranges,
// handing the work to ClosedXML.
using System;
using System.Globalization;
using ClosedXML.Excel;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelCell
    {
        private readonly IXLCell _cell;

        internal ExcelCell(IXLCell cell)
        {
            _cell = cell;
        }

        /// <summary>
        /// The cell's value: null when empty, else a string, bool, DateTime, TimeSpan, int (a whole number
        /// that fits) or double. A formula cell gives its result.
        /// </summary>
        public object Value
        {
            get
            {
                var value = _cell.Value;
                switch (value.Type)
                {
                    case XLDataType.Blank:
                        return null;
                    case XLDataType.Boolean:
                        return value.GetBoolean();
                    case XLDataType.Number:
                        var number = value.GetNumber();
                        if (number == Math.Floor(number) && number >= int.MinValue && number <= int.MaxValue)
                            return (int)number;
                        return number;
                    case XLDataType.Text:
                        return value.GetText();
                    case XLDataType.DateTime:
                        return value.GetDateTime();
                    case XLDataType.TimeSpan:
                        return value.GetTimeSpan();
                    default:
                        return value.ToString(CultureInfo.InvariantCulture);
                }
            }
            set
            {
                switch (value)
                {
                    case null:
                    case DBNull:
                        _cell.Value = Blank.Value;
                        break;
                    case string text:
                        _cell.Value = text;
                        break;
                    case bool flag:
                        _cell.Value = flag;
                        break;
                    case DateTime date:
                        _cell.Value = date;
                        break;
                    case DateTimeOffset offset:
                        _cell.Value = offset.DateTime;
                        break;
                    case TimeSpan time:
                        _cell.Value = time;
                        break;
                    case char c:
                        _cell.Value = c.ToString();
                        break;
                    case Enum e:
                        _cell.Value = e.ToString();
                        break;
                    case IConvertible convertible when IsNumber(convertible.GetTypeCode()):
                        _cell.Value = convertible.ToDouble(CultureInfo.InvariantCulture);
                        break;
                    default:
                        _cell.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
                        break;
                }
            }
        }

        public CellValueType ValueType
        {
            get
            {
                switch (Value)
                {
                    case null:
                        return CellValueType.Null;
                    case int:
                        return CellValueType.Int;
                    case double:
                        return CellValueType.Double;
                    case bool:
                        return CellValueType.Bool;
                    case DateTime:
                    case TimeSpan:
                        return CellValueType.DateTime;
                    default:
                        return _cell.Value.Type == XLDataType.Error ? CellValueType.Error : CellValueType.String;
                }
            }
        }

        /// <summary>The cell's style; setting it applies the given style's settings to the cell.</summary>
        public CellStyle Style
        {
            get => new CellStyle(() => _cell.Style);
            set => value.ApplyTo(_cell.Style);
        }

        /// <summary>The merged range that holds the cell, or null.</summary>
        public CellRange MergedRange
        {
            get
            {
                if (!_cell.IsMerged())
                    return null;
                var range = _cell.MergedRange();
                var first = range.RangeAddress.FirstAddress;
                var last = range.RangeAddress.LastAddress;
                return new CellRange(_cell.Worksheet, first.RowNumber - 1, first.ColumnNumber - 1,
                    last.RowNumber - 1, last.ColumnNumber - 1, () => range.Style);
            }
        }

        /// <summary>The value as Excel shows it, with the cell's number format.</summary>
        public string GetFormattedValue()
        {
            return _cell.GetFormattedString();
        }

        /// <summary>Turns an Excel serial date number into a date, in the 1900 or the 1904 date system.</summary>
        public static DateTime ConvertExcelNumberToDateTime(double num, bool use1904DateSystem)
        {
            return use1904DateSystem ? new DateTime(1904, 1, 1).AddDays(num) : DateTime.FromOADate(num);
        }

        private static bool IsNumber(TypeCode code)
        {
            switch (code)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }

    public enum CellValueType
    {
        Null,
        Int,
        Double,
        String,
        Bool,
        DateTime,
        Error
    }

    /// <summary>A block of cells (a whole worksheet, a row or a merged range); indexes are from 0.</summary>
    public sealed class CellRange
    {
        private readonly IXLWorksheet _sheet;
        private readonly Func<IXLStyle> _style;

        internal CellRange(IXLWorksheet sheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex,
            Func<IXLStyle> style)
        {
            _sheet = sheet;
            FirstRowIndex = firstRowIndex;
            FirstColumnIndex = firstColumnIndex;
            LastRowIndex = lastRowIndex;
            LastColumnIndex = lastColumnIndex;
            _style = style;
        }

        public int FirstRowIndex { get; }

        public int FirstColumnIndex { get; }

        public int LastRowIndex { get; }

        public int LastColumnIndex { get; }

        public int Width => LastColumnIndex - FirstColumnIndex + 1;

        public int Height => LastRowIndex - FirstRowIndex + 1;

        /// <summary>The cell at a row and column relative to the range's first cell.</summary>
        public ExcelCell this[int relativeRow, int relativeColumn] =>
            new ExcelCell(_sheet.Cell(FirstRowIndex + relativeRow + 1, FirstColumnIndex + relativeColumn + 1));

        /// <summary>The cell at a position counted row by row from the range's first cell.</summary>
        public ExcelCell this[int index] => this[index / Width, index % Width];

        /// <summary>The range's style; setting it applies the given style's settings to every cell of the range.</summary>
        public CellStyle Style
        {
            get => new CellStyle(_style);
            set => value.ApplyTo(_style());
        }

        /// <summary>Clears what the options name (the formatting) from every cell of the range.</summary>
        public void Clear(ClearOptions options)
        {
            if (options == ClearOptions.Formatting)
                _sheet.Range(FirstRowIndex + 1, FirstColumnIndex + 1, LastRowIndex + 1, LastColumnIndex + 1)
                    .Clear(XLClearOptions.AllFormats);
        }

        /// <summary>The range's address, e.g. "A1:C2".</summary>
        public override string ToString()
        {
            var first = XLHelper.GetColumnLetterFromNumber(FirstColumnIndex + 1) + (FirstRowIndex + 1);
            if (Width == 1 && Height == 1)
                return first;
            return first + ":" + XLHelper.GetColumnLetterFromNumber(LastColumnIndex + 1) + (LastRowIndex + 1);
        }
    }

    public enum ClearOptions
    {
        Formatting
    }
}
