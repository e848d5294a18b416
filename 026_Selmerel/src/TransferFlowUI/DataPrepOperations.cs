/*
 * Exposes MCP tools for the active data prep document: reading and replacing its ATL script,
 * selecting and previewing commands, running the flow, profiling preview data, and browsing shared
 * connections and table metadata. Each tool method catches its own exceptions and turns them into
 * an error response through BuildErrorResponse, returning an already completed task. Lookups of
 * the document window, editor manager and command controller go through DataPrepOperationsHelper,
 * so every call acts on whichever data prep document is current at that moment. Some tools call
 * others: ReplaceAtlScriptInDocument calls PreviewAtlScript, which calls UpdateCommandSelection;
 * GetDataStatistics calls UpdateCommandSelection and GetCurrentPreviewedCommandInfo. Failures in
 * those inner calls come back as response objects, not exceptions.
 */
using System.ComponentModel.DataAnnotations;
using System.Text;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Parsers.Atl;
using Selmerel.QueryEditor;
using Selmerel.TransferControls.Data_Preview;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.WindowsControls;
using RequiredAttribute = System.ComponentModel.DataAnnotations.RequiredAttribute;

namespace Selmerel.TransferFlowUI;

public class DataPrepOperations : McpServiceBase, IDataPrepMcpOperations
{
    public Guid ClientId { get; set; }
    
    public override string Category => "Dataprep";
    
    public override string ServiceName => "DataprepActionOperations";
    
