/*
 * Compiles the script from the document window's editor and either previews it into the result
 * grid or starts it as a transfer job. A preview takes the script from GetCompiledScript and
 * passes it to PerformPreview, which runs on a new thread or on the caller's thread.
 * PerformPreview checks the compile messages, builds a dataflow and fetches preview rows. It can
 * filter those rows by log level before updating the grid and the visualization. Completion and
 * errors are sent to the UI thread through the grid control. A static helper builds a one-function
 * test dataflow, feeds it the document's script as constants and returns its complete preview as a
 * DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.AtlEditor;
using Selmerel.WindowsControls.Sql_Editor;
using Selmerel.Parser;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;

namespace Selmerel.TransferFlowUI.Atl;

public class AtlPreviewManager
{
    /// <summary>
    /// A count of zero from the editor control means no limit; PerformPreviewCommand turns it into
    /// int.MaxValue.
    /// </summary>
    private int SourceRecordCount => DocumentWindowDataprep.AtlControl.SourceCount;
    private DocumentWindowDataprepWPF DocumentWindowDataprep { get; }

    private AtlResultGridControlWPF AtlResultGridControl => DocumentWindowDataprep.AtlResultGridControl;
    private AtlResultsControlWPF AtlResultsControl => DocumentWindowDataprep.AtlResult;
    private EditorDocument EditorDocument => (EditorDocument)DocumentWindowDataprep.Editor.Document;
    /// <summary>
    /// Set only after a dataflow has been built successfully, to the UI command at the index of the
    /// script's last command; otherwise it keeps the previous value.
    /// </summary>
    public DataPrepUICommandInfo CurrentPreviewCommand { get; private set; }

    public AtlPreviewManager(DocumentWindowDataprepWPF documentWindowDataprep)
    {
        DocumentWindowDataprep = documentWindowDataprep;
    }

    /// <summary>
    /// Gets the Atl Script info of the Atl Editor of the DataPrepDocument.
    /// </summary>
    /// <param name="compileFullScript">If full script needs to compiled, not compile the selected region of the script.</param>
    /// <returns>The Atl script.</returns>
    private AtlScriptInfo GetCompiledScript(DependencyTracker tracker, bool compileFullScript = false)
    {
        // When the open file is a shared item of the project archive, its relative path is pushed
        // onto the tracker before the AtlScriptInfo is created from it.
        var archive = JaldaLinContext.ProjectController.GetArchive();
        var editor = DocumentWindowDataprep.Editor as AtlEditorWPF;
        string filePath = DocumentWindowDataprep.FilePath ;
        var projectFolderPath = SharedItemsManager.GetProjectRootDirectory(archive);

        if (!string.IsNullOrEmpty(filePath) && archive.AtlSharedItemsProvider.TryGetValueByRelativePath(filePath.GetFormattedRelativePath(projectFolderPath), out var sharedItem))
        {
            tracker.PushItemByRelativePath(sharedItem.RelativeFilePath);
        }

        // By default only the editor's Query is compiled, while compileFullScript takes the whole
        // Text. If the window's editor is not an AtlEditorWPF, the as-cast gives null and an empty
        // script is compiled.
        var query = !compileFullScript ? editor?.Query : editor?.Text;
        query ??= string.Empty;

        return new AtlScriptInfo(new StringReader(query), JaldaLinContext.ProjectController.GetArchive(),
            tracker);
    }

    /// <summary>
    /// Builds the dataprep flow document of the compiled script.
    /// </summary>
    /// <param name="scriptInfo">The compiled Atl script info</param>
    /// <returns>The dataprep flow document of the script.</returns>
    private static DataprepFlowDocument GetDataPrepFlowDocument(AtlScriptInfo scriptInfo)
    {
        return new DataprepFlowDocument(scriptInfo.BuildDataflow(), scriptInfo);
    }


    /// <summary>
    /// Builds an in-memory dataflow that runs the named function with the script text, project path
    /// and document name as inputs. It previews that flow completely and returns the output as a
    /// DataSet. Errors are shown in a message box and then rethrown to the caller.
    /// </summary>
    public static DataSet RunAtlTestQaFunction(string functionName, DataprepDocument document,
        string ProjectPath = "", bool isSave = false)
    {
        try
        {
            var testFlowDocument = new DataflowDocument();
            FlowDocumentItemAction actionFunction = new FlowDocumentItemAction("Function", functionName);

            var testFunctionName = functionName;

            // If no function has this name, the map's Function is set to null.
            var function = JaldaLinContext.Functions.Functions
                .FirstOrDefault(function => function.Name.Equals(testFunctionName));

            ((DataflowItemDataFunctionMap)actionFunction.ItemData).Function = function?.Display;
            testFlowDocument.Actions.Add(actionFunction);

            var testDataDictionary = new Dictionary<string, string>
            {
                { "scriptText", document.Query },
                { "projectPath", ProjectPath },
                { "filePath", document.Name }
            };

            // The function's declared Input elements decide which constants are created; an input
            // named anything other than scriptText, projectPath or filePath makes the dictionary
            // lookup throw KeyNotFoundException.
            var inputList =
                ((DataflowItemDataFunctionMap)actionFunction.ItemData).InboundMeta.Referenced["Input"].Elements
                .OfType<IMetaElement>().ToArray();

            foreach (var input in inputList)
            {
                var name = input.Name;
                var actionConstant = new FlowDocumentItemAction("ConstantValue", name);
                var constantData = ((DataflowItemDataConstantValueMap)actionConstant.ItemData);

                // Empty or whitespace values get neither a constant nor a map; for example, the
                // default ProjectPath of "" leaves the projectPath input unwired.
                if (string.IsNullOrEmpty(testDataDictionary[name]) ||
                    string.IsNullOrWhiteSpace(testDataDictionary[name]))
                {
                    continue;
                }


                constantData.Value = testDataDictionary[name];

                testFlowDocument.Actions.Add(actionConstant);

                // Wires the constant to the function input by dotted names; for example,
                // scriptText.Value goes to the function's Input.scriptText.
                var actionMap = new FlowDocumentItemMap
                {
                    Start = $"{name}.Value",
                    End = $"{testFunctionName}.Input.{name}"
                };
                testFlowDocument.Maps.Add(actionMap);
            }

            var testSinkActionName = "FunctionOutput";

            var actionPassthru = new FlowDocumentItemAction("Passthru2", testSinkActionName);

            // Wait blocks until the asynchronous insert has finished, so the action list is
            // complete before the preview target is chosen from it.
            testFlowDocument.InsertAction(actionPassthru, $"{testFunctionName}.Output", DropAction.InsertAfter).Wait();

            // The preview target is whichever action is last in the list after the insert.
            testFlowDocument.PreviewAction = testFlowDocument.Actions.LastOrDefault();
            // The name is set to a path under the test data folder before the optional Save, which
            // writes to that same path.
            testFlowDocument.Name = FilePath.Combine(JaldaLinContext.Paths.TestData, "QaTestFlow.df");

            if (isSave)
            {
                testFlowDocument.Save(testFlowDocument.Name, null);
            }

            // The engine previews the action chosen above, looked up by name.
            var engine = new DataflowPreviewEngine(testFlowDocument,
                testFlowDocument.PreviewAction?.Name, DataPreviewType.Complete, false);

            var testData = engine.GetViewData().ToDataSet();
            return testData;
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e.Message);
            throw;
        }
    }

    /// <summary>
    /// Executes entire script
    /// </summary>
    public void RunTestFlow()
    {
        try
        {
            // Compiles the full editor text rather than the selection, packs the flow and its
            // dependencies into an archive and starts it; any failure is shown on the results grid
            // instead of being thrown.
            var scriptInfo = GetCompiledScript(
                new DependencyTracker(JaldaLinContext.ProjectController.GetProjectContext().SharedItemsProvider), true);
            var flowDocument = GetDataPrepFlowDocument(scriptInfo);
            var archive = LorlaviaArchive.BuildArchiveForFlowAndDependencies(DocumentWindowDataprep.FileName,
                flowDocument);

            TransferStarter.Start(flowDocument, DocumentWindowDataprep.FileName, archive);
        }
        catch (Exception e)
        {
            AtlResultsControl.ShowErrorMessageOnGrid(new ErrorInfo { Message = e.Message });
        }
    }

    /// <summary>
    /// Executes the script.
    /// </summary>
    public void ExecuteScript()
    {
        // flowDocument stays null unless the dependents are not accessible; in that case the flow
        // is loaded from the file on disk and handed to the archive builder.
        FlowDocument flowDocument = null;

        if (!LorlaviaArchive.DependentsAreAccessible(DocumentWindowDataprep.FilePath))
        {
            flowDocument = FlowDocument.Load(DocumentWindowDataprep.FilePath, JaldaLinContext.ProjectController.GetProjectContext());
        }

        var archive =
            LorlaviaArchive.BuildArchiveForFlowAndDependencies(DocumentWindowDataprep.FileName, flowDocument);

        // Starts the saved file locally, synchronously and with monitoring, whereas RunTestFlow
        // starts a flow compiled from the editor text.
        TransferStarter.Start(new JobStartContext
        {
            PushdownOption = PushdownOption.LocalOnly,
            FilePath = DocumentWindowDataprep.FilePath,
            ArchiveBytes = archive,
            IsSynchronousStart = true,
            IsMonitor = true
        });
    }

    /// <summary>
    /// Factory method calls performPreviewCommand
    /// </summary>
    private void PerformPreview(AtlScriptInfo scriptInfo, LogLevelType type = LogLevelType.NoFilter)
    {

        // Runs on the same thread as the rest of the preview, which is a background thread when
        // the call comes through PerformPreviewAsync.
        AtlResultGridControl.BeforeCommandStart();
        PerformPreviewCommand(scriptInfo, type);
    }

    /// <summary>
    /// it Performs Preview for the script.
    /// </summary>
    private void PerformPreviewCommand(AtlScriptInfo scriptInfo, LogLevelType type = LogLevelType.NoFilter)
    {
        try
        {
            // Blanks the visualization first, so an early return or an error does not leave the
            // previous result on screen.
            DocumentWindowDataprep.VisualizationBrowser?.VisualizationControl.InitiateBlankBrowser();
            var script = scriptInfo.Script;

            AtlResultGridControl.RaisePreviewStarted();

            // Only the first compile message is reported, and the preview stops before any
            // dataflow is built.
            if (scriptInfo.Messages.HasErrors)
            {
                var exception = new AtlException(scriptInfo.Messages.Select(item => item.Message).First());

                RaiseErrorOnPreview(exception);
                return;
            }

            var hasCommands = script.Commands.Any();

            // A script with no commands completes with the defaults: empty text and zero rows.
            if (!hasCommands)
            {
                RaisePreviewCompleted();
                return;
            }

            // For example, a SourceCount of 500 passes 500 to the grid, while 0 passes
            // int.MaxValue.
            var recordCount = SourceRecordCount == 0 ? int.MaxValue : SourceRecordCount;

            var dataflow = scriptInfo.BuildDataflow("", JaldaLinContext.Client?.ClientSessionGuid);

            // Some errors, such as unrecognized function names or type errors, won't be evident until buildDataflow is called.
            if (scriptInfo.Messages.HasErrors)
            {
                var exception = new AtlException(scriptInfo.Messages.Select(item => item.Message).First());

                RaiseErrorOnPreview(exception);
                return;
            }

            // The grid needs the dataflow and the record count set before GetPreviewData fetches
            // rows.
            AtlResultGridControl.SetDataflowAndRecordCountForPreview(dataflow, recordCount);
            SetCurrentPreviewedCommand(scriptInfo);
            var previewData = AtlResultGridControl.GetPreviewData();

            // The filter methods overwrite rows on this same AObject instead of copying it.
            if (type != LogLevelType.NoFilter)
                previewData = FilterRecordsAccordingToLogType(previewData, type);
            UpdateControlsData(previewData);

            // The row count reported is the count after filtering; a null rows list becomes 0
            // through GetValueOrDefault.
            RaisePreviewCompleted(script.Text, previewData.rows?.Count, dataset: previewData.ToDataSet());
        }
        catch (Exception exception)
        {
            // Any exception, including one from building or filtering, ends up as an error on the
            // grid instead of escaping the thread.
            RaiseErrorOnPreview(exception);
        }
    }

    private void SetCurrentPreviewedCommand(AtlScriptInfo scriptInfo)
    {
        // Maps the script's last command to the UI command at the same index; for example, three
        // script commands pick commandList[2]. If there are fewer UI commands than script
        // commands, CurrentPreviewCommand keeps its old value.
        var commandList = DocumentWindowDataprep.AtlCommandEditorController?.UICommandList?.ToArray();

        if (commandList != null && scriptInfo.Script.Commands.Count > 0 &&
            commandList.Length >= scriptInfo.Script.Commands.Count)
        {

            var lastCommand = commandList[scriptInfo.Script.Commands.Count - 1];
            if(lastCommand != null)
               CurrentPreviewCommand = lastCommand;
        }
    }

    /// <summary>
    /// Send response back to called for preview completion.
    /// </summary>
    private void RaisePreviewCompleted(string text = "", int? rows = 0, ErrorInfo error = null, DataSet dataset = null)
    {
        // Only a null text falls back to the editor's text; the default empty string is passed
        // through unchanged.
        var scriptText = text != null ? text : EditorDocument.Text;
        var rowsAffected = rows.GetValueOrDefault();

        void action()
        {
            AtlResultGridControl.RaisePreviewCompleted(scriptText, rowsAffected, error, dataset);
        }

        // This may be called on the preview thread, so the grid is updated through its UI-thread
        // invoke.
        AtlResultGridControl.InvokeOnUiThreadIfRequired(action);
    }

    /// <summary>
    /// Raises an Error when an exception is thrown.
    /// </summary>
    private void RaiseErrorOnPreview(Exception exception)
    {
        // Errors always report zero rows, together with the editor's full text, which is read
        // inside the UI-thread action.
        Action<string,int,Exception> errorAction = AtlResultGridControl.RaiseErrorOnPreview;

        AtlResultGridControl.InvokeOnUiThreadIfRequired(() =>
        {
            errorAction(EditorDocument.Text, 0 , exception);
        });
    }

    private AObject FilterRecordsAccordingToLogType(AObject previewData,LogLevelType type)
    {

        // Callers skip NoFilter, and any value other than the four listed cases throws.
        switch (type)
        {
            case LogLevelType.Error:
                previewData = GetErroneousRecords(previewData);
                break;
            case LogLevelType.Warnings:
                previewData = GetWarningRecords(previewData);
                break;
            case LogLevelType.ErrorsAndWarnings:
                previewData = GetErrorAndWarningRecords(previewData);
                break;
            case LogLevelType.Success:
                previewData = GetValidRecords(previewData);
                break;
            default:
                throw new Core.Versioning.Git.InvalidArgumentException(null, "Select valid type");
               
        }

        return previewData;
    }

    private AObject GetWarningRecords(AObject previewData)
    {
        // Severities are compared as strings with the enum's description, so a row is kept only
        // when one of its messages matches that text exactly.
        previewData.rows = previewData.rows.Where(row => row.HasMessages && row.messages.Any(m => m.severity.Equals(LogMessageType.Warning.GetDescription()))).ToList();
        return previewData;
    }

    private AObject GetValidRecords(AObject previewData)
    {
        // A row with any message, whatever its severity, is left out.
        previewData.rows = previewData.rows.Where(row => !row.HasMessages).ToList();
        return previewData;
    }

    private AObject GetErrorAndWarningRecords(AObject previewData)
    {
        previewData.rows = previewData.rows.Where(row => row.HasMessages && row.messages.Any(m => m.severity.Equals(LogMessageType.Error.GetDescription()) || m.severity.Equals(LogMessageType.Warning.GetDescription()))).ToList();
        return previewData;
    }
    private AObject GetErroneousRecords(AObject previewData)
    {
        previewData.rows = previewData.rows.Where(row => row.HasMessages && row.messages.Any(m => m.severity.Equals(LogMessageType.Error.GetDescription()))).ToList();
        return previewData;
    }

    private void UpdateControlsData(AObject previewData)
    {
        // A null preview skips both the grid update and the visualization.
        if (previewData == null)
            return;

        UpdateGrid(previewData);
        ShowVisualization(previewData);
    }

    private void ShowVisualization(AObject previewData)
    {
        DocumentWindowDataprep.VisualizationBrowser?.ShowVisualization(previewData);
    }

    public void RunAutoPreviewIfNecessary()
    {
        var tracker =
            new DependencyTracker(JaldaLinContext.ProjectController.GetProjectContext().
                SharedItemsProvider);

        // Compiles only the editor's Query, not the full text.
        var scriptInfo = GetCompiledScript(tracker);

        var hasCommands = scriptInfo.HasCommands;

        // Auto preview runs only when compilation produced no messages at all and the script has
        // commands. A script that has commands but also messages does nothing here.
        if (scriptInfo.Messages.Count == 0 && hasCommands)
        {
            PerformPreviewAsync(scriptInfo); 
        }
        else if (!hasCommands)
        {
            // With no commands, an empty-result message is shown and the visualization's HTML path
            // is cleared.
            AtlResultsControl.ShowErrorMessageOnGrid(new ErrorInfo { Message = Localizable.Strings.QueryDidNotGenerateAnyDataRecord });

            DocumentWindowDataprep.VisualizationBrowser.VisualizationControl.PerformSetHTMLFilePath(null);
        }
    }

    /// <summary>
    /// It performs the preview of the ATL.
    /// </summary>
    private void PerformPreviewAsync(AtlScriptInfo script,LogLevelType type = LogLevelType.NoFilter)
    {
        // A new thread per call keeps the UI thread free; results come back through
        // InvokeOnUiThreadIfRequired.
        var thread = new Thread(() => { PerformPreview(script, type); });
        thread.Start();
    }

    /// <summary>
    /// Synchronous Running of Tapping Queries
    /// </summary>
    private void PerformPreviewSync(AtlScriptInfo script,LogLevelType type = LogLevelType.NoFilter)
    {
        // Runs on the caller's thread and blocks it until the preview has finished.
        PerformPreview(script, type);
    }

    /// <summary>
    /// Shows preview from ribbon or toolstrip.
    /// </summary>
    public void RunPreview(LogLevelType type = LogLevelType.NoFilter)
    {
        var scriptInfo = GetCurrentScriptInfo();
        PerformPreviewAsync(scriptInfo, type);
    }

    public void RunPreviewSync(LogLevelType type = LogLevelType.NoFilter)
    {
        var scriptInfo = GetCurrentScriptInfo();
        PerformPreviewSync(scriptInfo, type);
    }

    private AtlScriptInfo GetCurrentScriptInfo()
    {
        var tracker = new DependencyTracker(JaldaLinContext.ProjectController.GetProjectContext().SharedItemsProvider);
        return GetCompiledScript(tracker);
    }

    private void UpdateGrid(AObject previewData)
    {
        // Column data types come from the first row only, so an empty result leaves the column
        // types as they were.
        if (previewData.rows.Count <= 0) return;
        AtlResultsControl.SetDataTypesForColumns(previewData.rows[0]);
    }

    public void RunPreviewIfNoErrorExists()
    {
        // Checks the editor manager's already compiled script, not a fresh compile; if that Script
        // is null, the comparison is false and the preview runs.
        if (DocumentWindowDataprep?.AtlEditorManager.Script?.Messages.HasErrors == true)
            return;

        RunPreview(LogLevelType.NoFilter);
    }
}
