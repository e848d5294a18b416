/*
 * Reads an Excel or CSV file one row at a time, giving each row's raw cell values and a
 * fixed-width text rendering. OpenFile must run first: it loads the file, selects the worksheet,
 * optionally recalculates formulas, and fixes the column count, widths and start offsets that
 * every later row uses. GetText places each cell at its column start by alignment into a buffer
 * pre-filled with '\0', lets text overflow into free space, and blanks untouched cells at the end.
 * A merged range is rendered once, by the first cell that reaches it.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet;
using Selmerel.Core;
using StringExtensionMethods = Selmerel.Core.StringExtensionMethods;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    internal sealed class ReportExcelReader : ReportFileReader
    {
        private readonly int
            AddSpaceBetweenColumns,
            BlankLinesForEof;

        private readonly bool calculateFields;

        private int ColumnCount;

        private System.Collections.IEnumerator Enumerator;

        private SelmerelExcelFile ExcelFile;

        private int LineIndex;
        private readonly Dictionary<string, string> MergedRanges = new Dictionary<string, string>();
        private int[] Starts;
        private int TotalWidth;
        private int[] Widths;
        private ExcelWorksheet Worksheet;
        private readonly string WorksheetName;

        public ReportExcelReader
            (string filePath, UdDocument document, IFlowRuntimeContext context = null) : base(filePath, document, context)
        {
            // CSV files get no worksheet name, so OpenFile falls back to the first worksheet.
            WorksheetName =
                FilePath.GetFileType() == FileType.Csv ? string.Empty : document.Options.ExcelWorksheet;

            AddSpaceBetweenColumns = document.Options.AddSpaceBetweenExcelColumns;
            BlankLinesForEof = document.Options.BlankLinesForEof;
            calculateFields = document.Options.CalculateFields;
        }

        protected override void OpenFile()
        {
            ExcelFile = new SelmerelExcelFile(FilePath);

            try
            {
                ExcelFile.Load(Context?.DocumentContext??FileContext);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                throw new ReaderException(string.Format(Messages.EnrcyptedExcelFileReadingNotSupported.Text));
            }

            ExcelFile.WorkSheet = WorksheetName;

            if (string.IsNullOrEmpty(WorksheetName))
                Worksheet = ExcelFile.ExcelFile.Worksheets[0];
            else
            {
                try
                {
                    Worksheet = ExcelFile.ExcelFile.Worksheets[WorksheetName];
                }
                catch (Exception)
                {
                    throw new ReaderException(string.Format(Messages.ExcelFileDoesNotContainWorksheetP0.Text, WorksheetName));
                }
            }

            if (calculateFields)
                Worksheet.Calculate();

            ColumnCount = Worksheet.CalculateMaxUsedColumns();
            SetColumnWidths();
            ComputeStarts();
            ExcelFile.MaxBlankRowsForEof = BlankLinesForEof;
            Enumerator = ExcelFile.GetRows(0, false).GetEnumerator();
        }

        private void SetColumnWidths()
        {
            Widths = new int[ColumnCount];

            for (var i = 0; i < ColumnCount; ++i)
            {
                var col = Worksheet.Columns[i];
                // Example: a column Width of 2560 with one extra space gives 2560/200 + 1 + 2 = 15
                // characters; integer division drops the remainder.
                Widths[i] = col.Width / 200 + AddSpaceBetweenColumns + 2;
            }
        }

        private void ComputeStarts()
        {
            Starts = new int[ColumnCount];
            TotalWidth = 0;

            for (var i = 0; i < ColumnCount; ++i)
            {
                Starts[i] = TotalWidth;
                TotalWidth += Widths[i];
            }

            // Starts are prefix sums: widths 15 and 10 give starts 0 and 15, TotalWidth 25 and
            // ComputedMaxLength 125, the same length GetText allocates for each line.
            ComputedMaxLength = TotalWidth + 100;
        }

        protected override void CloseFile() { }

        protected override ReportLine ReadLineFromFile()
        {
            var res = Enumerator.MoveNext();

            if (!res)
                return null;

            var row = (ExcelRow)Enumerator.Current;

            if (row == null)
                return null;

            var line = new ReportLine();
            line.LineIndex = LineIndex++;

            // Raw values are kept for every column, including merged-range cells that GetText
            // skips.
            for (var i = 0; i < ColumnCount; ++i)
            {
                line.Values.Add(row.Cells[i].Value);
            }

            line.Text = GetText(row);

            return line;
        }

        private string GetText(ExcelRow row)
        {
            var columnCount = ColumnCount;
            var line = new char[TotalWidth + 100];
            line.SetAll('\0'); // to detect where data starts on a line
            var hasData = new bool[line.Length];

            for (var columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                var cell = row.Cells[columnIndex];

                if (cell.MergedRange != null)
                {
                    var rangeRef = cell.MergedRange.ToString();
                    // MergedRanges lives as long as the reader, so later cells of the range, in
                    // this row or any later row, are skipped.
                    if (!MergedRanges.TryAdd(rangeRef, rangeRef))
                        continue;
                }

                var value = cell.Value ?? string.Empty;
                var alignment = GetAlignment(cell);

                AddColumn(line, value, columnIndex, alignment, hasData);
            }

            // Unwritten cells are blanked only after all columns are placed, because EraseToRight
            // stops at the first '\0'.
            for (var i = 0; i < line.Length; ++i)
            {
                if (line[i] == 0)
                    line[i] = ' ';
            }

            return new string(line);
        }

        /// <summary>
        /// Writes one cell's text into the shared line buffer. A value that converts to null is
        /// skipped before its column is marked in hasData, and line breaks become spaces so the
        /// text stays on one line.
        /// </summary>
        private void AddColumn(char[] line, object value, int column, Alignment alignment, bool[] hasData)
        {
            var colWidth = Widths[column];
            var start = Starts[column];
            ValueConverter.TryConvertIncomingData(value, typeof(string), "", out var converted);
            if (converted == null)
                return;

            var text = converted.ToString();
            text = text.Replace("\r\n", " ");
            text = text.Replace('\n', ' ');

            SetHasData(hasData, column);

            SetHasData(hasData, column);

            int pos;

            // Left-aligned text first clears any earlier overflow reaching into this column, up to
            // the first '\0'. It may then run past the column end, bounded only by the buffer.
            if (alignment == Alignment.Left)
            {
                pos = start;
                EraseToRight(line, start);

                for (var i = 0; i < text.Length; ++i)
                {
                    if (i + pos < line.Length)
                        line[i + pos] = text[i];
                }
            }
            else if (alignment == Alignment.Center)
            {
                // Example: with width 10, "abcd" starts at start+3. A 14-character text starts at
                // start-2, and its characters left of start are dropped.
                pos = start + (colWidth - text.Length) / 2;

                for (var i = 0; i < text.Length; ++i)
                {
                    if (i + pos >= start && i + pos < line.Length)
                        line[i + pos] = text[i];
                }
            }
            else
            {
                // The last character lands at start+colWidth-2; with start 24 and width 12, "42"
                // fills positions 33 and 34. Positions are visited left to right, and the loop
                // stops at the first position left of the column that is already marked, so
                // overflow does not write into marked cells.
                pos = start + colWidth - 2;

                for (var i = text.Length - 1; i >= 0; --i)
                {
                    if (i <= pos)
                    {
                        if (pos - i < start && hasData[pos - i])
                            break;

                        line[pos - i] = text[text.Length - i - 1];
                    }
                }
            }
        }

        private void SetHasData(bool[] hasData, int column)
        {
            var columnStart = Starts[column];
            var width = Widths[column];

            for (var i = columnStart; i < width + columnStart; ++i)
                hasData[i] = true;
        }

        private void EraseToRight(char[] line, int start)
        {
            for (var i = start; i < line.Length; ++i)
            {
                if (line[i] == 0)
                    break;

                line[i] = '\0';
            }
        }

        /// <summary>
        /// DateTime values are always left-aligned and decimal or integer values right-aligned,
        /// whatever the cell style; empty cells and other values follow the style.
        /// </summary>
        private Alignment GetAlignment(ExcelCell cell)
        {
            if (cell.Value == null)
                return GetAlignment(cell.Style.HorizontalAlignment);

            if (cell.Value is DateTime)
                return Alignment.Left;

            var dt = cell.Value.GetType().GetDataTypeForNetType();

            if (dt == DataType.Decimal || dt == DataType.Integer)
                return Alignment.Right;

            return GetAlignment(cell.Style.HorizontalAlignment);
        }

        private Alignment GetAlignment(HorizontalAlignmentStyle horizontalAlignmentStyle)
        {
            // Only Center and Right map through; General and every other style give Left.
            return horizontalAlignmentStyle switch
            {
                HorizontalAlignmentStyle.Center => Alignment.Center,
                HorizontalAlignmentStyle.Right => Alignment.Right,
                _ => Alignment.Left
            };
        }

        public override string GetValueStr(ReportLine line, int start, int end)
        {
            return GetValueStrStructured(line, start, end);
        }
    }
}