    [McpTool(true)]
    public Task<McpToolResponse> ReplaceAtlScriptInDocument(
        [Required] 
        string updatedAtlScript)
    {
        try
        {
            var docWindow = DataPrepOperationsHelper.GetCurrentDataPrepDocumentWindow();
            var atlEditorManager = DataPrepOperationsHelper.GetAtlEditorManagerForCurrentDocument();
            // The text from before the change is kept so both failure paths below can put it back
            // into the editor.
            var originalAtlScript = atlEditorManager.Editor.Text;

            // Replaces the editor text and compiles it; the errors are read back from the same
            // manager right after.
            DataPrepOperationsHelper.UpdateScriptAndCompile(atlEditorManager, updatedAtlScript);
            var (errorCount, errorText) = DataPrepOperationsHelper.GetCompilationErrors(atlEditorManager);

            // On compile errors the original script is restored and recompiled before throwing, so
            // the editor keeps a compilable script. The outer catch turns the exception into the
            // error response.
            if (errorCount > 0)
            {
                var errorMessage = $"ATL script update failed due to compilation errors:\n" 
                                   + string.Join("\n", errorText);
                DataPrepOperationsHelper.UpdateScriptAndCompile(atlEditorManager, originalAtlScript);
                throw new CPException(errorMessage);
            }
            
            try
            {
                // PreviewAtlScript returns a completed task, so .Result does not wait here.
                // Because that method catches its own exceptions, a failed preview shows up as a
                // non-blank ErrorMessage, which is rethrown here so the catch below can roll back.
                var previewResponse = PreviewAtlScript().Result;
                if (!string.IsNullOrWhiteSpace(previewResponse.ErrorMessage))
                {
                    throw new CPException(previewResponse.ErrorMessage!);
                }
            }
            catch 
            {
                // Rollback for any preview failure: restore the original script, request a new
                // asynchronous preview of it at Information log level, then rethrow so the outer
                // catch reports the original error.
                DataPrepOperationsHelper.UpdateScriptAndCompile(atlEditorManager, originalAtlScript);
                docWindow.PerformAsyncScriptPreview(Transfer.LogLevelType.Information);
                throw;
            }
            
            // Reached only after compile and preview both succeeded. The null-conditional skips
            // the panel switch when the window has no main panel.
            docWindow.DataPrepMainPanel?.SwitchPanelToScriptPanel(true);
            
            return Task.FromResult(BuildSuccessResponse("ATL script updated and compiled successfully.\n Note: Preview request for the updated script is sent to the server."));
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
    }
    
    [McpTool(true)]
    public Task<McpToolResponse> PreviewAtlScript(
        int? commandIndex = null)
    {
        try
        {
            var docWindow = DataPrepOperationsHelper.GetCurrentDataPrepDocumentWindow();
            if (docWindow.AtlCommandEditorController != null)
            {
                // With no index the last command is chosen; for example, 5 commands give 4. With
                // an empty list this gives -1, which UpdateCommandSelection treats as clearing the
                // selection.
                var commandIndexToSelect = commandIndex ?? docWindow.AtlCommandEditorController.UICommandList.Count()-1;
                UpdateCommandSelection(commandIndexToSelect);
            }
            
            // AtlResult is read only after RunPreviewSync returns, so the message and grid checked
            // below are read after this preview call.
            DataPrepOperationsHelper.RunPreviewSync(docWindow);
            var resultsControl = docWindow.AtlResult;
            var gridMessage = resultsControl.GridTextMessage;
            
            // A non-blank grid text message counts as a failed preview and becomes an error
            // response.
            if (!string.IsNullOrWhiteSpace(gridMessage))
            {
                throw new CPException("Atl Script preview has failed due to following error: " + gridMessage);
            }
            
            var datagrid = resultsControl?.Grid;
            // The property pattern matches a null grid, zero rows or zero columns. All three give
            // a success response saying there were no results, not an error.
            if (datagrid is not { Items.Count: > 0, Columns.Count: > 0 })
            {
                return Task.FromResult(BuildSuccessResponse("ATL script preview ran successfully for the selected command. However command didn't generate any results."));
            }
            
            return Task.FromResult(BuildSuccessResponse("ATL script preview ran successfully for the selected command."));
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
    }

    [McpTool(true)]
    public Task<McpToolResponse> RunDataprepFlow()
    {
        try
        {
            var docWindow = DataPrepOperationsHelper.GetCurrentDataPrepDocumentWindow();
            var atlController = DataPrepOperationsHelper.GetAtlEditorControllerForCurrentDocument(docWindow);
            
            // An empty command list is rejected before anything is submitted.
            if (atlController.UICommandList.Count == 0)
            {
                throw new CPException("The ATL script is empty. Execution required valid data prep commands before execution. " +
                                      "Ask the user to add valid data prep commands before execting the dataprep flow.");
            }
            
            // RunTestFlow submits the document; the success text reports only that it was sent,
            // not that the job finished.
            docWindow.PreviewManager?.RunTestFlow();
            var successMessage = $"Document: {docWindow.Name} was successfully sent to the job execution service.";
            return Task.FromResult(BuildSuccessResponse(successMessage));
        }
        catch (Exception e)
        {
            // Unlike the other tools, the caught exception is wrapped in a new CPException with a
            // prefix and the original as inner exception.
            var errorMessage = "An error occurred while running the data prep flow: " + e.Message;
            return Task.FromResult(BuildErrorResponse(new CPException(errorMessage, e)));
        }
    }

    [McpTool(true)]
    public Task<McpToolResponse> GetCurrentAtlScript()
    {
        try
        {
            var docWindow = DataPrepOperationsHelper.GetCurrentDataPrepDocumentWindow();
            var atlEditorManager = DataPrepOperationsHelper.GetAtlEditorManagerForCurrentDocument();
            
            // Null path, title or script text become empty strings, so the response always carries
            // all three labelled sections. The window's Text is reported as the file name.
            var filePath = docWindow.FilePath ?? string.Empty;
            var fileName = docWindow.Text ?? string.Empty;
            var currentAtlScript = atlEditorManager.Editor.Text ?? string.Empty;
            
            var responseMessage = $"File Path: {filePath}\nFile Name: {fileName}\n\nCurrent ATL Script:\n{currentAtlScript}";
            return Task.FromResult(BuildSuccessResponse(responseMessage));
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
    }

    [McpTool(true)]
    public Task<McpToolResponse> GetMetaInformationForDataset(
        [Required] 
        string datasetName,
        
        int? commandIndex = null)
    {
        try
        {
            var atlController = DataPrepOperationsHelper.GetAtlEditorControllerForCurrentDocument();
            var commandList = atlController.UICommandList;
            
            DataPrepUICommandInfo? selectedCommand;
            
            if (!commandIndex.HasValue)
            {
                // No command specified, use last command
                selectedCommand = commandList.LastOrDefault();
            }
            else
            {
                // Specific command index provided, use that command
                if (commandIndex < 0 || commandIndex >= commandList.Count)
                {
                    // Valid indices run from 0 to Count - 1; for example, 3 commands accept 0, 1
                    // or 2.
                    throw new CPException($"Invalid command index: {commandIndex}. Please provide an index between 0 and {commandList.Count - 1}.");
                }
                selectedCommand = commandList[commandIndex.Value];
            }
            
            // Null here only when no index was given and the command list is empty.
            if (selectedCommand == null)
            {
                throw new CPException("No commands found in the ATL script.");
            }
            // Dataset names are matched ignoring case, and the first match wins. A null
            // NamedDatasets collection is treated the same as a missing name.
            var dataset = selectedCommand.NamedDatasets?.FirstOrDefault(d => string.Equals(d.Name, datasetName, StringComparison.OrdinalIgnoreCase));

            if (dataset == null)
            {
                // When no index was passed, the message reports the last index that was actually
                // searched.
                throw new CPException($"Dataset '{datasetName}' was not found at command index: {commandIndex ?? commandList.Count - 1} in the Script.");
            }

            var result = DescribeDataset(dataset);
            return Task.FromResult(BuildSuccessResponse(result));
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }

        // Formats one line per element as two spaces, the name and its data type. Cast throws if
        // an element is not an IMetaElement, and the enclosing catch reports that as an error.
        string DescribeDataset(AtlDatasetInfo dataset)
        {
            var fieldInfo = $"Object Name: {dataset.Name}\n" +
                            $"Fields:\n{string.Join("\n", dataset.Elements.Cast<IMetaElement>().Select(a =>
                                $"  {a.Name} (DataType: {a.DataType})"))}";
            return fieldInfo;
        }
    }
    

