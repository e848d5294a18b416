// Stand-in for the GemBox.Spreadsheet library (which no registry serves): rows and columns of a
// worksheet, handing the work to ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelRow
    {
        private readonly ExcelWorksheet _worksheet;

        internal ExcelRow(ExcelWorksheet worksheet, int index)
        {
            _worksheet = worksheet;
            Index = index;
            Cells = new CellRange(worksheet.Sheet, index, 0, index, ClosedXML.Excel.XLHelper.MaxColumnNumber - 1,
                () => worksheet.Sheet.Row(index + 1).Style);
        }

        /// <summary>The row's index, from 0.</summary>
        public int Index { get; }

        /// <summary>The row's cells, indexed by column from 0.</summary>
        public CellRange Cells { get; }

        /// <summary>The row's style; setting it applies the given style's settings to the whole row.</summary>
        public CellStyle Style
        {
            get => new CellStyle(() => _worksheet.Sheet.Row(Index + 1).Style);
            set => value.ApplyTo(_worksheet.Sheet.Row(Index + 1).Style);
        }
    }

    /// <summary>The rows of a worksheet; enumerating gives the rows up to the last one that holds a value.</summary>
    public sealed class ExcelRowCollection : IEnumerable<ExcelRow>
    {
        private readonly ExcelWorksheet _worksheet;

        internal ExcelRowCollection(ExcelWorksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public ExcelRow this[int index] => new ExcelRow(_worksheet, index);

        /// <summary>The number of rows up to the last one that holds a value.</summary>
        public int Count => _worksheet.UsedRowCount;

        public IEnumerator<ExcelRow> GetEnumerator()
        {
            var count = Count;
            for (var index = 0; index < count; index++)
                yield return new ExcelRow(_worksheet, index);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class ExcelColumn
    {
        private readonly ExcelWorksheet _worksheet;

        internal ExcelColumn(ExcelWorksheet worksheet, int index)
        {
            _worksheet = worksheet;
            Index = index;
        }

        public int Index { get; }

        /// <summary>The column's width in 1/256 of a character's width.</summary>
        public int Width
        {
            get => (int)Math.Round(_worksheet.Sheet.Column(Index + 1).Width * 256);
            set => _worksheet.Sheet.Column(Index + 1).Width = value / 256.0;
        }

        public double GetWidth(LengthUnit unit)
        {
            switch (unit)
            {
                case LengthUnit.Character:
                    return _worksheet.Sheet.Column(Index + 1).Width;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit));
            }
        }
    }

    public sealed class ExcelColumnCollection
    {
        private readonly ExcelWorksheet _worksheet;

        internal ExcelColumnCollection(ExcelWorksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public ExcelColumn this[int index] => new ExcelColumn(_worksheet, index);
    }

    public enum LengthUnit
    {
        Character
    }
}
