/*
 * Finds runs of report lines that look like table data, using each row's difference score against
 * its previous nonempty line, and marks them with the TableData line type. DetectTables collects
 * the per-row LineDifference objects and marks them in place. The same array can then be dumped as
 * a text listing that shows table boundaries. The Excel writers add one sheet row per report line,
 * parsed back out of LineDifference.ToString, to a TableParameter sheet. When the workbook already
 * exists, they resume after the last row already saved.
 */
using System.Collections;
using Selmerel.Core;
using GemBox.Spreadsheet;

namespace Selmerel.Transfer.AutoLayout;

public class AglTableDetector
{
    /// <summary>
    /// Source of the rows and the file path used by the methods below.
    /// </summary>
    private readonly AglReport Report;

    /// <summary>
    /// Assigned only when an existing workbook is opened in AssignWorkSheet.
    /// </summary>
    private ISharedExcelFileManager SharedExcelFileManager;

    public AglTableDetector(AglReport report)
    {
        Report = report;
    }

    /// <summary>
    /// Returns one diff per report row, in row order. MarkTableDataLines writes LineType onto each
    /// diff's LineInfo, so the returned array carries the table marks.
    /// </summary>
    public LineDifference[] DetectTables()
    {
        var lineDiffs = Report.Rows.Select(row => row.DifferenceFromPreviousNonemptyLine).ToArray();

        MarkTableDataLines(lineDiffs);

        return lineDiffs;
    }

    private void MarkTableDataLines(LineDifference[] lineDiffs)
    {
        var startAt = 0;

        while (true)
        {
            // Each pass handles one candidate section and moves startAt past its end, so sections
            // never overlap. The loop stops once no line at or after startAt scores 75 or more.
            var eligibleLine = FindEligibleLine(startAt);

            if (eligibleLine is null)
                break;

            var end = FindEndOfMatchingSection(eligibleLine);

            startAt = end.LineInfo.Index + 1;

            // This span uses ReportLine.LineIndex, whereas MarkAsTableData checks the same section
            // by array position (LineInfo.Index).
            if ((end.LineInfo.ReportLine.LineIndex - eligibleLine.LineInfo.ReportLine.LineIndex) < 3)
                continue; // The previous section wasn't much of a table - don't set it to table data lines

            MarkAsTableData(eligibleLine, end);
        }

        // Find the first line with such a high score
        LineDifference FindEligibleLine(int startPosition)
        {
            // A high score means the line matches its previous nonempty line, so the section
            // starts at that previous line, the reference the match was made against.
            // LineInfo.Index is used throughout as the position in lineDiffs.
            var start = lineDiffs.Skip(startPosition)
                .FirstOrDefault(item => item.Score >= 75);

            return start is not null
                ? lineDiffs[start.LineInfo.PrevNonemptyLine.Index]
                : null;
        }

        // Look at all subsequent lines until we find a section of lines with a low score
        LineDifference FindEndOfMatchingSection(LineDifference start)
        {
            var current = start;

            while (true)
            {
                // Find the next line that doesn't match well
                var outOfSync = lineDiffs.Skip(current.LineInfo.Index + 1)
                    .FirstOrDefault(item => item.Score < 75);

                if (outOfSync is null)
                    return lineDiffs[^1];

                // Example: with scores of 90 at positions 1 to 4 and 20 at position 5, the first
                // low line is 5; if it is not an outlier, the section ends at position 4.
                if (!CalcIsOutlier(outOfSync)) // Ignore outliers
                    return lineDiffs[outOfSync.LineInfo.Index - 1];

                // Skip includes outOfSync itself, so current becomes the outlier and the next pass
                // searches from the line after it. This lets the section continue past isolated
                // bad lines.
                current = lineDiffs.Skip(outOfSync.LineInfo.Index)
                    .FirstOrDefault(item => item.Score < 75);

                // We're at the end
                if (current == null)
                    return lineDiffs[outOfSync.LineInfo.Index - 1];
            }
        }

        // A low-scoring line counts as an outlier when the nonempty lines on either side of it
        // still score 75 or more against each other. The result is also stored in IsOutlierLine. A
        // line at either end of the report returns false without setting it.
        static bool CalcIsOutlier(LineDifference diff)
        {
            // After the sequence of bad lines there's a good line
            var next = diff.LineInfo.NextNonemptyLine;

            if (next == null)
                return false;

            var prev = diff.LineInfo.PrevNonemptyLine;

            if (prev == null)
                return false;

            var diffNextPrevious = next.Difference(prev);

            return diff.IsOutlierLine = diffNextPrevious.Score >= 75;
        }

        // Marks from the start up to but not including end, so end keeps its current type.
        // Example: a start at position 0 and an end at 4 marks positions 0 through 3.
        void MarkAsTableData(LineDifference startLine, LineDifference end)
        {
            // The outer loop has already moved startAt past the end line.
            if ((end.LineInfo.Index - startLine.LineInfo.Index) < 3)
            {
                return;
            }
            
            for (var i = startLine.LineInfo.Index; i < lineDiffs.Length; i++)
            {
                var current = lineDiffs[i];
                
                if (current == end)
                    break;
                
                current.LineInfo.LineType = AglLineType.TableData;
            }
        }
    }
    
