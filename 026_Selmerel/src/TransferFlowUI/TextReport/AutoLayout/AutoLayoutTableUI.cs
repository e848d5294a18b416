/*
 * Matches tables extracted from a PDF against the report's text lines and turns the matches into a
 * region pattern for the current layout. StartAGLTableGeneration converts the PDF to JSON through
 * a script helper, deserializes it into a PdfTableDoc and resets the table state. GenerateAGLTable
 * then drives GenerateTable, which finds header lines with IsTableHeaderMatch and hands each
 * following block to GeneratePatternForTable to walk the table rows. Along the way it fills the
 * shared PositiveLines, NegativeLines, TabularLines, Header, NoOfSameTable and TotalRecords.
 * AddTableFieldsAndInfoOutputWindow runs on the viewer's dispatcher thread and either deletes the
 * region or builds its pattern and fields from those samples. SetLayout must run before anything
 * that reads Report, and every table number needs an entry in TabularLines
 * (InitilizeTabularLinesDictionary) before GenerateTable indexes it.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using selmerel = Selmerel.Transfer.AutoLayout;
using System.Windows.Threading;
using Selmerel.Transfer.AutoLayout;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.TransferControls.TextReport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayout
{
    public class AutoLayoutTableUI: IAutoLayoutCreate
    {
        /// <summary>
        /// Set by IsTableHeaderMatch when a line holds every header cell and cleared after
        /// GeneratePatternForTable walks the rows; GenerateTable walks rows only while it is true.
        /// </summary>
        public bool Header { get; set; }
        /// <summary>
        /// -1 means no header match has been counted. Each header match increments it, and
        /// GenerateTable wraps it to 0 once it reaches the table count. From 1 upward, with a
        /// header span of 1, it selects Tables[NoOfSameTable] as the rows to walk.
        /// </summary>
        public int NoOfSameTable { get; set; } = -1;
        /// <summary>
        /// Per table number, the header row's cell texts with all whitespace removed.
        /// </summary>
        public Dictionary<int, List<string>> TablesHeaderList { get; set; } = new Dictionary<int, List<string>>();
        /// <summary>
        /// Per table number, the report line indices recorded as the table's header and rows, in
        /// visiting order; the first entry becomes the region's starting line.
        /// </summary>
        public Dictionary<int, List<int>> TabularLines { get; set; } = new Dictionary<int, List<int>>();
        /// <summary>
        /// Count of rows marked positive; when it is zero, a new table's region is deleted.
        /// </summary>
        public int TotalRecords { get; set; }
        public int StartLine { get; set; }
        public int EndLine { get; set; }
        /// <summary>
        /// EndLine 0 together with this flag cleared means GenerateTable scans through the last
        /// report line.
        /// </summary>
        public bool SelectionAutoLayout { get; set; }
        public PdfTableDoc TableJsonResult { get; set; }
        public bool ThreadCancel { get; set; }
        public ReportLine[] Lines { get; set; }
        public ReportViewWPF ReportViewer { get; set; }
        public UdDocument Report { get; set; }
        public ReportLayout CurrentLayout { get; set; }
        public PatternPropertiesEditorWPF PatternControl { get; set; }
        public bool IsAGLRunningInnerMethods { get; set; }
        public List<ReportLine> PositiveLines { get; set; } = new List<ReportLine>();
        public List<ReportLine> NegativeLines { get; set; } = new List<ReportLine>();
        public bool CancelRequested { get; set; }
        public int FieldsCount { get; set; }
        public int SelectedRegionLine { get; set; }
        public string RegionName { get; set; }

        public void SelectionAutoTableReInitailization()
        {
            SelectionAutoLayout = false;
            StartLine = 0;
            EndLine = 0;
        }

        /// <summary>
        /// Replaces both dictionaries with new empty ones, so InitilizeTabularLinesDictionary must
        /// run again before any TabularLines[tableNo] lookup, or that lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public void ReInitilize()
        {
            Header = false;
            NoOfSameTable = -1;
            TabularLines = new Dictionary<int, List<int>>();
            TablesHeaderList = new Dictionary<int, List<string>>();
        }

        /// <summary>
        /// The first row of table is taken as the header, with a header span of 1 and isUpdate
        /// false. The scan range comes from StartLine and EndLine, so Lines must already be set.
        /// </summary>
        public void GenerateAGLTable(tables[] tables, Lines[] table, int tableNo)
        {
            TablesHeaderList[tableNo] = GetTableHeaderList(table[0].data);
            var tableParameters= new TableParameter(table,tables,tableNo, 1, false, StartLine, EndLine);
            GenerateTable(tableParameters);
        }

        /// <summary>
        /// Scans report lines in the parameter's range. A header match either marks that line or
        /// only records it, and the first non-matching line after a header starts a row walk that
        /// returns the index to resume from. Lines reached without a pending header are negative
        /// samples.
        /// </summary>
        public void GenerateTable(TableParameter tableParameter)
        {
            // Mutates the caller's parameter object, so a reused TableParameter keeps the resolved
            // end.
            if (tableParameter.EndLine == 0)
                tableParameter.EndLine = Lines.Length;

            // Captured before the loop, so currentTable[0] stays the original header even after
            // Table is swapped to a repeated table's rows below.
            Lines[] currentTable = tableParameter.Table;
            for (int line = tableParameter.StartLine; line < tableParameter.EndLine; line++)
            {
                if (CheckIsLineContainSpacesOnly(Lines[line].Text)) 
                    continue;

                // Wraps the counter so the Tables[NoOfSameTable] lookup below stays in range.
                if (NoOfSameTable >= tableParameter.Tables.Length)
                    NoOfSameTable = 0;

                // A table with at most one row takes this branch without header matching, so
                // Header keeps its previous value. Otherwise the call returns true when the line
                // contains every non-empty header cell, and it sets Header and may record the
                // line.
                var isSingleRowTable = tableParameter.Table.Length <= 1 || IsTableHeaderMatch(tableParameter.Table[0].data, Lines[line], currentTable[0].data, line, tableParameter.TableNo);
                if (isSingleRowTable)
                {
                    // A matched line is marked negative when the region should contain the header,
                    // and positive when it should not. With Header false nothing is marked here.
                    if (Header && Report.CurrentLayout.autoLayoutFields.RegionContainsHeader)
                        MarkNegativeLine(line);
                    else if(Header && !Report.CurrentLayout.autoLayoutFields.RegionContainsHeader)
                        MarkPositiveLine(line);
                    continue;
                }

                // A line that isn't a header and has no pending header is a negative sample.
                if (!Header)
                {
                    MarkNegativeLine(line);
                    continue;
                }
                if (NoOfSameTable >= 1 && tableParameter.HeaderSpan == 1)
                    tableParameter.Table = tableParameter.Tables[NoOfSameTable].Lines;
                // line is the first non-blank line after the header here; the returned index is
                // incremented by the for loop before scanning resumes.
                line = GeneratePatternForTable(tableParameter.Table, line, tableParameter.TableNo, tableParameter.HeaderSpan);
            }
            AddTableFieldsAndInfoOutputWindow(tableParameter.TableNo,tableParameter.IsUpdate);
        }

        /// <summary>
        /// Walks table rows against successive report lines, starting at the first line after the
        /// header. A blank line is skipped without consuming a row, a match consumes the row, and a
        /// mismatch moves to the next report line while staying on the same row. Every non-blank
        /// line visited is recorded in TabularLines.
        /// </summary>
        private int GeneratePatternForTable(Lines[] table, int line, int tableNo,int headerSpan)
        {
            int additionalLines = 0;
            int missLineCount = 0;
            int partialMatchLines = 0;
            // Lines recorded up to this table's last matched row are kept.
            int keptLineCount = TabularLines[tableNo].Count;
            // Rows start just below the first row that has any non-empty cell.
            int tablelineIndex = GetAGLTableHeaderLineNumber(table) + 1;

            while (tablelineIndex < table.Length)
            {
                // With header row 0, tablelineIndex 1 and every counter 0, this gives line itself.
                // Each blank, partial or missed line then shifts the window by one without
                // advancing the row.
                int lineNumber = additionalLines + tablelineIndex + line + (partialMatchLines + missLineCount) - 1;
                if (lineNumber >= Lines.Length)
                    break;

                if (CheckIsLineContainSpacesOnly(Lines[lineNumber].Text))
                {
                    additionalLines++;
                    continue;
                }
                bool isMatch = TableRowMatchWithEditorLine(table, tablelineIndex, lineNumber);

                if (isMatch)
                {
                    MarkTableRegionLines(tablelineIndex, headerSpan, table, lineNumber);
                    // The Add below records this row too.
                    keptLineCount = TabularLines[tableNo].Count + 1;
                    tablelineIndex++;
                }
                else if (tablelineIndex == 1)
                {
                    partialMatchLines++;
                }
                else
                {
                    missLineCount++;
                }
                TabularLines[tableNo].Add(lineNumber);
            }

            // Lines visited after the last matched row are not the table's; a row that never
            // matches would otherwise record every line to the end of the report.
            TabularLines[tableNo].RemoveRange(keptLineCount, TabularLines[tableNo].Count - keptLineCount);

            // Forces the next table occurrence to be found by a fresh header match.
            Header = false;
            // Only rows and blank lines move the resume point, not partial or missed lines. For
            // example, a 3-row table with no blanks returns line + 2, and the caller's loop
            // resumes at line + 3.
            line += table.Length - 1 + additionalLines;
            return line;
        }

        /// <summary>
        /// Check Table Data Matches with Line Number
        /// </summary>
        /// <param name="table"> JSON TABLE VALUE</param>
        /// <param name="tableLine">JSON TABLE ROW INDEX</param>
        /// <param name="lineNumber">EDITOR LINE NUMBER</param>
        public bool TableRowMatchWithEditorLine(Lines[] table, int tableLine, int lineNumber)
        {
            int matchCol = 0;
            string lineWithoutSpaces = Regex.Replace(Lines[lineNumber].Text, @"\s+", String.Empty);
            for (int columns = 0; columns < table[tableLine].data.Length; columns++)
            {
                var singleCellRegion = table[tableLine].data[columns].text;
                if (singleCellRegion.Contains("\r"))
                {
                    string[] newLine = singleCellRegion.Split(new[] { "\r" }, StringSplitOptions.None);
                    var firstLine = Regex.Replace(newLine[0], @"\s+", String.Empty);
                    if (lineWithoutSpaces.Contains(firstLine))
                        matchCol++;
                }
                else
                {
                    var columnData = Regex.Replace(singleCellRegion, @"\s+", String.Empty);
                    if (lineWithoutSpaces.Contains(columnData))
                        matchCol++;
                }
            }

            return ScalingFactorForTableHeader(table[tableLine].data.Length, matchCol);
        }

        // bool variable if it is a long table and some header column is missing when the editor text is less than these many column numbers
        public bool ScalingFactorForTableHeader(int currentHeaderCount, int matchCol)
        {
            int scalingFactor = 0;
            if (currentHeaderCount > 4)
            {
                scalingFactor += 2;
            }

            if (matchCol + scalingFactor >= currentHeaderCount)
                return true;

            return false;
        }       

        /// <summary>
        /// Despite its name, the outer loop indexes rows. It returns the first row with any
        /// non-empty cell, and 0 when no row has one or the table is empty.
        /// </summary>
        public int GetAGLTableHeaderLineNumber(Lines[] table)
        {
            for (int tableCol = 0; tableCol < table.Length; tableCol++)
            {
                for(int tableRow = 0; tableRow < table[tableCol].data.Length; tableRow++)
                {
                    if(!string.IsNullOrEmpty(table[tableCol].data[tableRow].text))
                        return tableCol;
                }
            }

            return 0;
        }

        /// <summary>
        /// Rows before headerSpan are negative samples. Since the row walk starts at row 1 or
        /// later, a span of 1 sends every matched row to MarkPositive.
        /// </summary>
        private void MarkTableRegionLines(int tableline, int headerSpan, Lines[] table, int lineIndex)
        {
            if (tableline >= headerSpan)
                MarkPositive(table[tableline], lineIndex);
            else
                MarkNegativeLine(lineIndex);
        }

        /// <summary>
        /// A row counts only when more than half its cells are non-empty and the current pattern
        /// doesn't already match the line. For example, 3 of 5 non-empty passes (3 &gt; 2), while 2
        /// of 4 is skipped (2 &gt; 2 is false).
        /// </summary>
        private void MarkPositive(Lines line, int index)
        {
            var isColumnEmpty = TableColumnsNonEmpty(line.data) > line.data.Length / 2;

            if (IsPatternMatchingLine(index) || !isColumnEmpty)
                return;
            
            MarkPositiveLine(index);
            TotalRecords++;
        }

        private bool IsPatternMatchingLine(int index)
        {
            // A non-empty range result for this single line means the current pattern already
            // covers it.
            return Report.GetRanges(new[] { Lines[index] }, true, true).Length > 0;
        }

        private void AddTableFieldsAndInfoOutputWindow(int tableNo,bool isUpdate)
        {
            // Dispatcher.Invoke blocks until the UI thread has run the nested call, and this call
            // then returns without running the rest again.
            if (!ReportViewer.Dispatcher.CheckAccess())
            {
                ReportViewer.Dispatcher.Invoke(() =>
                {
                    AddTableFieldsAndInfoOutputWindow(tableNo,isUpdate);
                });
                return;
            }
        // If a new table yields no records or no lines, its region is removed. During an update,
        // the region is kept, and the code falls through only when lines were recorded.
        if (TotalRecords == 0 || TabularLines[tableNo].Count == 0)
        {
            if (!isUpdate)
            {
                Report.DeleteAGLRegion(CurrentLayout, IsAGLRunningInnerMethods);
                return;
            }
            if (TabularLines[tableNo].Count == 0)
                return;
        }

        // Only tables after the first are checked for overlap with earlier tables' recorded lines;
        // an overlapping region is deleted instead of built.
        if (TabularLinesOverlap(tableNo) && tableNo>=1)
        {
            Report.DeleteAGLRegion(CurrentLayout, IsAGLRunningInnerMethods);
            return;
        }
                
        Report.CurrentLayout.autoLayoutFields.RegionNumber = tableNo;
        // This is the first line recorded for the table, either its header or its first row. The
        // empty case has already returned.
        Report.CurrentLayout.autoLayoutFields.StartingLineNumber = TabularLines[tableNo][0];
        AddTableFieldsIntoTableCollection();
        RegionName = CurrentLayout.Name;
        FieldsCount = CurrentLayout.Fields.Count;

        // For a new table the current layout moves up to its parent, so the next table starts from
        // the same parent region.
        if(!isUpdate)
            Report.CurrentLayout = CurrentLayout = CurrentLayout.Parent as ReportLayout;
        }

        public bool TabularLinesOverlap(int tableNo)
        {
            if (TabularLines[tableNo].Count == 0)
                return false;

            int tabularLinesMinRange = TabularLines[tableNo][0];
            int tabularLinesMaxRange = TabularLines[tableNo].Max();
            if (CheckRangesComeInTabularLines(tabularLinesMinRange, tabularLinesMaxRange, tableNo))
                return true;

            return false;
        }

        /// <summary>
        /// Compares only startLine against the highest recorded line of each earlier table that has
        /// lines; endLine is not consulted.
        /// </summary>
        public bool CheckRangesComeInTabularLines(int startLine, int endLine, int tableNo)
        {
            for (int tabularIndex = 0; tabularIndex < tableNo; tabularIndex++)
            {
                if (TabularLines[tabularIndex].Count != 0 && TabularLines[tabularIndex].Max() > startLine)
                    return true;
            }

            return false;
        }

        public void AddTableFieldsIntoTableCollection()
        {
            // Runs on the UI thread, since the editor is focused and the pattern text is written.
            if (!ReportViewer.Dispatcher.CheckAccess())
            {
                ReportViewer.Dispatcher.Invoke(() =>
                {
                    AddTableFieldsIntoTableCollection();
                });
                return;
            }
            // The pattern has to be rebuilt from the positive and negative samples before fields
            // are created or the pattern is generalized.
            HandleTableCreation();
            ReportViewer.Editor.Focus();

            // A selection run, or a viewer selection of two or more lines, forces a line count of
            // 1 for the region.
            if (SelectionAutoLayout || Convert.ToInt32(ReportViewer.SelectionLines) >= 2)
                Report.CurrentLayout.LineCount = 1;

            if (Report.CurrentLayout.EndType == RegionEndType.LineCount)
                Report.AutoCreateFields(Lines, CurrentLayout, IsAGLRunningInnerMethods);

            AutoLayoutPatternGenerator layoutAutoLayoutPatternGenerator = new AutoLayoutPatternGenerator(Report, CurrentLayout, PatternControl, Lines);
            // Replaces the editor's pattern text with the generalized form built from the report
            // lines.
            PatternControl.CurrentPatternEditor.Text =layoutAutoLayoutPatternGenerator.GetGeneralizePattern(PatternControl.CurrentPatternEditor.Text, IsAGLRunningInnerMethods);
        }

        /// <summary>
        /// Replaces the layout's pattern lines with one pattern built from every positive and
        /// negative sample collected so far, applied as a region edit.
        /// </summary>
        private void HandleTableCreation()
        {
            var properties = CurrentLayout.GetKeyProperties();
            properties.SetPatternLines(new[] { Report.CreateRegionPattern(PositiveLines.ToArray(), NegativeLines.ToArray(), true) });
            Report.ChangePattern(properties, UdActionType.EditRegion, false);
        }


        public void MarkPositiveLine(int line)
        {
            PositiveLines.Add(Lines[line]);
        }

        public void MarkNegativeLine(int line)
        {
            NegativeLines.Add(Lines[line]);
        }

        /// <summary>
        /// Order matters: Lines is set first, then the JSON is loaded, which may throw. Only then
        /// is the current layout read and the table state cleared, so SetLayout must have run
        /// before this.
        /// </summary>
        public void StartAGLTableGeneration(string filePath, ReportLine[] lines,CancellationTokenSource token)
        {
            Lines = lines;
            TableJsonResult = GetAGLTableJsonResult(filePath,token);
            ResetParameterofAutoLayoutTable();
        }

        /// <summary>
        /// On failure without a cancel request, the message is stored in AutoLayoutCreateErrors and
        /// rethrown as a new Exception. After a cancel request, the error is dropped and an empty
        /// PdfTableDoc is returned.
        /// </summary>
        public PdfTableDoc GetAGLTableJsonResult(string filePath, CancellationTokenSource token)
        {
            PdfTableDoc tableJsonResult = new PdfTableDoc();
            try
            {
                tableJsonResult = GetTableJSONFile(filePath, token);
            }
            catch (Exception e)
            {
                if (!CancelRequested)
                {
                    AutoLayoutCreateErrors.ExceptionMessage = e.Message;
                    throw new Exception(e.Message);
                }
            }

            return tableJsonResult;
        }

        /// <summary>
        /// Only a WPF layout viewer is accepted; any other viewer leaves Report, ReportViewer and
        /// PatternControl unchanged.
        /// </summary>
        public void SetLayout(IUdLayoutViewer reportLayoutViewer)
        {
            if (!(reportLayoutViewer is ReportLayoutViewerWPF reportLayoutWPF))
                return;

            Report = reportLayoutViewer.Report;
            ReportViewer = reportLayoutWPF.ReportViewer;
            PatternControl = reportLayoutWPF.patternControl;
        }

        /// <summary>
        /// The JSON path is derived from the PDF's file name without its extension. Conversion runs
        /// only when no file exists at that path, so an existing file there is read instead.
        /// </summary>
        public string PdfToJson(string filePath, CancellationTokenSource token)
        {
            var jsonFilePath = TempFileManager.GetTempFileName(Path.GetFileNameWithoutExtension(filePath));

            if (!File.Exists(jsonFilePath))
            {
                filePath = GetLocalCopyPath(filePath);
                // The owner password from the report's PDF options is passed to the extraction
                // script.
                var pdfExtractionPassword = Report.Options.PdfOptions.OwnerPassword.Value;

                new AutoLayoutScriptRunHelper(filePath, jsonFilePath, PythonScriptType.TableExtraction, token, pdfExtractionPassword).ConvertFile();
            }
            return jsonFilePath;
        }

        /// <summary>
        /// A local file that isn't a cloud path falls back to its own path when no local copy is
        /// returned, and a cloud path falls back the same way. Anything else throws CPException.
        /// </summary>
        private string GetLocalCopyPath(string fileToProcess)
        {
            var fileContext = new FlowDocumentContext(new DataflowDocument(), Strings.FlowDocument591, default,
                                                  default);
            if (FilePath.FileExists(fileToProcess, fileContext) && !CloudPath.IsCloudPath(fileToProcess))
            {
                fileToProcess = Selmerel.Core.Common.GetLocalCopy(fileToProcess) ?? fileToProcess;
            }
            else if (CloudPath.IsCloudPath(fileToProcess))
            {
                fileToProcess = CloudPath.GetLocalCopy(fileToProcess, context: fileContext) ?? fileToProcess;
            }
            else
            {
                throw new CPException($"Source file {fileToProcess} was not found at the specified location. ");
            }

            return fileToProcess;
        }

        /// <summary>
        /// FileMode.Open throws if the JSON file is missing. Any error, including a parse error, is
        /// rethrown as a plain Exception carrying only its message.
        /// </summary>
        public PdfTableDoc GetTableJSONFile(string filepath, CancellationTokenSource token)
        {
            PdfTableDoc result;
            try
            {
                using (var fileStream = new FileStream(PdfToJson(filepath, token), FileMode.Open))
                using (var sr = new StreamReader(fileStream))
                using (var reader = new Newtonsoft.Json.JsonTextReader(sr))
                {
                    
                    var serializer = new Newtonsoft.Json.JsonSerializer();
                    // The as cast yields null when the deserialized value isn't a PdfTableDoc, for
                    // example when the JSON is null.
                    result = serializer.Deserialize(reader, typeof(PdfTableDoc)) as PdfTableDoc;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Compares against string.Empty only, so a whitespace-only text counts as non-empty.
        /// </summary>
        public int TableColumnsNonEmpty(data[] tableline)
        {
            var count = 0;
            foreach (var column in tableline)
            {
                if (column.text != string.Empty)
                    ++count;
            }

            return count;
        }

        public List<string> GetTableHeaderList(data[] tableline)
        {
            List<string> tableHeaderList= new List<string>();
            foreach (var column in tableline)
            {
               var data = Regex.Replace(column.text, @"\s+", String.Empty);
               tableHeaderList.Add(data);
            }

            return tableHeaderList;
        }
        /// <summary>
        /// Compares cells position by position, stopping at the shorter list, and sums the matches
        /// across every stored list. The result is true only when that sum equals the current
        /// header's cell count; for example, ["A","B"] against one stored ["A","B"] gives 2 == 2.
        /// </summary>
        public bool IsTableHeaderMatch(List<string> currentTableHeader, Dictionary<int, List<string>> tableHeaderLists)
        {
            int headerColumnMatchin = 0;
            foreach (var key in tableHeaderLists.Keys)
            {
                for (int columnIndexInList = 0; columnIndexInList < tableHeaderLists[key].Count; columnIndexInList++)
                {
                    if (columnIndexInList >= currentTableHeader.Count)
                        break;

                    if (currentTableHeader[columnIndexInList] == tableHeaderLists[key][columnIndexInList])
                    {
                        headerColumnMatchin++;
                    }
                }
            }

            if (headerColumnMatchin == currentTableHeader.Count)
                return true;
            return false;
        }

        /// <summary>
        /// Returns false without comparing unless the counter is already 1 or more.
        /// </summary>
        public bool IsTableRepeat(int noOfSameTable, data[] data, Dictionary<int, List<string>> tablesHeaderList)
        {
            var isTableRepeat = false;
            if (noOfSameTable >= 1)
            {
                var currentTableHeaderList = GetTableHeaderList(data);
                isTableRepeat = IsTableHeaderMatch(currentTableHeaderList, tablesHeaderList);
            }

            return isTableRepeat;
        }

        /// <summary>
        /// Expects lineText already stripped of whitespace. Each cell is compared by its first line
        /// with whitespace removed, and empty cells are not counted.
        /// </summary>
        public int NumberofColumnMatch(data[] data, string lineText)
        {
            int matchCol = 0;
            for (int i = 0; i < data.Length; i++)
            {
                var columnData = Regex.Replace(data[i].text.Split('\r')[0], @"\s+", String.Empty);
                if (lineText.Contains(columnData) && columnData!=string.Empty)
                    ++matchCol;
            }

            return matchCol;
        }
        /// <summary>
        /// Adds an empty list for each table index in sc that lacks one, keeps existing lists, and
        /// returns the same dictionary it was given.
        /// </summary>
        public Dictionary<int,List<int>> InitilizeTabularLinesDictionary(PdfTableDoc sc, Dictionary<int, List<int>> tabularLines)
        {
            for (int index = 0; index < sc.tables.Length; index++)
            {
                if(!tabularLines.ContainsKey(index))
                    tabularLines.Add(index, new List<int>());
            }

            return tabularLines;
        }

        /// <summary>
        /// An empty string also counts as blank.
        /// </summary>
        public bool CheckIsLineContainSpacesOnly(string line)
        {
            if (Regex.Replace(line, @"\s+", String.Empty) == String.Empty)
                return true;
            return false;
        }

        /// <summary>
        /// The number of data1 cells found in the line must equal the non-empty cell count of data2
        /// when given, or of data1 itself otherwise.
        /// </summary>
        public bool MatchTableLineWords(data[] data1, ReportLine reportLine, data[] data2 = null)
        {
            var lineWithoutSpaces = Regex.Replace(reportLine.Text, @"\s+", String.Empty);
            bool result = false;
            if(data2 != null)
                result = NumberofColumnMatch(data1, lineWithoutSpaces) == TableColumnsNonEmpty(data2);
            else
                result = NumberofColumnMatch(data1, lineWithoutSpaces) == TableColumnsNonEmpty(data1);

            return result;
        }

        /// <summary>
        /// The current layout is captured before the table dictionaries and counters are cleared.
        /// </summary>
        public void ResetParameterofAutoLayoutTable()
        {
            SetCurrentLayout();
            ReInitilize();
        }
        public void SetCurrentLayout()
        {
            CurrentLayout = Report.CurrentLayout;
        }

        public void AGLTableReInitilization(ReportLine[] lines)
        {
            Lines = lines;
            ThreadCancel = false;
            SelectionAutoLayout = false;
            TotalRecords = 0;
            // This flag is passed to region deletion, field creation and pattern generalization
            // during the run.
            IsAGLRunningInnerMethods = true;
            SelectionAutoTableReInitailization();
        }

        /// <summary>
        /// For example, a counter of -1 skips the header check and stays -1, giving false. A
        /// counter of 2 with a repeated header becomes 1, giving true.
        /// </summary>
        public bool IsSameTable(Lines[] table)
        {
            bool isTableRepeat = IsTableRepeat(NoOfSameTable, table[0].data, TablesHeaderList);
            NoOfSameTable = GetNoOfRepeatTables(NoOfSameTable, isTableRepeat);

            if (NoOfSameTable >= 1)
                return true;

            return false;
        }

        /// <summary>
        /// The result is only ever 1 or -1, so the count of repeats is not kept beyond this point.
        /// </summary>
        public int GetNoOfRepeatTables(int noOfSameTable, bool isTableRepeat)
        {
            if (noOfSameTable>=1)
            {
                if(isTableRepeat == false)
                    return -1;

                return 1;
            }

            return -1;
        }

        /// <summary>
        /// A line that contains every non-empty cell of data counts as a header hit and increments
        /// NoOfSameTable. If its match count doesn't also equal data's non-empty count when
        /// measured on originalData, Header is cleared but the method still returns true. Otherwise
        /// Header is set and the line is recorded, which requires a TabularLines entry for tableNo.
        /// </summary>
        public bool IsTableHeaderMatch(data[] data, ReportLine reportLine, data[] originalData, int line, int tableNo)
        {
            if (MatchTableLineWords(data, reportLine))
            {
                NoOfSameTable++;
                if(!MatchTableLineWords(originalData, reportLine, data))
                {
                    Header = false;
                    return true;
                }
                Header = true;
                TabularLines[tableNo].Add(line);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces each digit with 'Ñ' and each ASCII letter with 'Ã', keeping every other
        /// character; for example, "AB-12" becomes "ÃÃ-ÑÑ". Letters outside ASCII are kept as they
        /// are.
        /// </summary>
        public string GetUpGradesPattern(string patternText)
        {
            string tempPattern = String.Empty;
            string charater = patternText;
            for (int index = 0; index < charater.Length; index++)
            {
                char tempCharacter = charater[index];
                var numberRangePattern = char.IsDigit(tempCharacter);
                var alphabetRangePattern = Regex.IsMatch(Convert.ToString(tempCharacter), @"^[a-zA-Z]*$");
                if (numberRangePattern)
                    tempPattern += 'Ñ';
                else if (alphabetRangePattern)
                    tempPattern += 'Ã';
                else
                    tempPattern += tempCharacter;
            }

            return tempPattern;
        }

        /// <summary>
        /// The dictionaries are cleared here too, so TabularLines must be reinitialized before
        /// generating.
        /// </summary>
        public void SetAreaOfAGLTableExtraction(int startLine, int endLine)
        {
            ReInitilize();
            SelectionAutoLayout = true;
            StartLine = Convert.ToInt32(startLine);
            EndLine = Convert.ToInt32(endLine);
        }

        public bool IsMainDataRegionExist()
        {
            if (Report.DataLayoutCount == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Also sets CurrentLayout to the data layout as a side effect. For each referenced or
        /// child layout, it takes the start line of the first range returned and keeps the
        /// smallest. It returns -1 when no layout has a range.
        /// </summary>
        public  int GetIndexOfFirstHighlightedLine(ReportLine[] lines)
        {
            Lines = lines;
            int line = -1;
            CurrentLayout = Report.DataLayout;
            var totalLayouts = CurrentLayout.Referenced.Cast<ReportLayout>().ToList();
            totalLayouts.AddRange(CurrentLayout.Children.Cast<ReportLayout>().ToList());
            foreach (var layout in totalLayouts)
            {               
                var ranges = Report.GetLayoutRanges(layout, Lines, true);
                int? minimumLineIndex = ranges.FirstOrDefault()?.Start.Line;

                if (minimumLineIndex != null)
                {
                    if (line == -1)
                        line = minimumLineIndex.Value;
                    else
                        line = line < minimumLineIndex ? line : minimumLineIndex.Value;
                }
            }
            return line;
        }

        public bool FindUniquePatternForParentRegion(int LineIndex)
        {
            // Transactions are suppressed while the editor text is changed trial by trial, and
            // restored on both return paths.
            Report.SuppressTransaction = true;
            var parentPattern = new Dictionary<int, List<string>>();
            while (LineIndex >= 0)
            {
                if (!string.IsNullOrWhiteSpace(Lines[LineIndex].Text))
                {
                    PatternControl.CurrentPatternEditor.Text = GetUpGradesPattern(Lines[LineIndex].Text);
                    var ranges = Report.GetLayoutRanges(CurrentLayout, Lines, true);
                    if (ranges?.Count > 0)
                    {
                        var rangeStart = ranges.FirstOrDefault()?.Start.Line;
                        var rangeEnd = ranges.FirstOrDefault()?.End.Line;
                        if (rangeStart == rangeEnd)
                        {
                            AddParentPatternToDictionary(parentPattern, PatternControl.CurrentPatternEditor.Text, ranges);
                        }
                    }
                    PatternControl.CurrentPatternEditor.Text = string.Empty;
                }
                LineIndex--;
            }

            if (parentPattern.Count > 0)
                PatternControl.CurrentPatternEditor.Text = parentPattern.GetValueOrDefaultDictionary(parentPattern.Keys.Min()).FirstOrDefault();
            else
            {
                Report.SuppressTransaction = false;
                return false;
            }
            Report.SuppressTransaction = false;
            return true;
        }

        /// <summary>
        /// Groups patterns by the number of ranges they matched, appending to an existing group or
        /// creating one.
        /// </summary>
        public void AddParentPatternToDictionary(Dictionary<int, List<string>> patterns, string patternText, List<LayoutRange> ranges)
        {
            if (!patterns.TryGetValue(ranges.Count(), out var patternList))
            {
                patternList = new(new []{ patternText });
                patterns.Add(ranges.Count(), patternList);
            }
            else
            {
                patternList.Add(patternText);
            }
        }

        /// <summary>
        /// Pairs field names with start columns by position. A field whose start column is listed
        /// among the preserved indexes is renamed to the preserved name at the same position.
        /// </summary>
        public void FieldNameUpdation()
        {
            var fieldNames = CurrentLayout.Fields.GetNames();
            var fieldIndexes = CurrentLayout.Fields.ToArray().Cast<ReportLayoutField>().Select(field => field.StartColumn).ToList();
            for(int index = 0; index < fieldNames.Count; index ++)
            {
                if (CurrentLayout.autoLayoutFields.PreservedFieldNameIndexes.Contains(fieldIndexes[index]))
                {
                    var preservedFieldIndex = CurrentLayout.autoLayoutFields.PreservedFieldNameIndexes.IndexOf(fieldIndexes[index]);
                    CurrentLayout.Fields.Rename(fieldNames[index], CurrentLayout.autoLayoutFields.PreservedFieldNames[preservedFieldIndex]);
                }
            }
        }

        /// <summary>
        /// Removes the data layout only when it is the sole data layout and holds nothing.
        /// </summary>
        public void DeleteFailedAGLMainRegion()
        {
            if (Report.DataLayoutCount == 1 && Report.DataLayout.IsEmpty())
                Report.DeleteRegion(Report.DataLayout);
        }

        /// <summary>
        /// Runs on the UI thread. An edit is undone by restoring the saved layout; otherwise the
        /// data layouts are removed. Either way, the current layout is broadcast afterwards.
        /// </summary>
        public void RevertChanges(bool isEditRegionActionType, ReportLayout before)
        {
            if (!ReportViewer.Dispatcher.CheckAccess())
            {
                ReportViewer.Dispatcher.Invoke(() =>
                {
                    RevertChanges(isEditRegionActionType, before);
                });
                return;
            }

            if (isEditRegionActionType)
            {
                SetBeforeLayout(before);
            }
            else
            {
                DeleteDataLayout();
            }
            Report.SetCurrentLayoutAndBroadcast(Report.CurrentLayout);
        }

        /// <summary>
        /// Clears every child and referenced layout and makes the root layout current, both in the
        /// report and in this object.
        /// </summary>
        private void DeleteDataLayout()
        {
            Report.ReportLayout.CloneWithXmlSerialization(false);
            Report.ReportLayout.Children.Clear();
            Report.ReportLayout.Referenced.Clear();
            Report.CurrentLayout = CurrentLayout = Report.ReportLayout;
            Report.SetCurrentLayoutAndBroadcast(Report.ReportLayout);
        }

        /// <summary>
        /// The current layout is cloned before being replaced, so unless a cancel was requested,
        /// observers get an edit-region transaction from the restored layout to that clone.
        /// </summary>
        private void SetBeforeLayout(ReportLayout before)
        {
            var after = Report.ReportLayout.CloneWithXmlSerialization(false);
            Report.ReportLayout = before;

            if (!CancelRequested)
            {
                Report.NotifyObservers(new UdDocumentTransaction(Report, string.Format(Strings.AGLCancelBox), UdActionType.EditRegion, null, Report.ReportLayout, after)
                { IsReferenced = !Report.ReportLayout.IsCollection() });
            }
            Report.SetCurrentLayoutAndBroadcast(Report.ReportLayout);
        }

    }

    /// <summary>
    /// Bundles the arguments for GenerateTable, which changes EndLine and Table on the instance it
    /// receives.
    /// </summary>
    public class TableParameter
    {
        public Lines[] Table { get; set; }
        public tables[] Tables { get; set; }
        public int TableNo { get; set; }
        public int HeaderSpan { get; set; }
        public bool IsUpdate { get; set; }
        public int StartLine { get; set; }
        public int EndLine { get; set; }
        /// <summary>
        /// A start and end line of 0 make GenerateTable scan from the first to the last report
        /// line.
        /// </summary>
        public TableParameter(Lines[] table, selmerel.tables[] tables, int tableNo, int headerSpan,bool isUpdate, int startLine=0, int endLine =0)
        {
            Table = table;
            Tables = tables;
            TableNo = tableNo;
            HeaderSpan = headerSpan;
            IsUpdate = isUpdate;
            StartLine= startLine;
            EndLine = endLine;
        }
    }
}
