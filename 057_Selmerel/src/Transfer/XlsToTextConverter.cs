/*
 * Writes the active worksheet of an Excel file to a text file as fixed-width columns, one text
 * line per sheet row. Column widths are measured once, in characters plus one. Each cell takes its
 * width minus one, padded or cut by alignment, and is followed by a space. A merged range spans
 * the summed widths of its columns; a range taller than one row is word-wrapped once, filled out
 * to its height by vertical alignment, and cached in MergedCellText so each of its rows prints its
 * own slice. The cache is static and cleared at the start of every Convert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Spreadsheet;
using Selmerel.Core;

namespace Selmerel.Transfer;

class XlsToTextConverter : IReportFileConverter
{
    private int[] ColumnWidths;
    private static readonly Dictionary<string, string[]> MergedCellText = new();

    public void Convert(string sourceFile, string targetFile, TraceWriter traceWriter = null, IFileContext context = null)
    {
        MergedCellText.Clear();
        ExcelFile file;
        using (Stream stream = CPFileStream.CreateRead(sourceFile, context))
            file = ExcelFile.Load(stream);
        ExcelWorksheet sheet = file.Worksheets.ActiveWorksheet;
        var columnsCount = sheet.CalculateMaxUsedColumns();
        // Example: a column 10.7 characters wide gives (int)10.7 + 1 = 11, so its text takes 10
        // characters and the separator takes the eleventh.
        ColumnWidths = Enumerable.Range(0, columnsCount).Select(column => (int)sheet.Columns[column].GetWidth(LengthUnit.Character) + 1).ToArray();
        using (var dataStream = CPFileStream.CreateWrite(targetFile))
        using (var streamWriter = new StreamWriter(dataStream))
            foreach (var row in sheet.Rows)
                WriteRow(columnsCount, streamWriter, row);
    }

    private void WriteRow(int columnsCount, StreamWriter builder, ExcelRow row)
    {
        for (var i = 0; i < columnsCount; ++i)
        {
            var cell = row.Cells[i];
            string text;
            int width;

            if (cell.MergedRange != null)
            {
                var mergedRangeWidth = cell.MergedRange.Width;
                // The first cell met in a range takes the summed widths of the columns it covers,
                // and i moves past them so the range's other cells are not written. Columns of
                // widths 11, 8 and 6 give 25, leaving 24 for the text.
                width = ColumnWidths.Skip(i).Take(mergedRangeWidth).Sum();
                i += mergedRangeWidth - 1;

                if (cell.MergedRange.Height > 1)
                {
                    var rowIndex = row.Index - cell.MergedRange.FirstRowIndex;// get the relatve row index in merged cell 
                    // A tall merged range is wrapped once into one text line per row. Each sheet
                    // row then prints its own slice, one character narrower than the merged width
                    // to leave room for the separator.
                    text = GetCellText(cell, width - 1, rowIndex);
                }
                else
                {
                    text = GetCellText(cell, width - 1);
                }
            }
            else
            {
                width = ColumnWidths[i];
                text = GetCellText(cell, width - 1);
            }

            builder.Write(text);
            builder.Write(' '); // white space between columns
        }
        builder.WriteLine();
    }

    /// <summary>
    /// Returns the cell text split by rows
    /// </summary>
    private static string GetCellText(ExcelCell cell, int textWidth, int rowIndex)
    {
        string[] mergedText;

        // The first row of a range to be written builds and caches all its wrapped lines. Later
        // rows take their line by rowIndex, their offset from the range's top row.
        if (MergedCellText.TryGetValue(cell.MergedRange.ToString(), out mergedText))
            return mergedText[rowIndex];

        var cellText = cell.Value == null ? string.Empty : cell.GetFormattedValue();
        mergedText = GetMultiLineText(cellText, textWidth, cell.MergedRange.Height,
            cell.MergedRange.Style.HorizontalAlignment, cell.Style.VerticalAlignment);

        MergedCellText[cell.MergedRange.ToString()] = mergedText;
        return mergedText[rowIndex];
    }

    private static string GetCellText(ExcelCell cell, int textWidth)
    {
        var cellText = cell.Value == null ? string.Empty : cell.GetFormattedValue();

        // Text longer than the width is cut on the right without alignment; shorter text is padded
        // by alignment, and an empty cell gives only padding.
        if (cellText.Length > textWidth)
            return cellText.Remove(textWidth);

        var alignment = GetAlignment(cell.Style.HorizontalAlignment, cell.ValueType);

        return AlignCellText(cellText, textWidth, alignment);
    }

    private static string AlignCellText(string cellText, int textWidth, HorizontalAlignmentStyle alignment)
    {
        string text;

        switch (alignment)
        {
            case HorizontalAlignmentStyle.Center:
                // Center puts the smaller half of the spare space on the right: "abc" in width 10
                // becomes 4 spaces, "abc", then 3 spaces.
                text = cellText.PadRight(cellText.Length + ((textWidth - cellText.Length) / 2), ' ')
                    .PadLeft(textWidth, ' ');
                break;
            case HorizontalAlignmentStyle.Right:
                text = cellText.PadLeft(textWidth, ' ');
                break;
            default:    // for Left and General
              text = cellText.PadRight(textWidth, ' ');
              break;
        }

        return text;
    }

    /// <summary>
    /// General alignment right-aligns dates and numbers and left-aligns everything else. Center and
    /// Right are kept, and any other style becomes Left.
    /// </summary>
    private static HorizontalAlignmentStyle GetAlignment(HorizontalAlignmentStyle alignment, CellValueType valueType)
    {
        switch (alignment)
        {
            case HorizontalAlignmentStyle.General:
                switch (valueType)
                {
                    case CellValueType.DateTime:
                    case CellValueType.Double:
                    case CellValueType.Int:
                        return HorizontalAlignmentStyle.Right;                    
                }
                break;

            case HorizontalAlignmentStyle.Center:
                return HorizontalAlignmentStyle.Center;

            case HorizontalAlignmentStyle.Right:
                return HorizontalAlignmentStyle.Right;
        }

        return HorizontalAlignmentStyle.Left;
    }

    /// <summary>
    /// Whitespace-only text gives no lines, so the range shows only blank rows. Each wrapped line
    /// is trimmed and aligned, then blank lines of the full width fill the rest of the height:
    /// above for Bottom, in pairs on both sides for Center, and below otherwise.
    /// </summary>
    private static string[] GetMultiLineText(string text, int width, int height, HorizontalAlignmentStyle hAlignment, VerticalAlignmentStyle vAlignment)
    {
        List<string> lines;

        if (string.IsNullOrWhiteSpace(text))
            lines = new List<string>();
        else
            lines = Wordwrap(text, width).ToList();

        for (var i = 0; i < lines.Count; ++i)
        {
            lines[i] = AlignCellText(lines[i].Trim(), width, hAlignment);
        }

        var remainingRows = height - lines.Count;

        if (remainingRows == 0)
        {
            return lines.ToArray();
        }

        if (remainingRows > 0)
        {
            var emptyLine = new string(' ', width);

            switch (vAlignment)
            {
                case VerticalAlignmentStyle.Center:

                    for (var i = 0; i < remainingRows; i += 2)
                    {
                        lines.Insert(0, emptyLine);
                        lines.Add(emptyLine);
                    }
                    break;
                case VerticalAlignmentStyle.Bottom:

                    for (var i = lines.Count; i < height; ++i)
                    {
                        lines.Insert(0, emptyLine);
                    }

                    break;
                default:

                    for (var i = lines.Count; i < height; ++i)
                    {
                        lines.Add(emptyLine);
                    }

                    break;
            }
        }

        return lines.ToArray();
    }

    /// <summary>
    /// Greedy wrap by characters. At each whitespace, a word joins the line while the two together
    /// stay under the width, and a word on an empty line is cut every width characters. Width 5 and
    /// "ab cd ef" give "ab " and "cd ef"; the second line is closed only at the end, because no
    /// whitespace follows "ef".
    /// </summary>
    private static List<string> Wordwrap(string str, int width)
    {
        var list = new List<string>();
        var wordBuilder = new System.Text.StringBuilder();
        var lineBuilder = new System.Text.StringBuilder();

        foreach (var c in str)
        {
            wordBuilder.Append(c);

            if (lineBuilder.Length + wordBuilder.Length >= width)
            {
                if (lineBuilder.Length == 0)
                {
                    list.Add(wordBuilder.ToString(0, width));
                    wordBuilder.Remove(0, width);
                }
                else if (char.IsWhiteSpace(c))
                {
                    list.Add(lineBuilder.ToString());
                    lineBuilder.Clear();
                    lineBuilder.Append(wordBuilder);
                    wordBuilder.Clear();
                }
            }
            else
            {
                if (char.IsWhiteSpace(c))
                {
                    lineBuilder.Append(wordBuilder);
                    wordBuilder.Clear();
                }
            }
        }

        lineBuilder.Append(wordBuilder);

        if (lineBuilder.Length != 0)
        {
            list.Add(lineBuilder.ToString());
        }

        return list;
    }
}