    /// <summary>
    /// Writes a .txt file named after the report under c:\temp, one line per diff giving its
    /// position, its ToString values and the report text.
    /// </summary>
    public void WriteBitmap(LineDifference[] lineDiffs)
    {
        var fileName = Path.GetFileName(Report.FilePath);
        fileName = Path.ChangeExtension(fileName, ".txt");
        var path = Path.Combine("c:\\temp", fileName);
        using var writer = new StreamWriter(path);
        
        var inTable = false;

        foreach (var diff in lineDiffs)
        {
            if (diff.LineInfo.LineType is AglLineType.TableData && !inTable)
            {
                writer.WriteLine("-------------------- Table starts here --------------------");
                inTable = true;
                
                WriteLine(diff);
            }
            else if (inTable && diff.LineInfo.LineType != AglLineType.TableData)
            {
                WriteLine(diff);
                writer.WriteLine("-------------------- Table ends here --------------------");
                inTable = false;
            }
            else
                WriteLine(diff);
        }

        void WriteLine(LineDifference diff)
        {
            writer.WriteLine($"{diff.LineInfo.Index:000}: {diff} {diff.LineInfo.ReportLine.Text}");
        }
    }

    /// <summary>
    /// Train mode writes through WriteBitMapToExcel, which moves the file to c:\temp as .xlsx. Any
    /// other mode writes to uncPath as given.
    /// </summary>
    public void WriteBitmapExcel(string uncPath, int startSelectionLine, int endSelectionLine, string fileGeneration)
    {
        if(fileGeneration == "Train")
        {
            WriteBitMapToExcel(item => item.NonBlankCharacters, uncPath, startSelectionLine, endSelectionLine, fileGeneration);
        }
        else
        {
            WriteToExcel(uncPath, startSelectionLine, endSelectionLine, fileGeneration);
        }
    }

    /// <summary>
    /// Only the file name of filePath is kept; the workbook goes to c:\temp with an .xlsx
    /// extension.
    /// </summary>
    public void WriteBitMapToExcel(Func<ReportLineInfo, BitArray> func, string filePath, int startLine, int endLine, string fileGeneration)
    {
        var fileName = Path.GetFileName(filePath);
        fileName = Path.ChangeExtension(fileName, ".xlsx");
        filePath = Path.Combine("c:\\temp", fileName);
        WriteToExcel(filePath, startLine, endLine, fileGeneration);
    }

