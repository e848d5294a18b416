/*
 * Exposes IDE actions as MCP tools that an AI client can call: an error popup, modal dialogs whose
 * result is written onto a named property of an action in an open workflow, a file picker that
 * returns the chosen path, step-by-step undo or redo on the selected workflow, and a snapshot of
 * the open documents. Every tool runs synchronously and hands back an already completed task, so
 * any modal dialog has closed before the caller gets a response. Bad arguments, a user cancel and
 * any thrown exception all come back as error responses rather than exceptions. The class holds no
 * state between calls; each tool reads the IDE manager singleton or the client context afresh.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Workflow;
using Selmerel.Persistence;
using Selmerel.Transfer;
using System.Linq;
using Selmerel.BaseControls;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.TransferFlowUI.AI.MCP
{
    /// <summary>
    /// The tool methods share no fields. Each one builds its own dialog or query and returns
    /// through the base class's BuildSuccessResponse or BuildErrorResponse.
    /// </summary>
    public class MCPUtilitiesClient : Selmerel.DataTransfer.McpServiceBase, Selmerel.Transfer.IMcpUtilitiesClient
    {
        public Guid ClientId { get; set; }
        /// <summary>
        /// The two overrides differ in letter case, so anything that keys on one of them will not
        /// match the other.
        /// </summary>
        public override string ServiceName => "McpUtilitiesClient";
        public override string Category => "MCPUtilitiesClient";

        /// <summary>
        /// Shows an error message to the user via popups from IDE
        /// </summary>
        /// <param name="message">The error message to display</param>
        /// <param name="caption">The title/caption of the error dialog</param>
        [McpTool(true, false)]
        public Task<McpToolResponse> ShowErrorToUser(string message, string caption)
        {
            // Both arguments are checked before any UI is shown, and the message is checked first.
            // When both are empty, only the message error is reported.
            try
            {
                if (string.IsNullOrEmpty(message))
                    return Task.FromResult(BuildErrorResponse("Message cannot be null or empty."));

                if (string.IsNullOrEmpty(caption))
                    return Task.FromResult(BuildErrorResponse("Caption cannot be null or empty."));

                InfoBoxWPF.ShowError(message, caption, false);

                // The success text repeats the caller's message, so the client can see exactly
                // what was shown.
                return Task.FromResult(BuildSuccessResponse($"Error message displayed successfully: {message}"));
            }
            catch (Exception ex)
            {
                // Whatever the popup call throws is turned into an error response, so a UI failure
                // never reaches the MCP caller as an exception.
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Shows a database connection form to the user
        /// </summary>
        /// <param name="actionName">The name of the action to set database info on (e.g., "Open Database")</param>
        /// <param name="workflowPath">The path/name of the workflow document</param>
        /// <param name="propertyName">The name of the property to set the database info on</param>
        [McpTool(true, false)]
        public Task<McpToolResponse> ShowDatabaseInfoForm(string actionName, string workflowPath, string propertyName)
        {
            // All three names are checked before the dialog opens, so a call with a missing
            // argument never interrupts the user.
            try
            {
                if (string.IsNullOrEmpty(actionName))
                    return Task.FromResult(BuildErrorResponse("ActionName cannot be null or empty."));

                if (string.IsNullOrEmpty(workflowPath))
                    return Task.FromResult(BuildErrorResponse("WorkflowPath cannot be null or empty."));

                if (string.IsNullOrEmpty(propertyName))
                    return Task.FromResult(BuildErrorResponse("PropertyName cannot be null or empty."));

                // The dialog is shown before the workflow document and action are looked up. A
                // wrong path or action name is therefore reported only after the user has filled
                // in and confirmed the form, and the entered data is then discarded.
                var formConnect = GetDbConnectionUi();
                if (formConnect.ShowDialog() != true)
                {
                    return Task.FromResult(BuildErrorResponse("User cancelled the database info form."));
                }

                // The value written to the action is whatever the form holds in CurrentInstance
                // after the user confirms. GetDbConnectionUi seeds it with a fresh DataSource.
                var dbInfo = formConnect.CurrentInstance.DatabaseInfo;

                // Find the workflow document
                var workflowDoc = IdeManager.Instance.GetDocuments(null, false)
                    .OfType<DocumentWindowWorkflow2Wpf>()
                    .FirstOrDefault(d => d.WorkflowDocument?.Name == workflowPath)?.WorkflowDocument;

                // Workflow windows are matched on the document's Name using exact, case-sensitive
                // equality, and the first match wins. Open windows of other types are skipped, so
                // a workflow shown in a different window class is reported as not found.
                if (workflowDoc == null)
                    return Task.FromResult(BuildErrorResponse($"No workflow document found at path: {workflowPath}"));

                // Find the action in the workflow
                var action = workflowDoc.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
                // Unlike the workflow name, the action name is compared without regard to case.
                // For example, "open database" matches an action named "Open Database", and the
                // first matching action in document order is used.
                if (action == null)
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' not found in workflow"));

                var itemData = action.ItemData;

                // The target is resolved by reflection on the runtime type of the action's item
                // data. A null ItemData makes GetType throw, and the outer catch turns that into
                // an error response.
                var itemType = itemData.GetType();
                var property = itemType.GetProperty(propertyName);
                // The property type must be exactly DatabaseInfo. A property declared as object or
                // as a subtype is rejected even though it could hold the value. GetProperty
                // matches the name case-sensitively.
                if (property == null || property.PropertyType != typeof(DatabaseInfo))
                    return Task.FromResult(BuildErrorResponse($"Property '{propertyName}' not found or is not of type DatabaseInfo"));

                // Execute within a document transaction for undo/redo support
                var transaction = new FlowDocumentTransaction();
                // The value is assigned before observers are notified, so anything reacting to the
                // notification already sees the new connection info. The transaction only carries
                // the description passed along with that notification.
                transaction.Description = $"Set database info for {actionName}";
                property.SetValue(itemData, dbInfo);
                workflowDoc.NotifyObservers(transaction);

                return Task.FromResult(BuildSuccessResponse($"Database info set successfully on action '{actionName}' property '{propertyName}'"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Builds a new connection dialog for each call, with a fresh DataSource as its working
        /// instance. Data entered in one call therefore never carries over into the next. Providers
        /// are limited to the client's repository database providers, and the form asks for a
        /// database name and shows the schema.
        /// </summary>
        private FormConnectionCollWPF GetDbConnectionUi()
        {
            return new FormConnectionCollWPF()
            {
                DataProviderTypeFilter = JaldaLinContext.Client.DbProviders.GetRepositoryDbProviders().ToList(),
                MruTag = DefaultManager.ConnectionMru,
                AskForDatabaseName = true,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                CurrentInstance = new DataSource(),
                ShowSchema = true
            };
        }

        /// <summary>
        /// Shows the Selmerel file browser dialog and returns the selected file path
        /// </summary>
        [McpTool(true, false)]
        public Task<McpToolResponse> ShowFileBrowserDialog()
        {
            try
            {
                // The resource catalog context is read before the feature flag is checked, so it
                // is fetched even when the call is about to be rejected.
                var fileContext = JaldaLinContext.Client.ResourceCatalogContext;
                
                // When the Selmerel file browser is turned off, the tool fails at once instead of
                // falling back to another picker.
                if (!JaldaLinContext.Client.UseSelmerelFileBrowser)
                {
                    return Task.FromResult(BuildErrorResponse("Selmerel File Browser is not enabled."));
                }

                // The picker offers only the file types registered with the IDE and browses within
                // the client's resource catalog context.
                var filePicker = new FormFilePathBrowserControlWPF
                {
                    FileContext = fileContext,
                    FilePathBrowserControl = { FileTypes = IdeManager.Instance.RegisteredFileTypes },
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
                };

                string[] filePaths = null;

                // Only a confirmed dialog fills the array, and it always holds exactly one entry.
                // The later length check therefore passes whenever the user confirmed.
                if (filePicker.ShowDialog() == true)
                {
                    filePaths = new[] { filePicker.FilePathString };
                }

                if (filePaths != null && filePaths.Length > 0)
                {
                    // The path is returned exactly as the control reports it. It is not checked
                    // here for being empty or for existing.
                    return Task.FromResult(BuildSuccessResponse(filePaths[0]));
                }
                else
                {
                    // Closing or cancelling the picker is reported as an error, so the caller can
                    // tell "no file chosen" apart from a real path.
                    return Task.FromResult(BuildErrorResponse("User cancelled file selection."));
                }
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Shows a web connection dialog to the user
        /// </summary>
        /// <param name="actionName">The name of the action to set web connection info on (e.g., "Read PDF", "Read Word")</param>
        /// <param name="workflowPath">The path/name of the workflow document</param>
        /// <param name="propertyName">The name of the property to set the web connection info on</param>
        [McpTool(true, false)]
        public Task<McpToolResponse> ShowWebConnectionDialog(string actionName, string workflowPath, string propertyName)
        {
            // Validation matches ShowDatabaseInfoForm: all three names must be non-empty before
            // any dialog opens.
            try
            {
                if (string.IsNullOrEmpty(actionName))
                    return Task.FromResult(BuildErrorResponse("ActionName cannot be null or empty."));

                if (string.IsNullOrEmpty(workflowPath))
                    return Task.FromResult(BuildErrorResponse("WorkflowPath cannot be null or empty."));

                if (string.IsNullOrEmpty(propertyName))
                    return Task.FromResult(BuildErrorResponse("PropertyName cannot be null or empty."));

                // Each call starts from a new WebConnectInfo. The dialog fills this instance, and
                // it is later assigned to the action's property.
                var formWebConnect = new FormWebConnectionWPF
                {
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                    CurrentInstance = new Selmerel.Core.WebConnectInfo()
                };

                // The call is treated as cancelled unless both the return value of ShowDialog and
                // the window's DialogResult are true.
                if (formWebConnect.ShowDialog() != true || formWebConnect.DialogResult != true)
                {
                    return Task.FromResult(BuildErrorResponse("User cancelled web connection dialog."));
                }

                var webConnectInfo = formWebConnect.CurrentInstance;

                // Find the workflow document
                var workflowDoc = IdeManager.Instance.GetDocuments(null, false)
                    .OfType<DocumentWindowWorkflow2Wpf>()
                    .FirstOrDefault(d => d.WorkflowDocument?.Name == workflowPath)?.WorkflowDocument;

                // The document lookup follows the same rules as the database tool: exact,
                // case-sensitive match on Name, first window wins, and the lookup happens only
                // after the user has confirmed the dialog.
                if (workflowDoc == null)
                    return Task.FromResult(BuildErrorResponse($"No workflow document found at path: {workflowPath}"));

                // Find the action in the workflow
                var action = workflowDoc.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
                if (action == null)
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' not found in workflow"));

                // The action name matched the case-insensitive lookup above. The property is then
                // resolved by reflection on the runtime type of its item data, and a null item
                // data ends in the catch.
                var itemData = action.ItemData;

                var itemType = itemData.GetType();
                var property = itemType.GetProperty(propertyName);
                // Only a property whose declared type is exactly WebConnectInfo is accepted. Name
                // matching is case-sensitive.
                if (property == null || property.PropertyType != typeof(Selmerel.Core.WebConnectInfo))
                    return Task.FromResult(BuildErrorResponse($"Property '{propertyName}' not found or is not of type WebConnectInfo"));

                // Execute within a document transaction for undo/redo support
                var transaction = new FlowDocumentTransaction();
                transaction.Description = $"Set web connection info for {actionName}";
                // The value is set first and observers are notified afterwards with the described
                // transaction, so they observe the updated property.
                property.SetValue(itemData, webConnectInfo);
                workflowDoc.NotifyObservers(transaction);

                return Task.FromResult(BuildSuccessResponse($"Web connection info set successfully on action '{actionName}' property '{propertyName}'"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Undoes multiple diagram changes in the current workflow document
        /// </summary>
        /// <param name="count">The number of undo operations to perform</param>
        [McpTool(true, false)]
        public Task<McpToolResponse> UndoMultipleDiagramChanges(int count)
        {
            try
            {
                // Zero and negative counts are rejected before anything is touched.
                if (count <= 0)
                    return Task.FromResult(BuildErrorResponse("Count must be greater than 0."));

                // This tool acts on the selected document, not on a named path. Any window
                // deriving from DocumentWindowWorkflowBaseWpf qualifies, and a missing IDE manager
                // also ends here as "no active document".
                var activeDoc = IdeManager.Instance?.SelectedDocument as DocumentWindowWorkflowBaseWpf;
                if (activeDoc == null)
                    return Task.FromResult(BuildErrorResponse("No active workflow document found."));

                var workflowDoc = activeDoc.WorkflowDocument;
                if (workflowDoc == null)
                    return Task.FromResult(BuildErrorResponse("No workflow document available."));

                var undoResults = new List<object>();
                int successfulUndos = 0;
                int failedUndos = 0;

                // Undo runs one step at a time so each step gets its own result entry, and the
                // loop stops at the first failure. For example, a count of 5 with 3 steps
                // available gives 3 successes, then a fourth entry marked Failed with failedUndos
                // = 1 and four detail entries.
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        // Check if there are actions to undo
                        if (!workflowDoc.UndoManager.CanUndo)
                        {
                            undoResults.Add(new { undoNumber = i + 1, result = "Failed", message = "No more actions available to undo" });
                            failedUndos++;
                            break;
                        }

                        workflowDoc.UndoManager.Undo(1);
                        undoResults.Add(new { undoNumber = i + 1, result = "Success" });
                        successfulUndos++;
                    }
                    catch (Exception undoEx)
                    {
                        undoResults.Add(new { undoNumber = i + 1, result = "Failed", message = undoEx.Message });
                        failedUndos++;
                        break;
                    }
                }

                var response = new
                {
                    requestedUndos = count,
                    successfulUndos = successfulUndos,
                    failedUndos = failedUndos,
                    details = undoResults.ToArray()
                };

                // The reply is a success response even when some or all steps failed. The caller
                // must compare successfulUndos with requestedUndos to see the real outcome.
                return Task.FromResult(BuildSuccessResponse(response));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Redoes multiple diagram changes in the current workflow document
        /// </summary>
        /// <param name="count">The number of redo operations to perform</param>
        [McpTool(true, false)]
        public Task<McpToolResponse> RedoMultipleDiagramChanges(int count)
        {
            try
            {
                // As with undo, a count of zero or less is refused before any document is looked
                // up.
                if (count <= 0)
                    return Task.FromResult(BuildErrorResponse("Count must be greater than 0."));

                // The target is the selected workflow window. No document path is taken, so redo
                // always applies to whatever the user currently has focused.
                var activeDoc = IdeManager.Instance?.SelectedDocument as DocumentWindowWorkflowBaseWpf;
                if (activeDoc == null)
                    return Task.FromResult(BuildErrorResponse("No active workflow document found."));

                var workflowDoc = activeDoc.WorkflowDocument;
                if (workflowDoc == null)
                    return Task.FromResult(BuildErrorResponse("No workflow document available."));

                var redoResults = new List<object>();
                int successfulRedos = 0;
                int failedRedos = 0;

                // Redo mirrors the undo loop. Steps are applied singly, the loop stops at the
                // first step that cannot run or throws, and the failure is recorded as the last
                // detail entry.
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        // Check if there are actions to redo
                        if (!workflowDoc.UndoManager.CanRedo)
                        {
                            redoResults.Add(new { redoNumber = i + 1, result = "Failed", message = "No more actions available to redo" });
                            failedRedos++;
                            break;
                        }

                        workflowDoc.UndoManager.Redo(1);
                        redoResults.Add(new { redoNumber = i + 1, result = "Success" });
                        successfulRedos++;
                    }
                    catch (Exception redoEx)
                    {
                        redoResults.Add(new { redoNumber = i + 1, result = "Failed", message = redoEx.Message });
                        failedRedos++;
                        break;
                    }
                }

                var response = new
                {
                    requestedRedos = count,
                    successfulRedos = successfulRedos,
                    failedRedos = failedRedos,
                    details = redoResults.ToArray()
                };

                // Like the undo tool, this always reports success at the top level, and partial
                // completion shows up only in the counts and details.
                return Task.FromResult(BuildSuccessResponse(response));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Gets information about active documents and their context
        /// </summary>
        [McpTool(true, false)]
        public Task<McpToolResponse> GetClientActiveDocumentsContext()
        {
            try
            {
                // The projection is a deferred LINQ query and is not materialized here. Each open
                // document contributes its parent window's file name and type when the response is
                // enumerated.
                var activeDocuments = Selmerel.IDE.IdeManager.Instance.ActiveDocuments.Select(a => new
                {
                    fileName = a.ParentDocumentWindow.FileName,
                    fileType = a.ParentDocumentWindow.FileType
                });

                // A missing selected document and a null description both fall back to the "No
                // active document" text.
                string selectedDocumentContext = Selmerel.IDE.IdeManager.Instance.SelectedDocument?.GetDescription(null) ?? "No active document";

                var response = new
                {
                    activeDocuments = activeDocuments,
                    selectedDocumentContext = selectedDocumentContext
                };

                return Task.FromResult(BuildSuccessResponse(response));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

    }
}
