// Stand-in for the GemBox.Spreadsheet library (which no registry serves): worksheets and the
// workbook's worksheet list, handing the work to ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace GemBox.Spreadsheet
{
    /// <summary>One worksheet; rows, columns and cells are indexed from 0.</summary>
    public sealed class ExcelWorksheet
    {
        internal IXLWorksheet Sheet { get; }

        internal ExcelWorksheet(IXLWorksheet sheet)
        {
            Sheet = sheet;
            Rows = new ExcelRowCollection(this);
            Columns = new ExcelColumnCollection(this);
            Cells = new CellRange(sheet, 0, 0, XLHelper.MaxRowNumber - 1, XLHelper.MaxColumnNumber - 1, () => sheet.Style);
        }

        public string Name
        {
            get => Sheet.Name;
            set => Sheet.Name = value;
        }

        /// <summary>The width of columns that have none of their own, in 1/256 of a character's width.</summary>
        public int DefaultColumnWidth
        {
            get => (int)Math.Round(Sheet.ColumnWidth * 256);
            set => Sheet.ColumnWidth = value / 256.0;
        }

        public ExcelRowCollection Rows { get; }

        public ExcelColumnCollection Columns { get; }

        /// <summary>Every cell of the worksheet.</summary>
        public CellRange Cells { get; }

        /// <summary>The number of columns up to the last one that holds a value.</summary>
        public int CalculateMaxUsedColumns()
        {
            return Sheet.LastColumnUsed()?.ColumnNumber() ?? 0;
        }

        /// <summary>Works out the values of the worksheet's formulas.</summary>
        public void Calculate()
        {
            Sheet.RecalculateAllFormulas();
        }

        internal int UsedRowCount => Sheet.LastRowUsed()?.RowNumber() ?? 0;
    }

    public sealed class ExcelWorksheetCollection : IEnumerable<ExcelWorksheet>
    {
        private readonly ExcelFile _file;

        internal ExcelWorksheetCollection(ExcelFile file)
        {
            _file = file;
        }

        public int Count => _file.Workbook.Worksheets.Count;

        public ExcelWorksheet this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return new ExcelWorksheet(_file.Workbook.Worksheet(index + 1));
            }
        }

        /// <summary>The worksheet of that name, or null.</summary>
        public ExcelWorksheet this[string name] =>
            _file.Workbook.Worksheets.TryGetWorksheet(name, out var sheet) ? new ExcelWorksheet(sheet) : null;

        /// <summary>The worksheet shown when the file opens (the first one when none is marked).</summary>
        public ExcelWorksheet ActiveWorksheet
        {
            get
            {
                var sheet = _file.Workbook.Worksheets.FirstOrDefault(s => s.TabActive)
                            ?? _file.Workbook.Worksheets.FirstOrDefault();
                return sheet == null ? null : new ExcelWorksheet(sheet);
            }
            set
            {
                foreach (var sheet in _file.Workbook.Worksheets)
                    sheet.TabActive = false;
                if (value != null)
                    value.Sheet.TabActive = true;
            }
        }

        public ExcelWorksheet Add(string name)
        {
            return new ExcelWorksheet(_file.Workbook.Worksheets.Add(name));
        }

        public bool Contains(string name)
        {
            return _file.Workbook.Worksheets.Contains(name);
        }

        public void Remove(string name)
        {
            _file.Workbook.Worksheets.Delete(name);
        }

        public IEnumerator<ExcelWorksheet> GetEnumerator()
        {
            return _file.Workbook.Worksheets.Select(sheet => new ExcelWorksheet(sheet)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