    public void WriteToExcel(string filePath, int startLine, int endLine, string fileGeneration)
    {
        SharedExcelFile workbook;
        ExcelWorksheet worksheet;
        List<string> headers;
        // Train output has an extra LineType column after Row, which shifts every later column one
        // to the right compared with the test layout.
        if (fileGeneration == "Train")
        {
            headers = new List<string> { "Row","LineType","Score","NBP","NBC","TLD_TC","TLD_DT","TLD_Bound","TLDR_TC","TLDR_DT","TLDR_Bound","FilePath" };
        }
        else
        {
            headers = new List<string> { "Row", "Score", "NBP", "NBC", "TLD_TC", "TLD_DT", "TLD_Bound", "TLDR_TC", "TLDR_DT", "TLDR_Bound", "FilePath" };
        }

        // row is 0 for a new workbook, else the next report row after those already saved, so
        // repeated calls append instead of overwriting.
        var row = AssignWorkSheet(out workbook, out worksheet, filePath, headers);

        // Report rows from row through endLine inclusive are written, each to sheet row rInd + 1
        // because row 0 holds the headers. startLine only affects the Train labels.
        for (var rInd = row; rInd <= endLine; rInd++)
        {
            var curRow = Report.Rows[rInd];
            var rowDiff = curRow.DifferenceFromPreviousNonemptyLine;
            // Relies on the exact format of LineDifference.ToString: values[0] Score, [1] NBP, [2]
            // NBC, [3] LD=(...), [4] LDB=(...). The groups inside the parentheses have a space
            // after each comma, e.g. "LD=(TC=03," then "DT=00," then "Bound=00),"; those spaces
            // are removed before splitting, so values[3] and [4] hold whole groups.
            string[] values = rowDiff.ToString().Replace(", DT=", ",DT=").Replace(", Bound=", ",Bound=").Split(' ');
            string rowType;
            if (fileGeneration == "Train")
            {
                rowType = FindRowType(rInd, startLine, endLine);
                worksheet = WriteExcel(worksheet, values, rowType, rInd, filePath);
            }
            else
            {
                worksheet = WriteTestExcel(worksheet, values, rInd, filePath);
            }
        }

        workbook.Save();

        workbook.Close();
    }

    /// <summary>
    /// Labels a row TL when it lies in the inclusive range startLine..endLine and NTL otherwise.
    /// For example, with 10..20, rows 10 and 20 are TL and row 9 is NTL.
    /// </summary>
    public string FindRowType(int row, int startLine, int endLine)
    {
        string rowType;
        if (row>= startLine && row<= endLine)
        {
            rowType = "TL";
        }
        else
        {
            rowType = "NTL";
        }

        return rowType;
    }

    /// <summary>
    /// Example: for the split values "NBP=050%," and "NBC=075%", cells 3 and 4 receive the strings
    /// 050% and 075%. The percent sign stays, and every cell except the row number is written as
    /// text.
    /// </summary>
    public ExcelWorksheet WriteExcel(ExcelWorksheet worksheet, string[] values, string rowType,int row, string filePath)
    {
        // Column 0 holds the 1-based row number, which AssignWorkSheet reads back to know where to
        // resume.
        worksheet.Rows[row + 1].Cells[0].Value = row + 1;
        worksheet.Rows[row + 1].Cells[1].Value = rowType;
        //2.Score
        worksheet.Rows[row + 1].Cells[2].Value = values[0].Replace("Score=","").Replace(",","");
        //3.NBP
        worksheet.Rows[row + 1].Cells[3].Value = values[1].Replace("NBP=", "").Replace(",", "");
        //4.NBC
        worksheet.Rows[row + 1].Cells[4].Value = values[2].Replace("NBC=","");
        
        //5....7 Table line difference inner values
        values[3] = values[3].Replace("LD=(","").Replace("),","");
        // values[3] "LD=(TC=03,DT=00,Bound=00)," becomes "TC=03,DT=00,Bound=00" and splits into
        // three parts for columns 5 to 7.
        string[] innerValues = values[3].Split(',');
        worksheet = AssignInnerValuesToExcelCell(worksheet, row, 5, innerValues);

        //8...10 Table line revere difference inner values
        values[4] = values[4].Replace("LDB=(","").Replace(")","");
        // LDB is the last group, so only its closing parenthesis is trimmed.
        innerValues = values[4].Split(',');
        worksheet = AssignInnerValuesToExcelCell(worksheet, row, 8, innerValues);

        //11. FilePath
        worksheet.Rows[row + 1].Cells[11].Value = filePath;
        return worksheet;
    }

