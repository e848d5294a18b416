/*
 * Exposes report-mining editor actions as calls that return an RmAgentServiceResponse, which
 * carries either a success message with data or an error code with a message, instead of throwing.
 * Each public method wraps its work in a try/catch, and most report a failure under the
 * exception's type name. Editor access goes through the injected operations object, which supplies
 * the current report, document window and layout viewer. CreateOrOpenReportModel chains into
 * GetCurrentReportModelState and GetDocumentText. The state is computed from the region tree
 * returned by GetReportModelInfo, using recursive helpers that walk child regions through
 * TraverseRegions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using System.Data;
using MappingType = System.Data.MappingType;

namespace Selmerel.TransferFlowUI
{
    public class ReportModelService
    {
        /// <summary>
        /// Source of the current report, document window and layout viewer, read at call time by
        /// every public method.
        /// </summary>
        private readonly ReportMinerMcpOperations _operations;

        public ReportModelService(ReportMinerMcpOperations operations)
        {
            _operations = operations;
        }

        /// <summary>
        /// Checks run in order: a blank path, then a missing file, then the create or open step
        /// itself, and the first failure is returned unchanged. On success the data pairs the model
        /// state with a numbered preview of the document text.
        /// </summary>
        public RmAgentServiceResponse CreateOrOpenReportModel(string path, bool create)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    return RmAgentServiceResponse.Error("VALIDATION_ERROR", "File path is required.");
                }

                if (!FilePath.FileExists(path))
                {
                    return RmAgentServiceResponse.Error("FILE_NOT_FOUND", $"File not found: {path}");
                }

                // With create true the path is treated as a sample file for a new model; otherwise
                // it must name an existing .rmd model.
                var operationResult = create ? CreateNewReportModel(path) : OpenExistingReportModel(path);
                if (!operationResult.IsSuccess)
                {
                    return operationResult;
                }

                // Get current state after operation
                var stateResponse = GetCurrentReportModelState();
                if (!stateResponse.IsSuccess)
                {
                    return stateResponse;
                }

                // Get document text with line count limited to 200 or less based on document length
                var documentTextResponse = GetDocumentText(Math.Min(200, ((ReportModelStateDescriptor)stateResponse.Data).DocumentLineCount));

                // The text preview requested above is capped at 200 lines, so a 57-line document
                // yields all 57 and a 1,200-line one yields the first 200. Its Data is included
                // whether or not that request succeeded.
                return RmAgentServiceResponse.Success(
                    operationResult.Message,
                    new { OperationResult = stateResponse.Data, DocumentText = documentTextResponse.Data }
                );
            }
            catch (Exception ex)
            {
                // The exception's type name, such as InvalidCastException, becomes the error code.
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to create or open report model: {ex.Message}");
            }
        }

        /// <summary>
        /// Opens a new report-mining document window, points its options and ReportFilePath at the
        /// sample file, and activates it. The cast throws if the IDE returns another window type,
        /// and the caller's catch then reports it.
        /// </summary>
        private RmAgentServiceResponse CreateNewReportModel(string path)
        {
            var options = new ReportOptions
            {
                SampleFilePath = new FilePath(path, true)
            };

            var doc = (DocumentWindowReportMiningWPF)IdeManager.Instance.CreateNewFileDocument("DocumentWindowReportMiningWPF");
            doc.TextReport.Options = options;
            doc.ReportFilePath = options.SampleFilePath.UncPath;
            doc.Activate(true);
            return RmAgentServiceResponse.Success(
                "Report model created successfully from sample file.",
                new { FilePath = path }
            );
        }

        private RmAgentServiceResponse OpenExistingReportModel(string path)
        {
            // Validate file extension
            var extension = System.IO.Path.GetExtension(path);
            // The comparison ignores case, so report.RMD passes while report.txt fails with the
            // found extension quoted in the message.
            if (!".rmd".Equals(extension, StringComparison.OrdinalIgnoreCase))
            {
                return RmAgentServiceResponse.Error(
                    "INVALID_FILE_EXTENSION",
                    $"Invalid file extension: {extension}. Expected '.rmd'."
                );
            }

            var doc = (DocumentWindowReportMiningWPF)IdeManager.Instance.CreateFileDocumentAndOpen(path);
            // A null result counts as failure only when the file is not already open, so reopening
            // an open model still reports success.
            if (doc == null && IdeManager.Instance.GetDocumentIfAlreadyOpen(path) == null)
            {
                return RmAgentServiceResponse.Error(
                    "FILE_OPEN_FAILED",
                    $"Failed to open report model at path: {path}. Please verify the file is a valid report model and is not corrupted."
                );
            }

            return RmAgentServiceResponse.Success(
                "Report model opened successfully.",
                new { FilePath = path }
            );
        }

        /// <summary>
        /// A null, zero or negative count returns every line, and a positive count takes that many
        /// from the top. Each line is prefixed with its 1-based number padded to four digits, so
        /// the third line becomes 0003: text; past 9999 the number simply grows wider.
        /// </summary>
        public RmAgentServiceResponse GetDocumentText(int? numberOfLines)
        {
            try
            {
                var udLayout = _operations.GetUdLayoutViewer();

                if (udLayout?.Lines == null || udLayout.Lines.Length == 0)
                {
                    return RmAgentServiceResponse.Error("NO_DOCUMENT_LOADED", "No document is currently loaded. Please provide a valid sample file to load in editor.");
                }

                var lines = numberOfLines != null && numberOfLines > 0
                    ? udLayout.Lines.Take(numberOfLines.Value)
                    : udLayout.Lines;

                // Prepend line number to each line
                var documentText = string.Join(Environment.NewLine, lines.Select((line, index) => $"{(index + 1):D4}: {line.Text}"));

                // The count reported is the number of lines actually taken, which is smaller than
                // requested when the document is shorter.
                return RmAgentServiceResponse.Success($"Retrieved {lines.Count()} lines of document text", documentText);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to get document text: {ex.Message}");
            }
        }

        public RmAgentServiceResponse GetSelectedText()
        {
            try
            {
                var udLayout = _operations.GetUdLayoutViewer();

                if (udLayout?.Lines == null || udLayout.Lines.Length == 0)
                {
                    return RmAgentServiceResponse.Error("NO_DOCUMENT_LOADED", "No document is currently loaded. Please provide a valid sample file to load in editor.");
                }
                // The selection positions are converted with ToString, so the descriptor holds
                // plain strings.
                var selection = udLayout.ReportViewer.Selection;
                var editorSelectedTextDescriptor = new EditorSelectedTextDescriptor
                {
                    Text = udLayout.ReportViewer.SelectedText,
                    Start = selection.Start.ToString(),
                    End = selection.End.ToString(),
                    LineCount = selection.LineCount
                };

                return RmAgentServiceResponse.Success("Selected text retrieved successfully", editorSelectedTextDescriptor);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to get selected text: {ex.Message}");
            }
        }

        /// <summary>
        /// An explicit path wins, and a blank one falls back to the window's current file path.
        /// Either way the path must end in .rmd, checked without regard to case.
        /// </summary>
        public RmAgentServiceResponse SaveReportModel(string reportModelPath = null)
        {
            try
            {
                var udDocWindow = _operations.GetCurrentDocumentWindow();

                var filePath = reportModelPath;

                if (string.IsNullOrWhiteSpace(filePath))
                {
                    filePath = udDocWindow.FilePath;
                }

                if (string.IsNullOrWhiteSpace(filePath) || !filePath.EndsWith(".rmd", StringComparison.OrdinalIgnoreCase))
                {
                    return RmAgentServiceResponse.Error("SAVE_FAILED", "Please provide a valid report model path with a .rmd extension.");
                }

                // The window is pointed at the new path before saving, so it keeps that path even
                // if Save then returns false.
                udDocWindow.FilePath = filePath;
                var response = udDocWindow.Save();

                if (!response)
                {
                    return RmAgentServiceResponse.Error("SAVE_FAILED", "Failed to save the report model. Please check if the file path is valid and you have write permissions.");
                }
                return RmAgentServiceResponse.Success("Report model saved successfully.", new { Saved = response });
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to save report model: {ex.Message}");
            }
        }

        /// <summary>
        /// Starts the window's preview and then gathers the captured data separately.
        /// GetCapturedData returns its own response, so on a capture failure this call still
        /// reports success, with the nested error response as its data.
        /// </summary>
        public RmAgentServiceResponse PreviewData()
        {
            try
            {
                var udDocWindow = _operations.GetCurrentDocumentWindow();

                udDocWindow.PreviewData();

                // Get the captured data to return to the user
                var attachedData = GetCapturedData();

                return RmAgentServiceResponse.Success("Preview data initiated successfully. Check the preview panel to see the extracted data.", attachedData);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to preview data: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds a dataflow document from the current report and previews its first action in
        /// memory. It returns a dictionary from each root table name to a list of row dictionaries,
        /// with child rows nested inside. Every failure, including a document with no actions or a
        /// null preview result, is reported under the fixed code DATA_CAPTURE_FAILED.
        /// </summary>
        public RmAgentServiceResponse GetCapturedData()
        {
            try
            {
                var dataflowDocument = BuildDocument();

                var previewEngine = new DataflowPreviewEngine(dataflowDocument, dataflowDocument.Actions[0].Name, DataPreviewType.InMemoryPreview, false);

                var dataSet = previewEngine.GetViewData()?.ToDataSet(PreviewColumnOptions.None);

                var tableDictionary = new Dictionary<string, object>();
                // Child tables are skipped here because RowToDictionaryRecursive places each child
                // row under its parent row.
                foreach (DataTable table in dataSet.Tables)
                {
                    // Only include root-level tables (no parent relations)
                    if (table.ParentRelations.Count == 0)
                    {
                        tableDictionary[table.TableName] = table.AsEnumerable()
                            .Select(row => RowToDictionaryRecursive(row, table))
                            .ToList();
                    }
                }

                return RmAgentServiceResponse.Success("Successfully retrieved data captured by the report model", tableDictionary);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error("DATA_CAPTURE_FAILED", $"Failed to retrieve captured data. Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Saves the live report to a temporary .rmd file and builds the dataflow document from
        /// that file. A report without a name is renamed Record on the live document itself before
        /// saving.
        /// </summary>
        private DataflowDocument BuildDocument()
        {
            UdDocument udDocument = _operations.GetCurrentReport();
            string tempFile = TempFileManager.GetTempFileName("RmPrieview", "rmd");
            if (string.IsNullOrWhiteSpace(udDocument.Name))
            {
                udDocument.Name = "Record";
            }
            udDocument.Save(tempFile);
            return udDocument.BuildDocument(tempFile);
        }

        /// <summary>
        /// Keys each visible column by its Caption, skipping hidden columns and the Object Path
        /// column, and a cell with a column error yields the error text instead of its value. Each
        /// child relation then adds an entry keyed by the child table name that holds the converted
        /// child rows, recursing to any depth. ToDictionary throws if two columns share a caption,
        /// and a child table named like a caption replaces that column's entry.
        /// </summary>
        private Dictionary<string, object> RowToDictionaryRecursive(DataRow row, DataTable table)
        {
            var dict = table.Columns.Cast<DataColumn>()
                .Where(col => col.ColumnMapping != MappingType.Hidden && col.ColumnName != "Object Path")
                .ToDictionary(
                    col => col.Caption,
                    col =>
                    {
                        if (row.HasErrors && !string.IsNullOrEmpty(row.GetColumnError(col)))
                        {
                            return row.GetColumnError(col);
                        }

                        object value = row[col];
                        return value ?? DBNull.Value;
                    }
                );

            // Recursively add child relations
            foreach (DataRelation relation in table.ChildRelations)
            {
                var childRows = row.GetChildRows(relation);
                dict[relation.ChildTable.TableName] = childRows
                    .Select(childRow => RowToDictionaryRecursive(childRow, relation.ChildTable))
                    .ToList();
            }

            return dict;
        }

        /// <summary>
        /// Collects the current region path, the sample path, the PDF options and the full region
        /// tree into one descriptor. OCR resolution is turned into a name, and any value other than
        /// Low or Medium reads as High.
        /// </summary>
        public RmAgentServiceResponse GetReportModelInfo()
        {
            try
            {
                UdDocument udDocument = _operations.GetCurrentReport();

                ReportInfoDescriptor reportInfoDescriptor = new ReportInfoDescriptor
                {
                    CurrentRegionPath = ObjectPath.GetPathForObject(udDocument.ReportLayout, udDocument.CurrentLayout).ToString(),
                    Options = new ReportOptionsDescriptor
                    {
                        SampleFilePath = udDocument.Options.SampleFilePath.Path,
                        NeedsOCR = udDocument.Options.PdfOptions.NeedsOCR,
                        OCRResolution = udDocument.Options.PdfOptions.OCRResolution switch
                        {
                            PdfOptions.OCRResolutionType.Low => "Low",
                            PdfOptions.OCRResolutionType.Medium => "Medium",
                            _ => "High"
                        },
                        ScalingFactor = udDocument.Options.PdfOptions.ScalingFactor,
                    },
                    Region = _operations.GetAllRegionsRecursive(udDocument.ReportLayout)
                };
                return RmAgentServiceResponse.Success("Report model information retrieved successfully", reportInfoDescriptor);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to get report model info: {ex.Message}");
            }
        }

        /// <summary>
        /// Edits a copy of the current options made with XmlConverter and hands the whole copy to
        /// EditOptions. Resolution names are matched with case: Low and Medium map to their values,
        /// while low, null or anything else becomes High, so names produced by GetReportModelInfo
        /// round-trip.
        /// </summary>
        public RmAgentServiceResponse EditReportOptions(ReportOptionsDescriptor options)
        {
            try
            {
                UdDocument udDocument = _operations.GetCurrentReport();

                var editOptions = XmlConverter.CloneWithXmlSerialization(udDocument.Options);

                // Set options from the descriptor
                editOptions.SampleFilePath = new FilePath(options.SampleFilePath, true);
                editOptions.PdfOptions.NeedsOCR = options.NeedsOCR;
                editOptions.PdfOptions.ScalingFactor = options.ScalingFactor;
                editOptions.PdfOptions.OCRResolution = options.OCRResolution switch
                {
                    "Low" => PdfOptions.OCRResolutionType.Low,
                    "Medium" => PdfOptions.OCRResolutionType.Medium,
                    _ => PdfOptions.OCRResolutionType.High
                };

                udDocument.EditOptions(editOptions, true);

                // The reply echoes the descriptor as received, not the options read back from the
                // report.
                return RmAgentServiceResponse.Success("Report Options has been updated with the provided values.", new { options });
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to edit report options: {ex.Message}");
            }
        }

        /// <summary>
        /// Success means only that the AI layout call returned without throwing, which is why the
        /// message says it was initiated.
        /// </summary>
        public RmAgentServiceResponse RunAutoGenerateLayout()
        {
            try
            {
                var udDocWindow = _operations.GetCurrentDocumentWindow();
                udDocWindow.AutoGenerateLayoutWithAI();

                return RmAgentServiceResponse.Success("Auto-generate layout initiated successfully. The AI will analyze your document and create a basic report structure.", new { Method = "AutoGenerateLayout" });
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to run auto-generate layout: {ex.Message}");
            }
        }

        /// <summary>
        /// Combines the line count from the layout viewer with the region tree from
        /// GetReportModelInfo to produce counts, a status and suggested next steps. If the info
        /// call failed, its Data is not a ReportInfoDescriptor and that error response is passed
        /// back unchanged. A null viewer is tolerated by the loaded check but fails at the region
        /// path lookup, so the call ends in the catch.
        /// </summary>
        public RmAgentServiceResponse GetCurrentReportModelState()
        {
            try
            {
                var udLayout = _operations.GetUdLayoutViewer();
                var isDocumentLoaded = udLayout?.Lines != null && udLayout.Lines.Length > 0;
                var documentLineCount = isDocumentLoaded ? udLayout.Lines.Length : 0;

                var modelInfoResponse = GetReportModelInfo();
                if (modelInfoResponse.Data is not ReportInfoDescriptor info)
                {
                    return modelInfoResponse;
                }

                var allRegionPaths = _operations.GetAllRegionPathsRecursive(udLayout.Report.ReportLayout);
                var allRegionsCount = allRegionPaths.Length;
                var totalFields = CountFieldsRecursive(info.Region);
                var totalTabularCount = CountCollectionRegionsRecursive(info.Region);
                // Every region path not counted as tabular is counted as key-value, so 5 paths
                // with 2 collection regions give 3.
                var totalKeyValueCount = allRegionsCount - totalTabularCount;

                var modelStatus = DetermineModelStatus(isDocumentLoaded, allRegionsCount, totalFields, info);
                var emptyRegionPaths = GetEmptyRegionsRecursive(info.Region);
                var suggestedActions = GenerateSuggestedActions(isDocumentLoaded, allRegionsCount, totalFields, info);

                var state = new ReportModelStateDescriptor
                {
                    IsDocumentLoaded = isDocumentLoaded,
                    ModelStatus = modelStatus,
                    DocumentLineCount = documentLineCount,
                    TotalRegions = allRegionsCount,
                    TotalFields = totalFields,
                    TabularRegions = totalTabularCount,
                    KeyValueRegions = totalKeyValueCount,
                    EmptyRegionPaths = emptyRegionPaths,
                    AllRegionPaths = allRegionPaths,
                    CurrentRegionPath = info.CurrentRegionPath,
                    ReportOptions = info.Options,
                    SuggestedActions = suggestedActions
                };

                return RmAgentServiceResponse.Success("Report model state retrieved successfully", state);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to get current report model state: {ex.Message}");
            }
        }

        /// <summary>
        /// Adds this region's field count to the totals of all its nested regions, and a null
        /// Fields array counts as zero. For example, a root with 2 fields and children with 3 and
        /// none gives 5.
        /// </summary>
        private int CountFieldsRecursive(ReportRegionDescriptor region)
        {
            if (region == null) return 0;

            var count = region.Fields?.Length ?? 0;

            // Count fields in nested regions recursively
            count += TraverseRegions(region, CountFieldsRecursive, (a, b) => a + b);

            return count;
        }

        /// <summary>
        /// Counts regions at any depth whose IsCollection is not false. The region with path Record
        /// is never counted itself, but its children are.
        /// </summary>
        private int CountCollectionRegionsRecursive(ReportRegionDescriptor region)
        {
            if (region == null) return 0;

            var count = region.IsCollection != false ? 1 : 0;

            // 1. The top-level Record region is always a collection
            // 2. All other tabular regions will report IsCollection = true
            count = region.Path.Equals("Record") ? 0 : count;

            // Count collection regions in nested children recursively
            count += TraverseRegions(region, CountCollectionRegionsRecursive, (a, b) => a + b);

            return count;
        }

        /// <summary>
        /// The checks are ordered and the first match wins: no document, then no regions, then no
        /// fields, then any empty region. A model whose fields all sit in one region while another
        /// region has none is EmptyRegions, not Complete.
        /// </summary>
        private string DetermineModelStatus(bool isDocumentLoaded, int totalRegions, int totalFields, ReportInfoDescriptor reportInfo)
        {
            if (!isDocumentLoaded) return "NoDocument";
            if (totalRegions == 0) return "NoRegions";
            if (totalFields == 0) return "NoFields";

            // Check for empty regions recursively
            if (HasEmptyRegionsRecursive(reportInfo.Region)) return "EmptyRegions";

            if (totalRegions > 0 && totalFields > 0)
                return "Complete";

            return "Incomplete";
        }

        /// <summary>
        /// A region other than Record with no fields is empty, and the method returns true on it
        /// without looking further down. Otherwise it ORs the results of all children, giving false
        /// when there are none.
        /// </summary>
        private bool HasEmptyRegionsRecursive(ReportRegionDescriptor region)
        {
            if (region == null) return false;

            // Empty check for the current region
            if (!region.Path.Equals("Record") && (region.Fields == null || region.Fields.Length == 0))
            {
                return true;
            }

            // Check nested children recursively
            return TraverseRegions(region, HasEmptyRegionsRecursive, (a, b) => a || b);
        }

        /// <summary>
        /// Lists empty region paths in pre-order: the region itself, then its key-value children,
        /// then its tabular children. Unlike HasEmptyRegionsRecursive, it keeps descending below an
        /// empty region, so a fieldless region and its fieldless child are both listed.
        /// </summary>
        private string[] GetEmptyRegionsRecursive(ReportRegionDescriptor region)
        {
            var emptyRegions = new List<string>();

            if (region == null) return emptyRegions.ToArray();

            // Empty check for the current region
            if (!region.Path.Equals("Record") && (region.Fields == null || region.Fields.Length == 0))
            {
                emptyRegions.Add(region.Path);
            }

            // Check nested children recursively
            if (region.NestedKeyValueRegions != null)
            {
                foreach (var nested in region.NestedKeyValueRegions)
                {
                    emptyRegions.AddRange(GetEmptyRegionsRecursive(nested));
                }
            }

            if (region.NestedTabularRegions != null)
            {
                foreach (var nested in region.NestedTabularRegions)
                {
                    emptyRegions.AddRange(GetEmptyRegionsRecursive(nested));
                }
            }

            return emptyRegions.ToArray();
        }

        /// <summary>
        /// Follows the same branch order as DetermineModelStatus, so each status gets its matching
        /// suggestions. Without a document only the load step is suggested, and no other check
        /// runs.
        /// </summary>
        private string[] GenerateSuggestedActions(bool isDocumentLoaded, int totalRegions, int totalFields, ReportInfoDescriptor reportInfo)
        {
            var actions = new List<string>();

            // Scenario-based suggestions
            if (!isDocumentLoaded)
            {
                actions.Add("CreateOrOpenReportModel - Load a sample document to begin");
                return actions.ToArray();
            }

            if (totalRegions == 0)
            {
                actions.Add("GetDocumentText - Analyze the complete document text");
                actions.Add("List all potentail regions and fields.");
                actions.Add("CreateKeyValueRegion - Create regions for blocks containing key-value pairs");
                actions.Add("CreateTabularRegion - Create regions for tables/line items");
            }
            else if (totalFields == 0)
            {
                actions.Add("CreateFields - Add fields to existing regions");
                actions.Add("GetRegionText - Review region content to identify fields");
            }
            else if (HasEmptyRegionsRecursive(reportInfo.Region))
            {
                actions.Add("CreateFields - Add fields to empty regions");
                actions.Add("GetRegionText - Review region content to identify potential fields");
            }
            else if (totalRegions > 0 && totalFields > 0)
            {
                actions.Add("EditRegion - Refine region properties");
                actions.Add("EditField - Refine field properties");
                actions.Add("SaveReportModel - Save your work");
                actions.Add("PreviewData - Test the current extraction");
            }
            return actions.ToArray();
        }

        /// <summary>
        /// Generic method to traverse nested regions and aggregate results
        /// </summary>
        /// <typeparam name="T">The type of result to aggregate</typeparam>
        /// <param name="region">Parent region whose nested regions need to be traversed</param>
        /// <param name="processor">Function to process each region and return aggregated result</param>
        /// <param name="aggregator">Function to combine results from nested regions</param>
        /// <returns>Aggregated result from all regions</returns>
        private T TraverseRegions<T>(ReportRegionDescriptor region, Func<ReportRegionDescriptor, T> processor, Func<T, T, T> aggregator)
        {
            // Applies the processor only to the direct children, key-value regions before tabular
            // ones. Deeper levels are reached because the processors call back into this method.
            // The region passed in must not be null.
            var results = new List<T>();

            if (region.NestedKeyValueRegions != null)
            {
                results.AddRange(region.NestedKeyValueRegions.Select(processor));
            }

            if (region.NestedTabularRegions != null)
            {
                results.AddRange(region.NestedTabularRegions.Select(processor));
            }

            // The result is seeded with default(T), so a region without children yields 0 for
            // counts and false for checks.
            return results.Aggregate(default(T), aggregator);
        }

        /// <summary>
        /// The document and window are fetched before the arguments are checked, so a failure there
        /// takes precedence over the missing-argument codes. The new destination is added at index
        /// ExportTables.Count, after the existing export tables, and is then exported through the
        /// window's browser.
        /// </summary>
        public RmAgentServiceResponse ExportReportModel(string filePath, string exportFormat)
        {
            try
            {
                UdDocument udDocument = _operations.GetCurrentReport();
                var udDocWindow = _operations.GetCurrentDocumentWindow();

                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return RmAgentServiceResponse.Error("MISSING_FILE_PATH", "Export file path is required, Provide a valid export file path");
                }

                if (string.IsNullOrWhiteSpace(exportFormat))
                {
                    return RmAgentServiceResponse.Error("MISSING_EXPORT_FORMAT", "Export format is required, Provide a valid export format (e.g., PDF, Excel)");
                }

                // Only Excel, in any case, selects Excel output. Any other format, such as CSV,
                // produces PDF while the success message still names the format given.
                var exportLayout = CreateExportLayout(udDocument, exportFormat, filePath);
                
                FlowDocumentItemAction destination = udDocument.BuildDestination(filePath, exportLayout, exportLayout.OutputType);
                
                udDocument.AddExportTable(destination, udDocument.ExportTables.Count);

                udDocWindow.ReportMiningBrowser.Export(destination);

                return RmAgentServiceResponse.Success(
                $"Report model exported successfully to {filePath} in {exportFormat} format.",
                new
                {
                    ExportedFilePath = filePath,
                    ExportedFormat = exportFormat
                });
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType()?.Name, $"Failed to export report model: {ex.Message}");
            }
        }

        private UdExportTableLayout CreateExportLayout(UdDocument report, string exportFormat, string filePath)
        {
            UdExportTableLayout layout = report.BuildExportLayout(report.ReportLayout);
            // The layout is built from the report's top layout and named after it with a prefix,
            // so a layout named Invoice gives Export_Invoice.
            layout.Name = "Export_" + report.ReportLayout.Name;
            layout.OutputType = exportFormat.Equals("Excel", StringComparison.OrdinalIgnoreCase) ?
                UdExportOutputType.Excel :
                UdExportOutputType.Pdf;
            layout.FilePath = new FilePath(filePath, true);
            return layout;
        }
    }
}
