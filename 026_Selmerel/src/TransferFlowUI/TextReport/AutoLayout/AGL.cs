using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.AutoLayout;
using Selmerel.TransferControls.TextReport;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayout
{
    public class AGL : AsyncTaskProgressReporter
    {
        IUdLayoutViewer Viewer;
        Transfer.ReportLine[] Lines;

        public ReportLayout Layout { get; set; }

        /// <summary>
        /// for AutoLayoutTable Calling once for whole agl
        /// </summary>
        public AutoLayoutTableUI AGLTableInstance = new AutoLayoutTableUI();

        /// <summary>
        /// for AutoLayoutNameValue Calling once for whole agl
        /// </summary>
        public AutoLayoutNameEntityUI AGLNameValueInstance = new AutoLayoutNameEntityUI();

        public AGL(IUdLayoutViewer viewer, Transfer.ReportLine[] lines)
        {
            Viewer = viewer;
            Lines = lines;
        }

        public void SetLines(Transfer.ReportLine[] lines) => Lines = lines;

        public bool IsInsideCurrentRegion(int index)
        {
            // Ranges of regions already present in the report for the current lines. The index is
            // an inclusive line number matched against Start.Line..End.Line.
            var ranges = Viewer.Report.GetRanges(Lines, false, true);

            // Throws ArgumentNullException if the name-value ranges were never set, even though
            // the result does not use them.
            Null(AGLNameValueInstance.Ranges, nameof(AGLNameValueInstance.Ranges));
            
            return ranges != null && ranges.Any(range => range.Start.Line <= index && index <= range.End.Line);
        }

        /// <summary>
        /// Check AutoLayout fields exist
        /// </summary>
        public static void Null([NotNull] List<FieldRange> ranges, string paramName)
        {
            if (ranges == null)
                throw new ArgumentNullException(paramName);
        }

        /// <summary>
        /// This function sets selected lines and generates the AGL for whole File.
        /// </summary>
        /// <param name="regionLayoutExist">to check if a new region should be created or not.</param>
        /// <param name="before">current layout before AGL</param>
        public ReportLayout GenerateAGL(bool regionLayoutExist, ReportLayout before)
        {
            // Works on an XML-serialized clone of the report, so an abandoned or cancelled run
            // leaves the viewer's original report object untouched. The clone gets the live
            // CurrentLayout reference back, because region creation starts from it.
            var tempReport = XmlConverter.CloneWithXmlSerialization(Viewer.Report);
            tempReport.CurrentLayout = Viewer.Report.CurrentLayout;
            Viewer.Report = tempReport;

            GenerateAGLLayout(regionLayoutExist, before);

            // The caller receives the clone's layout tree and decides whether to apply it.
            return tempReport.ReportLayout;
        }

        public void GenerateAGLLayout(bool regionLayoutExist, ReportLayout before)
        {
            // Layout starts as the layout from before the run. IsNameValueDataRegionRepeat later
            // moves it to the parent of each name-value region it keeps.
            Layout = before;    //agl before layout
            Stopwatch stopwatch = new();
            stopwatch.Start();

            InitializeAglOptions();

            AGLFunctionCalling();
            // Runs after both passes, including when the table pass returned early or was
            // cancelled.
            AGLTableInstance.DeleteFailedAGLMainRegion();

            // Reverting depends on the cancel flag being checked only after all generation has
            // stopped, so no region is added after the revert.
            CheckForRevertChanges(regionLayoutExist, before);

            stopwatch.Stop();
            // Always runs, cancelled or not, so the inner-method flags and SuppressTransaction are
            // never left set on the report.
            ResetInnerMethodParameter(stopwatch);
        }

        /// <summary>
        /// this function will set parameter
        /// </summary>
        public void InitializeAglOptions()
        {
            AGLTableInstance.IsAGLRunningInnerMethods = true;
            AGLNameValueInstance.IsAGLRunningInnerMethods = true;
            // While this is true, report edits made during generation are grouped rather than
            // recorded one by one. Every path that sets it must clear it again.
            Viewer.Report.SuppressTransaction = true;
        }

        /// <summary>
        /// this function will reset parameter
        /// </summary>
        public void ResetInnerMethodParameter(Stopwatch stopwatch)
        {
            AGLTableInstance.IsAGLRunningInnerMethods = false;
            AGLNameValueInstance.IsAGLRunningInnerMethods = false;
            Viewer.Report.SuppressTransaction = false;

            // A null stopwatch only resets the flags and reports no timing.
            if (stopwatch is null)
                return;

            var ts = stopwatch.Elapsed;
            // Only the minute, second and millisecond parts are shown, so whole hours are dropped.
            // For example, 1h02m03.004s is reported as 2, 3, 4.
            RaiseHighlightedEvent(string.Format(Strings.AutoLayoutTotalTime, ts.Minutes, ts.Seconds, ts.Milliseconds), true);
        }

        /// <summary>
        /// This function runs all the function and handles the both agl AutoLayoutTable and AutoLayoutNameValue.
        /// </summary>
        void AGLFunctionCalling()
        {
            //AutoLayoutTable Functions Calling
            AGLTableInstance.AGLTableReInitilization(Lines);
            
            // The last argument passes the inner-method flag, which InitializeAglOptions has
            // already set to true.
            Viewer.AddTableRegion(false, false, true, AGLTableInstance.IsAGLRunningInnerMethods);
            
            var tabularTables = GenerateAGLTableCollectionDataRegions();
            // -1 means no table result could be read. In that case, and after a cancel, the
            // name-value pass is skipped entirely.
            if (tabularTables == -1 || AGLTableInstance.CancelRequested)
            {
                return;
            }
            //AutoLayoutNameEntity Functions Calling
            GenerateAGLNameValueDataRegions(tabularTables, false);
        }

        /// <summary>
        /// This function checks if the cancel button was pressed then it will cancel the AGL.
        /// </summary>
        public void CheckForRevertChanges(bool regionLayoutExist, ReportLayout before)
        {
            if (AGLTableInstance.CancelRequested)
                AGLTableInstance.RevertChanges(regionLayoutExist, before);
        }

        /// <summary>
        /// This function sets cancellation of agl Table and agl NameValue.
        /// </summary>
        public override void Cancel()
        {
            // Each instance keeps its own cancel flag, so all three must be set. The loops in this
            // class poll the instance flags, not this one.
            CancelRequested = true;
            // Cancelling for both of the agl methods.
            AGLTableInstance.CancelRequested = true;
            AGLNameValueInstance.Cancel();
        }

        /// <summary>
        /// This function sets cancellation token for all the functions in agl so that on cancell, it does not run any more function.
        /// </summary>
        public void SetCancellationToken(CancellationTokenSource token)
        {
            // The table instance gets no token here. HandleGettingJsonFile passes Token to it
            // explicitly.
            Token = AGLNameValueInstance.Token = token;
            // Clears any earlier cancel, so a reused instance can run again after being cancelled.
            AGLTableInstance.CancelRequested = AGLNameValueInstance.CancelRequested = CancelRequested = false;
        }

        /// <summary>
        /// This function sets non tabular lines before and after a table region
        /// </summary>
        public void SetLineForAutoCreateField(Transfer.ReportLine[] lines)
        {
            AGLNameValueInstance.SetNonTabularLinesRegion(lines, AGLTableInstance.TabularLines);
        }

        public int GetPageBreakLine(int selectedEndLine)
        {
            // Returns the first page-break line after the selection end. If none exists,
            // FirstOrDefault gives 0, which callers must treat as "no break".
            return AGLNameValueInstance.BreakLinePages.Where(lineno => lineno > selectedEndLine).FirstOrDefault();
        }

        /// <summary>
        /// this function checks if nonTable line contain selected line in it
        /// </summary>
        public bool CheckIsNonTabularLineContainSelectedLine(int selectedLine)
        {
            return AGLNameValueInstance.NonTabularLineIndex.Contains(selectedLine);
        }

        /// <summary>
        /// this function will set current layout for agl 
        /// </summary>
        public void SetAGLCurrentLayout(ReportLayout currentLayout) => AGLTableInstance.CurrentLayout = currentLayout;

        public void SetReportLayout(IUdLayoutViewer reportLayoutViewer)
        {
            AGLTableInstance.SetLayout(reportLayoutViewer);
        }

        public int GetIndexOfHighlightedLine(ReportLine[] lines)
        {
            return AGLTableInstance.GetIndexOfFirstHighlightedLine(lines);
        }

        public void FindPatternForParentRegion(int lineIndex, bool isAgl = true)
        {
            // The parent-region search works on lineIndex - 1, so callers pass a 1-based line
            // number.
            if (!AGLTableInstance.FindUniquePatternForParentRegion(lineIndex - 1))
            {
                // A full generation run reports through the progress error event. Otherwise the
                // message goes to the IDE output window with the current layout's object path.
                if (isAgl)
                {
                    RaiseErrorEvent(Strings.AutoLayoutPatternIdentifyError, false);
                }
                else
                {
                    ObjectPath path = ObjectPath.GetPathForObject(Viewer.Report.ReportLayout, Viewer.Report.CurrentLayout);
                    IdeManager.Instance.OutputWindow.Add(Strings.AutoCreateTable, path.ToString(), 0);
                }
            }
        }
        public void NewTableOutputMessage(int tableNo, bool isUpdate)
        {
            // Tables whose line list is empty get no message.
            if (AGLTableInstance.TabularLines[tableNo].Count == 0)
            {
                return;
            }

            // minLine and maxLine are computed but not used by the messages below.
            var minLine = AGLTableInstance.TabularLines[tableNo][0];
            var maxLine = AGLTableInstance.TabularLines[tableNo].Max();

            if (!isUpdate && !string.IsNullOrWhiteSpace(AGLTableInstance.RegionName))
                RaiseProgressEvent(string.Format(Strings.AutoLayoutsuccessfulCreationMessage, AGLTableInstance.RegionName, AGLTableInstance.FieldsCount, AGLTableInstance.TotalRecords));

            if (AGLTableInstance.FieldsCount == 0 && !isUpdate && !string.IsNullOrWhiteSpace(AGLTableInstance.RegionName))
                RaiseErrorEvent(string.Format(Strings.AutoLayoutFieldCreationError, AGLTableInstance.RegionName), false);

            // A table that produced no region name has its lines cleared. This lets the name-value
            // pass treat those lines as non-tabular.
            if (!isUpdate && string.IsNullOrWhiteSpace(AGLTableInstance.RegionName))
                AGLTableInstance.TabularLines[tableNo].Clear();
        }

        /// <summary>
        /// This function generate table region under while performing agl
        /// </summary>
        /// <param name="tables">agl tables from json file</param>
        /// <param name="tableNo">agl table no</param>
        public void HandleAGLTableGeneration(Transfer.AutoLayout.tables[] tables, int tableNo)
        {
            Transfer.AutoLayout.Lines[] MultipleLines = tables[tableNo].Lines;

            // A table must have at least two lines, and must differ from one already generated,
            // before a region is created.
            if (MultipleLines.Length <= 1 || AGLTableInstance.IsSameTable(MultipleLines))
            {
                return;
            }

            Viewer.AddTableRegion(true, false, false, AGLTableInstance.IsAGLRunningInnerMethods);

            AGLTableInstance.GenerateAGLTable(tables, MultipleLines, tableNo);

            // When the table's lines overlap another table's, no success or error message is
            // raised.
            if (!AGLTableInstance.TabularLinesOverlap(tableNo))
            {
                NewTableOutputMessage(tableNo, false);
            }
        }

        /// <summary>
        /// this function will generate table(s) region in the file
        /// </summary>
        /// <returns>total table(s) in the file</returns>
        public int GenerateAGLTableCollectionDataRegions()
        {
            var tabularTables = 0;
            HandleGettingJsonFile();
            PdfTableDoc tableResult = AGLTableInstance.TableJsonResult;

            if ((tableResult?.tables) != null)
            {
                AGLTableInstance.TabularLines = AGLTableInstance.InitilizeTabularLinesDictionary(tableResult, AGLTableInstance.TabularLines);
                tabularTables = tableResult.tables.Length;

                // A cancel takes effect between tables; the table in progress finishes first.
                for (var tableNo = 0; tableNo < tabularTables && !AGLTableInstance.CancelRequested; tableNo++)
                {
                    HandleAGLTableGeneration(tableResult.tables, tableNo);
                    // Per-table counters and line lists are reset after every table, so counts
                    // from one table never carry into the next.
                    AGLTableInstance.TotalRecords = 0;
                    AGLTableInstance.PositiveLines.Clear();
                    AGLTableInstance.NegativeLines.Clear();
                }
            }
            else
            {
                return -1;
            }
            return tabularTables;
        }

        /// <summary>
        /// this function will get JSON file after normal processing
        /// </summary>
        public void HandleGettingJsonFile()
        {
            try
            {   //handles json file 
                RaiseProgressEvent(Strings.AutoLayoutOnStartMessage);
                RaiseProgressEvent(Strings.AutoLayoutPopUpTableCreationMessage);
                // No temp source file means no table extraction. TableJsonResult then stays as it
                // was, usually null, which makes the caller return -1.
                if (File.Exists(Viewer.Report.TempSourceFilePath))
                {
                    AGLTableInstance.StartAGLTableGeneration(Viewer.Report.TempSourceFilePath, Lines, Token);
                }
            }
            catch (Exception err)
            {
                RaiseErrorEvent(err.Message);
                // Exceptions are reported and recorded for later error reporting, not rethrown.
                // The run continues.
                AutoLayoutCreateErrors.ErrorType = "Table";
                AutoLayoutCreateErrors.OtherExceptionMessage = err.Message;
            }
        }

        /// <summary>
        /// Creates the NameValue region for New, Table selection and Update table selection.
        /// </summary>
        public void GenerateAGLNameValueDataRegions(int tabularTables, bool update)
        {
            // reset all the variable with UI
            AGLNameValueInstance.ReSetNameValueParameter(Lines, AGLTableInstance.TabularLines, Viewer.Report.Options.RemoveBlankLines, Lines[Lines.Length - 2].IsPageBreak, Lines.Length - 1);

            RaiseProgressEvent(Strings.AutoLayoutPopUpEntityCreationMessage);

            var lines = GetAGLNameValueLines();
            if (lines?.lines == null || AGLNameValueInstance.CancelRequested)
                return;

            if (lines is PdfEntityDoc line)
            {
                GenerateNameValueFromLines(line, tabularTables, update);

                // Check if the last non tabular line index was not inside a region
                if (AGLNameValueInstance.NonTabularLineIndex.Count > 0)
                    FinalDataRegionOfNameValue();
            }
        }

        /// <summary>
        /// This function extracts out the all nonTabular line within a pdf document and stores it in a PdfEntityDoc, used for generating DataRegion.
        /// </summary>
        /// <returns>a Pdf entitydoc</returns>
        public PdfEntityDoc GetAGLNameValueLines()
        {
            // If reading fails, an empty document comes back. Its null lines collection stops the
            // name-value pass.
            PdfEntityDoc lines = new();
            try
            {
                lines = AGLNameValueInstance.GetAGLNameValueJSONFile(Viewer.FilePath, Token);
            }
            catch (Exception err)
            {
                RaiseErrorEvent(err.Message);
                AutoLayoutCreateErrors.ErrorType = "NameValue";
                AutoLayoutCreateErrors.OtherExceptionMessage = err.Message;
            }
            return lines;
        }


        /// <summary>
        /// This function generates agl NameValue FieldName's from the non Tabular lines in the region
        /// </summary>
        private void GenerateNameValueFromLines(PdfEntityDoc line, int noOfTabularTables, bool update)
        {
            var tableRegionLine = 0;
            var isNameEntityStartRegion = false;
            // startLineNo is the first entity line's number, or 0 when there are none.
            // ExtractKeyThatFollowsPreviousLine can move it forward.
            var startLineNo = line.lines.Count() > 0 ? line.lines[0].lineNo : 0;

            for (int lineNo = 0; lineNo < AGLNameValueInstance.NonTabularLineIndex.Count && !AGLNameValueInstance.CancelRequested; lineNo++)
            {
                if (!isNameEntityStartRegion)
                {
                    // The first region is opened lazily, on the first loop pass, so an empty
                    // NonTabularLineIndex creates no region.
                    AddStartNameValueRegion(out isNameEntityStartRegion, noOfTabularTables);
                }

                var lineindex = AGLNameValueInstance.NonTabularLineIndex[lineNo];

                if (!string.IsNullOrWhiteSpace(Lines[lineindex].Text) && !AGLNameValueInstance.NameValueDataRegionPatternLines.Contains(AGLNameValueInstance.GetPatternText(Lines[lineindex].Text)))
                {
                    // Entity lines are matched by loop position lineNo, not by the report line
                    // index in lineindex.
                    var NameValueLine = line.lines.Where(d => d.lineNo == lineNo).FirstOrDefault();

                    if (NameValueLine is not null)
                    {
                        foreach (var input in NameValueLine.entities)
                        {
                            tableRegionLine = GenerateNameValueFromLine(noOfTabularTables, tableRegionLine, NameValueLine.lineNo, startLineNo, update, input.value);
                        }
                    }
                    else
                    {
                        var keyValue = AGLNameValueInstance.ExtractKeyThatFollowsPreviousLine(Lines[AGLNameValueInstance.NonTabularLineIndex[lineNo]].Text, lineNo, ref startLineNo);

                        if (keyValue != string.Empty)
                            tableRegionLine = GenerateNameValueFromLine(noOfTabularTables, tableRegionLine, lineNo, startLineNo, update, keyValue);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(Lines[lineindex].Text) && Viewer.Report.CurrentLayout.LineCount >= 1)
                {
                    // Skip multi-line key
                    lineNo += Viewer.Report.CurrentLayout.LineCount - 1;
                }
            }
        }

        /// <summary>
        /// This function adds a new nonTabular DataRegion for each set of name entity which appear on a page without a tabular region and is its first time appearing.
        /// </summary>
        public void AddStartNameValueRegion(out bool isNameEntityStartRegion, int noOfTabularTables)
        {
            Viewer.AddTableRegion(false, false, false, AGLTableInstance.IsAGLRunningInnerMethods);
            // Name-value region numbers continue after the table numbers. For example, with 3
            // tables and TableNo 1, the region number is 4.
            Viewer.Report.CurrentLayout.autoLayoutFields.RegionNumber = AGLNameValueInstance.TableNo + noOfTabularTables;
            isNameEntityStartRegion = true;
        }

        /// <summary>
        /// helper function to create the nameValue datRegion creation.
        /// </summary>
        /// <returns>current lineNumber</returns>
        private int GenerateNameValueFromLine(int tabularTables, int tableRegionLine, int lineNo, int startLineNo, bool update, string keyValue)
        {
            //Create a NameValue DataRegion when a tabular line is not reached.
            tableRegionLine = CreateNameValueDataRegion(tableRegionLine, lineNo, startLineNo, update);

            //Sets the pattern text for the NameValue DataRegion
            AGLRegionInfo regionInfo = new AGLRegionInfo(AGLNameValueInstance.GetPatternText(Lines[AGLNameValueInstance.NonTabularLineIndex[lineNo]].Text), AGLNameValueInstance.TableNo + tabularTables, AGLNameValueInstance.NonTabularLineIndex[lineNo]);
            Viewer.SetPatternText(regionInfo);

            //Adds Fields to a NameEntity Region
            var patternText = Lines[AGLNameValueInstance.NonTabularLineIndex[lineNo]].Text;

            //Sets the field name count of the NameEntity
            var fieldCount = AGLNameValueInstance.SetFieldRangesInformation(startLineNo, tableRegionLine, keyValue, lineNo, patternText);

            // For example, a key with 2 value fields occupies 3 lines.
            Viewer.Report.CurrentLayout.LineCount = fieldCount + 1; //+ 1 for the currentLine which is a key

            return tableRegionLine;
        }

        public int CreateNameValueDataRegion(int tableRegionLine, int lineNo, int startLineNO, bool Update)
        {
            // Only checked while TableNo has not gone past the highest table key and the line lies
            // before the current page's break line. BreakLinePages must have an entry at index
            // Pages.
            if (AGLTableInstance.TabularLines.Keys.Count != 0 && AGLNameValueInstance.TableNo <= AGLTableInstance.TabularLines.Keys.Max() && AGLNameValueInstance.NonTabularLineIndex[lineNo] < AGLNameValueInstance.BreakLinePages[AGLNameValueInstance.Pages])
            {
                tableRegionLine = CreateNameValueDataRegionAfterTable(lineNo, startLineNO, Update, tableRegionLine);
            }

            // A line exactly on the page break matches neither branch and keeps the current
            // region.
            if (AGLNameValueInstance.NonTabularLineIndex[lineNo] > AGLNameValueInstance.BreakLinePages[AGLNameValueInstance.Pages])
            {
                tableRegionLine = CreateNameValueDataRegionBeforeTable(lineNo, startLineNO, Update, tableRegionLine);
            }
            return tableRegionLine;
        }

        public int CreateNameValueDataRegionAfterTable(int lineNo, int startLineNo, bool update, int tableRegionLine)
        {
            var lineIndex = AGLNameValueInstance.NonTabularLineIndex[lineNo];
            var linesCount = Lines.Length;
            var minimumTableLine = AGLTableInstance.TabularLines[AGLNameValueInstance.TableNo].Any() ? AGLTableInstance.TabularLines[AGLNameValueInstance.TableNo].Min() : 0;
            
            // A minimum table line of 0 counts as "no table", so a table starting on line 0 never
            // triggers this split.
            if (lineIndex > minimumTableLine && minimumTableLine != 0)
            {
                AGLNameValueInstance.AddNameValueFields(Viewer.Report, Viewer.Report.CurrentLayout, Lines, false);

                if (!update)
                    IsNameValueDataRegionRepeat();
                    
                Viewer.AddTableRegion(false, false, false, AGLTableInstance.IsAGLRunningInnerMethods);
                // The line offset is taken relative to startLineNo, minus one line per page break
                // passed. For example, index 40, start 10 and 2 pages give 28.
                tableRegionLine = AGLNameValueInstance.NonTabularLineIndex[lineNo] - startLineNo - AGLNameValueInstance.Pages;

                // Records the pattern so later lines with the same pattern are skipped instead of
                // opening another region.
                AGLNameValueInstance.NameValueDataRegionPatternLines.Add(AGLNameValueInstance.GetPatternText(Lines[lineIndex].Text));
            }
            return tableRegionLine;
        }

        public int CreateNameValueDataRegionBeforeTable(int lineNo, int startLineNo, bool update, int tableRegionLine)
        {
            var lineIndex = AGLNameValueInstance.NonTabularLineIndex[lineNo];

            AGLNameValueInstance.AddNameValueFields(Viewer.Report, Viewer.Report.CurrentLayout, Lines, true);

            if (!update)
                IsNameValueDataRegionRepeat();

            Viewer.AddTableRegion(false, false, false, AGLTableInstance.IsAGLRunningInnerMethods);
            tableRegionLine = AGLNameValueInstance.NonTabularLineIndex[lineNo] - startLineNo - AGLNameValueInstance.Pages;
            AGLNameValueInstance.NameValueDataRegionPatternLines.Add(AGLNameValueInstance.GetPatternText(Lines[lineIndex].Text));

            return tableRegionLine;
        }

        /// <summary>
        /// If the last non tabular line index was not inside a region, identify and set pattern then generates fields and increments the region number and line
        /// </summary>
        public void FinalDataRegionOfNameValue()
        {
            AGLNameValueInstance.AddTableEnitityDataField(AGLNameValueInstance.Ranges, Viewer.Report, Viewer.Report.CurrentLayout, Lines);
            IsNameValueDataRegionRepeat();
        }

        /// <summary>
        /// This function checks whether the created entity region has fields, a pattern and ranges and is not repeated; otherwise it deletes the region.
        /// </summary>
        /// <returns>true if the entity region was deleted</returns>
        public bool IsNameValueDataRegionRepeat()
        {
            var startingLineNumber = Viewer.Report.CurrentLayout.LineCount + Viewer.Report.CurrentLayout.autoLayoutFields.StartingLineNumber;
            var fieldsCount = Viewer.Report.CurrentLayout.autoLayoutFields.StartingLineNumber + 1;

            // A region is deleted when it is empty, has no pattern text, matches no lines, or
            // duplicates an existing region.
            if (Viewer.Report.CurrentLayout.IsEmpty() == true || string.IsNullOrWhiteSpace(((LinePattern)Viewer.Report.CurrentLayout.Pattern).PatternText) || Viewer.Report.GetLayoutRanges(Viewer.Report.CurrentLayout, Lines, true).Count == 0 || AGLNameValueInstance.IsDuplicate(Viewer.Report.CurrentLayout))
            {
                Viewer.Report.DeleteAGLRegion(Viewer.Report.CurrentLayout, AGLNameValueInstance.IsAGLRunningInnerMethods);
            }
            else
            {
                RaiseProgressEvent(string.Format(Strings.AutoLayoutsuccessfulEntityCreationMessage, Viewer.Report.CurrentLayout.Name, fieldsCount, startingLineNumber, Viewer.Report.CurrentLayout.Fields.Count));
                // A kept region moves the current layout back to its parent, so the next
                // AddTableRegion creates a sibling rather than a child.
                Viewer.Report.CurrentLayout = Layout = Viewer.Report.CurrentLayout.Parent as ReportLayout;
                return false;
            }
            return true;
        }

        // Selection Generation.
        public ReportLayout GenerateSelectionAGLTable(bool regionLayoutExist, ReportLayout before, int startLine, int endLine)
        {
            // Same cloning as GenerateAGL. Only tables are generated, inside the
            // startLine..endLine area.
            var tempReport = XmlConverter.CloneWithXmlSerialization(Viewer.Report);
            tempReport.CurrentLayout = Viewer.Report.CurrentLayout;
            Viewer.Report = tempReport;

            GenerateAGLSelectionTableLayout(regionLayoutExist, before, startLine, endLine);

            return tempReport.ReportLayout;
        }

        public void GenerateAGLSelectionTableLayout(bool regionLayoutExist, ReportLayout before, int startLine, int endLine)
        {
            Viewer.Report.SuppressTransaction = true;
            Stopwatch stopwatch = new();
            stopwatch.Start();

            Viewer.Report.SuppressTransaction = true;

            AGLTableInstance.AGLTableReInitilization(Lines);
            AGLTableInstance.SetAreaOfAGLTableExtraction(startLine, endLine);

            GenerateAGLTableCollectionDataRegions();
            if (AGLTableInstance.CancelRequested)
            {
                AGLTableInstance.RevertChanges(regionLayoutExist, before);
            }
            else if (AGLTableInstance.TabularLines.Keys.Contains(0) && AGLTableInstance.TabularLines[0].Count == 0)
                RaiseErrorEvent(Strings.AutoLayoutSelectionTableError, false);

            stopwatch.Stop();
            var ts = stopwatch.Elapsed;
            RaiseHighlightedEvent(string.Format(Strings.AutoLayoutTotalTime, ts.Minutes, ts.Seconds, ts.Milliseconds), true);
            Viewer.Report.SuppressTransaction = false;
        }

        // Update Region
        public void ResetUpdateLayout()
        {
            // reset the lines and HeaderSpan.
            AGLTableInstance.SetCurrentLayout();

            AGLTableInstance.AGLTableReInitilization(Lines);
        }

        public void HandleAGLTableHeaderSpanUpdation(ReportLayout before, int headerSpanOver, string name)
        {
            // Optimizations. 
            AGLTableInstance.IsAGLRunningInnerMethods = true;
            // Set here directly because InitializeAglOptions is not called on this path.
            Viewer.Report.SuppressTransaction = true;

            // Raise Update TableMessage.
            RaiseWarningEvent(string.Format(Strings.AutoLayoutHeaderSpanUpdated, name), false);

            AGLTableInstance.PositiveLines.Clear();
            AGLTableInstance.NegativeLines.Clear();

            UpdateAGLTableRecords();

            // Updating the fields names and removing the temp string from name.
            AGLTableInstance.FieldNameUpdation();

            // Turning off the optimizations
            AGLTableInstance.IsAGLRunningInnerMethods = false;
            Viewer.Report.SuppressTransaction = false;
            AGLTableInstance.TotalRecords = 0;
        }
        /// <summary>
        /// This function updates the current layout records in update if the user has updated the boundaries.
        /// </summary>
        public void UpdateAGLTableRecords()
        {
            if (AGLTableInstance.TableJsonResult == null)
            {
                // A table result is fetched lazily only when none is cached from an earlier run.
                AGLTableInstance.TableJsonResult = AGLTableInstance.GetAGLTableJsonResult(Viewer.FilePath, Token);
            }

            if (AGLTableInstance.TableJsonResult != null)
            {
                var tableResult = AGLTableInstance.TableJsonResult;

                if (tableResult != null)
                {
                    // Initilizeing Data.
                    AGLTableInstance.Lines = Lines;

                    AGLTableInstance.TabularLines = AGLTableInstance.InitilizeTabularLinesDictionary(tableResult, AGLTableInstance.TabularLines);

                    // The current layout's RegionNumber is used as the index into tables, so it
                    // must refer to a table region.
                    TableParameter tableParameter = new TableParameter(tableResult.tables[Viewer.Report.CurrentLayout.autoLayoutFields.RegionNumber].Lines, tableResult.tables, Viewer.Report.CurrentLayout.autoLayoutFields.RegionNumber, Viewer.Report.CurrentLayout.autoLayoutFields.HeaderSpanOver, true);

                    //  Generate Table
                    AGLTableInstance.GenerateTable(tableParameter);

                    NewTableOutputMessage(tableParameter.TableNo, tableParameter.IsUpdate);
                    // Called after the message, because the message reads TabularLines,
                    // FieldsCount and TotalRecords.
                    AGLTableInstance.ReInitilize();
                }
            }
        }
    }
}