    [McpTool(true)]
    public Task<McpToolResponse> GetSelectedCommandInformation()
    {
        try
        {
            var atlController = DataPrepOperationsHelper.GetAtlEditorControllerForCurrentDocument();
            // Current is the controller's current command; null means nothing is selected and is
            // reported as an error.
            var selectedCommand = atlController.Current;

            if (selectedCommand == null)
            {
                throw new CPException("No Command is currently selected.");
            }

            var responseMessage = $"Index: {selectedCommand.CommandIndex}, CommandText: {selectedCommand.CommandText}";
            return Task.FromResult(BuildSuccessResponse(responseMessage));
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
    }
    
    [McpTool(true)]
    public Task<McpToolResponse> UpdateCommandSelection(
        
        [Required]
        int index)
    {
        try
        {
            var atlController = DataPrepOperationsHelper.GetAtlEditorControllerForCurrentDocument();
            var commandList = atlController.UICommandList;
            
            // Allow -1 to clear selection
            if (index == -1)
            {
                // Clears the IsSelected flag on every command. This branch does not assign
                // Current.
                commandList.ForEach(i => i.IsSelected = false);
                return Task.FromResult(BuildSuccessResponse("Selection cleared successfully."));
            }
            
            // Any negative index other than -1, and any index at or past Count, is rejected.
            if (index < 0 || index >= commandList.Count)
            {
                throw new CPException($"Invalid command index: {index}. Please provide an index between 0 and {commandList.Count - 1}, or -1 to clear the selection.");
            }

            var selectedCommand = commandList[index];
            // Selection is made by assigning the controller's Current; the response echoes that
            // command's own CommandIndex and text.
            atlController.Current = selectedCommand;

            var responseMessage = $"Command with Index: {selectedCommand.CommandIndex} & CommandText: {selectedCommand.CommandText} was successfully selected.";
            return Task.FromResult(BuildSuccessResponse(responseMessage));
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
    }

    [McpTool(true)]
    public Task<McpToolResponse> ListAvailableDataSources()
    {
        try
        {
            // Unlike the other tools, this one runs the helper's precondition check explicitly
            // before reading shared items.
            DataPrepOperationsHelper.ValidatePreConditions();
            var sharedConnectionsProvider = DataPrepOperationsHelper.GetSharedItemsProvider();
            
            var atlSharedItems = sharedConnectionsProvider.AtlItems.ToArray();
            // Builds a count header, then one relative file path per line. Each line starts with a
            // single space because the separator is a newline plus a space.
            var metadataMessage = $"Atl Shared Sources (TotalCount: {atlSharedItems.Count()}):\n " + 
                                  $"{string.Join("\n ", atlSharedItems.Select(i => i.RelativeFilePath))}";
            
            // Cloud connections are left out; only the relative file paths of the remaining shared
            // connections are listed.
            var databaseItems = sharedConnectionsProvider
                .GetSharedConnectionsExceptCloudConnections()
                .Select(connection => connection.RelativeFilePath)
                .ToArray();
            metadataMessage += $"\nShared Database Connections (TotalCount: {databaseItems.Count()}):\n " + string.Join("\n ", databaseItems);
            
            return Task.FromResult(BuildSuccessResponse(metadataMessage));
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
    }

    [McpTool(true)]
    public Task<McpToolResponse> GetTableNamesForDatabaseConnection(
        [Required]
        string relativeConnectionName)
    {
        try
        {
            var sharedItemsProvider = DataPrepOperationsHelper.GetSharedItemsProvider();
            var db = DataPrepOperationsHelper.GetDbInfoForConnection(relativeConnectionName, sharedItemsProvider);
            // Uses each table's SchemaTableName, sorted with the default string comparer.
            var tableNames = db.GetProvider().GetTables(db).Select(dbTable => dbTable.SchemaTableName).OrderBy(name => name).ToList();

            // The first name follows the header's newline and the rest are joined with newline
            // plus tab. For example, [a, b] gives "Table Names (TotalCount: 2):\na\n\tb", so only
            // later names are tab-indented.
            var result = $"Table Names (TotalCount: {tableNames.Count}):\n" + string.Join("\n\t", tableNames);
            return Task.FromResult(BuildSuccessResponse(result));
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
    }

    [McpTool(true)]
    public Task<McpToolResponse> GetTableMetadataForDatabaseTable(
        [Required]
        string relativeConnectionName, 
        [Required]
        string tableName)
    {
        try
        {
            var sharedItemsProvider = DataPrepOperationsHelper.GetSharedItemsProvider();
            var db = DataPrepOperationsHelper.GetDbInfoForConnection(relativeConnectionName, sharedItemsProvider);

            // Only objects of type Table are searched, matched on FullName ignoring case; the
            // first match is used.
            var table = db.GetProvider()
                .GetTableObjects(db, TableObjectTypes.Table)
                .FirstOrDefault(t => string.Equals(t.FullName, tableName, StringComparison.OrdinalIgnoreCase));

            if (table == null)
            {
                throw new CPException($"Table '{tableName}' was not found in connection '{relativeConnectionName}'. Always use full Table Name for exact matching.");
            }

            // The field metadata is built from the connection's relative path together with the
            // matched table object.
            var metaInformation = new Transfer.AtlSourceMetaProvider(sharedItemsProvider).GetDbTableMetaByRelativePath(relativeConnectionName, table);
            var result = DescribeDataset(metaInformation);
            
            return Task.FromResult(BuildSuccessResponse(result));
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
        
        // Same output format as the dataset description in GetMetaInformationForDataset, but over
        // any IMetaObject.
        string DescribeDataset(IMetaObject metaObject)
        {
            var fieldInfo = $"Object Name: {metaObject.Name}\n" +
                            $"Fields:\n{string.Join("\n", metaObject.Elements.Cast<IMetaElement>().Select(a =>
                                $"  {a.Name} (DataType: {a.DataType})"))}";
            return fieldInfo;
        }
    }
    
    [McpTool(true)]
    public Task<McpToolResponse> GetDataStatistics(int commandIndex = -1)
    {
        try
        {
            var docWindow = DataPrepOperationsHelper.GetCurrentDataPrepDocumentWindow();
            var datagrid = docWindow.AtlResult;
            var stats = new StringBuilder();

            // Update command selection and run preview if commandIndex is specified
            if (commandIndex != -1)
            {
                // Selects the command first and then previews synchronously, so the grid read
                // below holds that command's output.
                UpdateCommandSelection(commandIndex);
                DataPrepOperationsHelper.RunPreviewSync(docWindow);
            }
        
            stats.AppendLine("Data Analysis Results:\n\t");
            // The returned task is already complete. ser.Result is the response and its Result is
            // the previewed-command text placed at the top of the report.
            var ser = GetCurrentPreviewedCommandInfo();
            var resultString = ser.Result.Result?.ToString();
            stats.AppendLine($"{resultString}");

            var gridMessage = datagrid.GridTextMessage;

            if (!string.IsNullOrWhiteSpace(gridMessage))
            {
                throw new CPException("Atl Script preview has failed due to following error: " + gridMessage);
            }

            // Without rows and columns the report ends early with a list of possible reasons.
            // Validation and column profiling are skipped, and the response still reports success.
            if (datagrid?.Grid is not { Items.Count: > 0, Columns.Count: > 0 })
            {
                stats.AppendLine("Status: No data available after preview.\n" +
                                "Possible reasons:\n" +
                                "- Empty source data\n" +
                                "- Filtering conditions removing all rows\n" +
                                "- Command execution error\n" +
                                "- Preview failed to complete\n");
                return Task.FromResult(new McpToolResponse { Success = true, Result = stats.ToString() });
            }

            // Check for validation errors
            try
            {
                // A failure while reading validation errors is written into the report instead of
                // stopping the statistics.
                var (errorCount, errorDescription) = datagrid.Grid.GetValidationErrors();
                if (errorCount > 0)
                {
                    stats.AppendLine($"\nDataset Validation Errors: Found {errorCount} error(s):\n{errorDescription}");
                }
                else
                {
                    stats.AppendLine("\nDataset Validation: No validation errors found.");
                }
            }
            catch (Exception ex)
            {
                stats.AppendLine($"\nDataset Validation: Unable to check for errors - {ex.Message}");
            }

            var visualizationBrowser = docWindow.VisualizationBrowser?.VisualizationControl;
            // A missing visualization control fails the whole tool, and the text gathered so far
            // is dropped in favour of the error response.
            if (visualizationBrowser == null)
            {
                throw new CPException("No visualization control found.");
            }

            // Only columns whose header is a GridUICreationFilter are counted, matching the
            // columns profiled in the loop below.
            stats.AppendLine($"\n\tTotal Columns: {datagrid.Grid.Columns.Count(c => c.Header is GridUICreationFilter)}")
                .AppendLine($"\tTotal Rows: {datagrid.Grid.Items.Count}")
                .AppendLine("\n\tColumn-wise Statistics:");

            foreach (var column in datagrid.Grid.Columns)
            {
                try
                {
                    if (column.Header is GridUICreationFilter colInfo)
                    {
                        stats.AppendLine($"\nColumnName: {colInfo.NamesAndDataType.Name}\n\t");
                        // The profile is read right after VisualizeColumn for this column, so the
                        // loop depends on that call updating the visualization control before the
                        // type check below.
                        datagrid.Grid.VisualizeColumn(column, true);
                        if (visualizationBrowser.DataPrepVisualization is DataPrepFieldVisualization fieldVisualization)
                        {
                            stats.AppendLine(fieldVisualization.GetProfileParametersString());
                        }
                        else
                        {
                            stats.AppendLine("Unable to retrieve statistics for this column");
                        }
                        
                    }
                }
                catch (Exception ex)
                {
                    // An error on one column is written into the report and the loop continues
                    // with the next column.
                    stats.AppendLine($"Unable to generate statistics: {ex.Message}");
                }
            }

            // The response is built directly with Success set, in the same way as the early return
            // above.
            return Task.FromResult(new McpToolResponse 
            { 
                Success = true, 
                Result = stats.ToString() 
            });
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
    }

    [McpTool(true)]
    public Task<McpToolResponse> GetCurrentPreviewedCommandInfo()
    {
        try
        {
            var docWindow = DataPrepOperationsHelper.GetCurrentDataPrepDocumentWindow();
            // This is null both when the window has no preview manager and when nothing is
            // previewed; either case returns the "No data" text as a success.
            var currentPreviewedInfo = docWindow.PreviewManager?.CurrentPreviewCommand;
            
            // A previewed command with no dataset is reported with the name "Unknown".
            var responseMessage = currentPreviewedInfo == null 
                ? "No data is currently previewed." 
                : string.Join("\n", new[] {
                    "Currently Previewed Data:",
                    $"CommandIndex: {currentPreviewedInfo.CommandIndex}",
                    $"CommandText: {currentPreviewedInfo.CommandText}",
                    $"DatasetName: {currentPreviewedInfo.Dataset?.Name ?? "Unknown"}"
                });
            
            return Task.FromResult(new McpToolResponse { Success = true, Result = responseMessage });
        }
        catch (Exception e)
        {
            return Task.FromResult(BuildErrorResponse(e));
        }
    }
}