    /// <summary>
    /// Parses the fields the same way as WriteExcel but without the LineType column, so each field
    /// sits one column further left.
    /// </summary>
    public ExcelWorksheet WriteTestExcel(ExcelWorksheet worksheet, string[] values, int row, string filePath)
    {
        worksheet.Rows[row + 1].Cells[0].Value = row + 1;
        //1.Score
        worksheet.Rows[row + 1].Cells[1].Value = values[0].Replace("Score=", "").Replace(",", "");
        //2.NBP
        worksheet.Rows[row + 1].Cells[2].Value = values[1].Replace("NBP=", "").Replace(",", "");
        //3.NBC
        worksheet.Rows[row + 1].Cells[3].Value = values[2].Replace("NBC=", "");

        //4....6 Table line difference inner values
        values[3] = values[3].Replace("LD=(", "").Replace("),", "");
        string[] innerValues = values[3].Split(',');
        worksheet = AssignInnerValuesToExcelCell(worksheet, row, 4, innerValues);

        //7...9 Table line revere difference inner values
        values[4] = values[4].Replace("LDB=(", "").Replace(")", "");
        innerValues = values[4].Split(',');
        worksheet = AssignInnerValuesToExcelCell(worksheet, row, 7, innerValues);

        //10. FilePath
        worksheet.Rows[row + 1].Cells[10].Value = filePath;
        return worksheet;
    }

    public int AssignWorkSheet(out SharedExcelFile workbook, out ExcelWorksheet worksheet, string filePath, List<string> headers)
    {
        var row = 0;
        // A new workbook gets the TableParameter sheet and a header row, and writing starts at
        // report row 0.
        if (!File.Exists(filePath))
        {
            workbook = new SharedExcelFile(filePath, true, null, null);
            worksheet = workbook.AddWorksheet("TableParameter");
            for (var h = 0; h < headers.Count; h++)
            {
                worksheet.Rows[0].Cells[h].Value = headers[h];
            }
        }
        else
        {
            SharedExcelFileManager = new SharedExcelFileManager(null, null);
            workbook = SharedExcelFileManager.Get(filePath, null, true);
            worksheet = workbook.GetWorksheet("TableParameter");
            // Column 0 of the last row holds rInd + 1 of the last saved report row, which is the
            // next rInd to write. For example, a stored 42 resumes at Report.Rows[42].
            return (int)worksheet.Rows[worksheet.Rows.Count - 1].Cells[0].Value;
        }

        return row;
    }

    /// <summary>
    /// Writes one TC/DT/Bound group into three adjacent cells starting at startColumn, stripping
    /// each label prefix. innerValues must hold at least three parts in that order.
    /// </summary>
    public ExcelWorksheet AssignInnerValuesToExcelCell(ExcelWorksheet worksheet, int row, int startColumn, string[] innerValues)
    {
        //1.  (TC) TokenCount
        worksheet.Rows[row + 1].Cells[startColumn].Value = innerValues[0].Replace("TC=", "");
        //2.  (DT) MismatchedDataTypeCount
        worksheet.Rows[row + 1].Cells[startColumn + 1].Value = innerValues[1].Replace("DT=", "");
        //3.  (Bound) MismatchedBoundariesCount
        worksheet.Rows[row + 1].Cells[startColumn + 2].Value = innerValues[2].Replace("Bound=", "");

        return worksheet;
    }

}
