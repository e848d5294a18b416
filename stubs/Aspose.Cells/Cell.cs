// Stand-in for the Aspose.Cells library (which no registry serves): cells and merged ranges, handing
// the work to ClosedXML.
using System;
using System.Globalization;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Cell
    {
        private readonly IXLCell _cell;

        internal Cell(IXLCell cell)
        {
            _cell = cell;
        }

        /// <summary>
        /// The cell's value: null when empty, else a string, bool, double, DateTime or TimeSpan. A formula
        /// cell gives its result; an error cell gives the error's text.
        /// </summary>
        public object Value => ValueOf(_cell);

        public CellValueType Type
        {
            get
            {
                switch (_cell.Value.Type)
                {
                    case XLDataType.Blank:
                        return CellValueType.IsNull;
                    case XLDataType.Boolean:
                        return CellValueType.IsBool;
                    case XLDataType.Number:
                        return CellValueType.IsNumeric;
                    case XLDataType.Text:
                        return CellValueType.IsString;
                    case XLDataType.DateTime:
                    case XLDataType.TimeSpan:
                        return CellValueType.IsDateTime;
                    default:
                        return CellValueType.IsError;
                }
            }
        }

        /// <summary>The value as a date: a number is read as an OLE Automation date (the spreadsheet serial date).</summary>
        public DateTime DateTimeValue
        {
            get
            {
                var value = _cell.Value;
                switch (value.Type)
                {
                    case XLDataType.DateTime:
                        return value.GetDateTime();
                    case XLDataType.Number:
                        try
                        {
                            return DateTime.FromOADate(value.GetNumber());
                        }
                        catch (ArgumentException e)
                        {
                            throw new CellsException(e.Message);
                        }
                    default:
                        throw new CellsException($"The cell {_cell.Address} does not hold a date.");
                }
            }
        }

        public bool IsMerged => _cell.IsMerged();

        /// <summary>The merged area the cell is in, or null when it is in none.</summary>
        public Range GetMergedRange()
        {
            var range = _cell.MergedRange();
            return range == null ? null : new Range(range);
        }

        internal static object ValueOf(IXLCell cell)
        {
            var value = cell.Value;
            switch (value.Type)
            {
                case XLDataType.Blank:
                    return null;
                case XLDataType.Boolean:
                    return value.GetBoolean();
                case XLDataType.Number:
                    return value.GetNumber();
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
    }

    /// <summary>A block of cells.</summary>
    public class Range
    {
        private readonly IXLRange _range;

        internal Range(IXLRange range)
        {
            _range = range;
        }

        /// <summary>The values of a block of more than one cell as object[rows, columns]; of one cell, its value.</summary>
        public object Value
        {
            get
            {
                var rows = _range.RowCount();
                var columns = _range.ColumnCount();
                if (rows == 1 && columns == 1)
                    return Cell.ValueOf(_range.FirstCell());

                var values = new object[rows, columns];
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < columns; c++)
                        values[r, c] = Cell.ValueOf(_range.Cell(r + 1, c + 1));
                return values;
            }
        }
    }

    public enum CellValueType
    {
        IsBool,
        IsDateTime,
        IsError,
        IsNull,
        IsNumeric,
        IsString,
    }
}
