/*
 * Exposes MCP tool operations that let an AI client read and edit flow diagrams open in the IDE:
 * adding, renaming, deleting and configuring actions, links and maps, editing action layouts, and
 * creating, opening, verifying and auto-laying-out flows. Most tools first resolve the live
 * FlowDocument through GetDocument, which opens the file and finds its diagram window, then edit
 * that document and call NotifyObservers with a FlowDocumentTransaction. Batch tools handle each
 * request on its own, collecting successes, skips and failures into anonymous response objects
 * with a summary and success rate. Responses built with BuildSuccessResponse(flowPath, ...) also
 * queue an auto layout and attach the flow's verification messages. Private helpers build action
 * property snapshots, layout JSON trees and port trees, and apply or remove layout changes
 * recursively.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager.MCP.Services;
using Selmerel.ServerManager.VectorDb;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControlsWPF;
using FlowLink = Selmerel.Transfer.FlowLink;

namespace Selmerel.TransferFlowUI.AI.MCP.FlowDiagram.Flow;

/// <summary>
/// Holds no document state of its own: tools that take a flow path look the document up again
/// through IdeManager on each call, so they always act on whatever diagram window is currently open
/// for that path.
/// </summary>
public class FlowMcpActionOperations : AiClientContext, IFlowMcpActionOperations
{
    /// <summary>
    /// Used only by SearchFlowActionsAsync for similarity searches; the database connection details
    /// come from Proxy on each call, not from this field.
    /// </summary>
    private readonly IVectorDbService _vectorDbService = new VectorDbService();

    public override string ServiceName => "FlowMcpActionOperations";

    public override string Category => "Flow Document.Flow";

    /// <summary>
    /// Accumulates outcomes of RemoveElementByPath calls: removed entries are path strings, while
    /// failed and skipped entries are anonymous objects carrying a path and a reason or error.
    /// </summary>
    private class LayoutRemovalResult
    {
        public List<string> RemovedElements { get; } = new List<string>();
        public List<object> FailedElements { get; } = new List<object>();
        public List<object> SkippedElements { get; } = new List<object>();

        /// <summary>
        /// Folds a sub-result into this one, prefixing each entry with the context and a dot;
        /// failed and skipped entries are wrapped in new objects whose ElementPath uses the entry's
        /// string form and whose Error or Reason keeps the original entry.
        /// </summary>
        public void MergeResult(LayoutRemovalResult subResult, string context)
        {
            RemovedElements.AddRange(subResult.RemovedElements.Select(e => $"{context}.{e}"));
            FailedElements.AddRange(subResult.FailedElements.Select(f => new { ElementPath = $"{context}.{f}", Error = f }));
            SkippedElements.AddRange(subResult.SkippedElements.Select(s => new { ElementPath = $"{context}.{s}", Reason = s }));
        }
    }  
    /// <summary>
    /// Collects what ApplyLayoutChanges did to one layout node and its descendants; AddedFields
    /// holds anonymous name and type objects, the other lists hold names, and any entry in Errors
    /// makes ModifyFlowActionLayout return an error response.
    /// </summary>
    private class LayoutModificationResult
    {
        public List<object> AddedFields { get; } = new List<object>();
        public List<string> RemovedFields { get; } = new List<string>();
        public List<string> SkippedFields { get; } = new List<string>();
        public List<string> AddedCollections { get; } = new List<string>();
        public List<string> RemovedCollections { get; } = new List<string>();
        public List<string> AddedReferences { get; } = new List<string>();
        public List<string> RemovedReferences { get; } = new List<string>();
        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Lifts a nested collection or reference result into its parent with the context as
        /// prefix, e.g. a field Qty removed inside collection Orders becomes "collection
        /// 'Orders'.Qty"; errors use a colon instead, as "collection 'Orders': message". Added
        /// fields are anonymous objects, so their ToString text follows the dot.
        /// </summary>
        public void MergeSubResult(LayoutModificationResult subResult, string context)
        {
            AddedFields.AddRange(subResult.AddedFields.Select(f => $"{context}.{f}"));
            RemovedFields.AddRange(subResult.RemovedFields.Select(f => $"{context}.{f}"));
            SkippedFields.AddRange(subResult.SkippedFields.Select(f => $"{context}.{f}"));
            AddedCollections.AddRange(subResult.AddedCollections.Select(c => $"{context}.{c}"));
            RemovedCollections.AddRange(subResult.RemovedCollections.Select(c => $"{context}.{c}"));
            AddedReferences.AddRange(subResult.AddedReferences.Select(r => $"{context}.{r}"));
            RemovedReferences.AddRange(subResult.RemovedReferences.Select(r => $"{context}.{r}"));
            Errors.AddRange(subResult.Errors.Select(e => $"{context}: {e}"));
        }
    }

    /// <summary>
    /// Resolves the live FlowDocument for a path: validates the extension, asks the project
    /// controller to open the file, then picks the DocumentWindowDiagramWpf whose FileName equals
    /// the path and unwraps its IDiagramFlowDocument. Throws InvalidOperationException for a blank
    /// path, an unsupported extension, or when no matching window holds a flow document; callers
    /// turn these into error responses in their catch blocks.
    /// </summary>
    private FlowDocument GetDocument(string filePath)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            throw new InvalidOperationException("Filepath cannot be empty.");
        }

        // Validates only: Df, Wf, AiTool and AiToolFlowLegacy pass, and any other extension throws
        // before the file is opened.
        var document = filePath.GetFileType() switch
        {
            FileType.Df or FileType.Wf or FileType.AiTool or FileType.AiToolFlowLegacy => true,
            _ => throw new InvalidOperationException("Only dataflow (.df), workflow (.wfs) and AiToolFlow (.AiTool) file types are supported.")
        };

        IdeManager.Instance.ProjectController.OpenFile(filePath);
        // The FileName comparison uses ==, which is ordinal and case-sensitive, unlike
        // GetFlowDocumentWindow's case-insensitive FilePath match, so a path differing only in
        // case from the window's FileName finds no document.
        return (IdeManager.Instance.GetDocuments().OfType<DocumentWindowDiagramWpf>()
            .FirstOrDefault(d => string.IsNullOrEmpty(filePath) || d.FileName == filePath)?.DiagramDocument as IDiagramFlowDocument)?.FlowDocument
            ?? throw new InvalidOperationException("No active Flow document found.");
    }

    /// <summary>
    /// Returns the open diagram window for a path, or the currently selected document when the path
    /// is null or empty (null if that selection is not a diagram window). Matching is on FilePath
    /// ignoring case; it returns null when there is no IdeManager instance, no document list or no
    /// match, and it never opens a file itself.
    /// </summary>
    private DocumentWindowDiagramWpf GetFlowDocumentWindow(string flowPath)
    {
        if (string.IsNullOrEmpty(flowPath))
        {
            return IdeManager.Instance?.SelectedDocument as DocumentWindowDiagramWpf;
        }

        var documents = IdeManager.Instance?.GetDocuments();
        if (documents == null)
        {
            return null;
        }

        foreach (var document in documents)
        {
            if (document is DocumentWindowDiagramWpf flowDocWindow &&
                string.Equals(flowDocWindow.FilePath, flowPath, StringComparison.OrdinalIgnoreCase))
            {
                return flowDocWindow;
            }
        }

        return null;
    }

    /// <summary>
    /// Applies serialized state to several actions in one document. For each request it finds the
    /// action by name ignoring case, requires its ItemData to implement ISupportMcpTool, captures
    /// the state before and after SetState, rebuilds any layout and calls document.Update. Each
    /// processed action's result carries the SetState validation result; Schema errors add an
    /// example action from the template service and Properties errors add the action's property
    /// snapshot.
    /// </summary>
    [McpTool(true, true)]
    public async Task<McpToolResponse> SetMultipleActionStates(ActionStateRequest[] actionStates, string flowPath)
    {
        try
        {
            var document = GetDocument(flowPath);
            var results = new List<object>();
            var successfulUpdates = new List<string>();
            var failedUpdates = new List<object>();
            var skippedActions = new List<string>();

            foreach (var actionState in actionStates)
            {
                try
                {
                    // Find the target action
                    FlowDocumentItemAction targetAction = document.Actions.FirstOrDefault(a =>
                        a.Name.Equals(actionState.ActionName, StringComparison.OrdinalIgnoreCase));

                    // Not-found and unsupported actions are counted as skipped, not failed, and
                    // leave the document untouched.
                    if (targetAction == null)
                    {
                        skippedActions.Add($"{actionState.ActionName} (action not found)");
                        results.Add(new
                        {
                            ActionName = actionState.ActionName,
                            Status = "Skipped",
                            Reason = "NotFound",
                            Message = $"Action '{actionState.ActionName}' not found."
                        });
                        continue;
                    }

                    // Check if the action supports MCP set state
                    var supportMcpTool = targetAction.ItemData as ISupportMcpTool;
                    if (supportMcpTool == null)
                    {
                        skippedActions.Add($"{actionState.ActionName} (does not support MCP set state)");
                        results.Add(new
                        {
                            ActionName = actionState.ActionName,
                            Status = "Skipped",
                            Reason = "NotSupported",
                            Message = $"Action '{actionState.ActionName}' does not support MCP set state."
                        });
                        continue;
                    }

                    // Get previous state for response
                    var previousState = supportMcpTool.GetState();

                    // Set the new state
                    var setStateResult = supportMcpTool.SetState(actionState.SerializedState);

                    // Rebuild layout if it has layout
                    if (targetAction.ItemData is IHasLayout layoutData)
                    {
                        try
                        {
                            // BuildLayout(null) regenerates the layout after the state change; an
                            // exception is swallowed so the action still goes through Update and
                            // is reported.
                            layoutData.BuildLayout(null);
                        }
                        catch (Exception layoutEx)
                        {
                            // Continue even if layout rebuild fails
                            // Some actions may not require layout rebuilding
                        }
                    }

                    // Update the target action
                    document.Update(targetAction);

                    // Get the new state for response
                    var newState = supportMcpTool.GetState();

                    // Success is judged from SetState's response only after Update has run, so
                    // Update is called for unsuccessful attempts too; SuccessRate counts only
                    // IsSuccess results.
                    if (setStateResult.IsSuccess)
                    {
                        successfulUpdates.Add(actionState.ActionName);
                    }
                    else
                    {
                        failedUpdates.Add(actionState.ActionName);
                    }

                    // Handle different error types based on McpSetStateResponse
                    if (setStateResult.ErrorType == McpStateErrorType.Schema)
                    {
                        // For schema errors the template's example action, looked up by the
                        // template Description, is attached so the caller can see a state that
                        // fits the expected shape.
                        var mcpActionTemplatesService = new McpActionTemplatesService();

                        var actionTemplateDescription = targetAction.ActionTemplate.Description;
                        var templateResult = await mcpActionTemplatesService.GetActionTemplateAsync(actionTemplateDescription);

                        results.Add(new
                        {
                            ActionName = actionState.ActionName,
                            PreviousState = previousState,
                            NewState = newState,
                            ValidationResult = setStateResult,
                            ExampleAction = templateResult.Result
                        });
                    }
                    else if (setStateResult.ErrorType == McpStateErrorType.Properties)
                    {
                        // The attached snapshot comes from GetActionProperties, which also reports
                        // link ports and map ports for the action.
                        results.Add(new
                        {
                            ActionName = actionState.ActionName,
                            PreviousState = previousState,
                            NewState = newState,
                            ValidationResult = setStateResult,
                            ActionPropertyResults = GetActionProperties(flowPath, targetAction)
                        });
                    }
                    else
                    {
                        results.Add(new
                        {
                            ActionName = actionState.ActionName,
                            PreviousState = previousState,
                            NewState = newState,
                            ValidationResult = setStateResult
                        });
                    }
                }
                catch (Exception ex)
                {
                    // An exception for one action is recorded with its full text and the loop
                    // moves on, so one bad request does not stop the rest of the batch.
                    failedUpdates.Add(actionState.ActionName);
                    results.Add(new
                    {
                        ActionName = actionState.ActionName,
                        Status = "Failed",
                        Reason = "SystemError",
                        Details = ex.Message,
                        ExceptionDetails = ex.ToString()
                    });
                }
            }

            // Notify document observers if any changes were made
            if (successfulUpdates.Any())
            {
                // Notification and save happen once, after the loop, and only if at least one
                // update succeeded; Save writes to flowPath, whereas the other editing tools in
                // this class only notify observers.
                document.NotifyObservers(new FlowDocumentTransaction { Description = "Batch Set Action States" });
                document.Save(flowPath);
            }

            // SuccessRate is a percentage of requests, e.g. 3 successes out of 4 requested gives
            // 75; an empty array gives 0 instead of dividing by zero.
            var response = new
            {
                TotalRequested = actionStates.Length,
                SuccessfulUpdates = successfulUpdates.Count,
                FailedUpdates = failedUpdates.Count,
                SkippedActions = skippedActions.Count,
                ActionResults = results.ToArray(),
                Summary = new
                {
                    OperationType = nameof(SetMultipleActionStates),
                    TotalActions = actionStates.Length,
                    SuccessRate = actionStates.Length > 0 ? (double)successfulUpdates.Count / actionStates.Length * 100 : 0,
                    Message = $"Processed {actionStates.Length} actions: {successfulUpdates.Count} succeeded, {failedUpdates.Count} failed, {skippedActions.Count} skipped"
                }
            };

            return BuildSuccessResponse(flowPath, response);
        }
        catch (Exception ex)
        {
            // A failure outside the per-action loop, such as GetDocument throwing, is still
            // returned with Success = true; the failure is described by Status, Reason and the
            // exception text inside Result. The other batch tools below use the same shape.
            return new McpToolResponse()
            {
                Success = true,
                Result = new
                {
                    Status = "Failed",
                    Reason = "BatchOperationError",
                    Details = ex.Message,
                    ExceptionDetails = ex.ToString(),
                    TotalRequested = actionStates.Length,
                    Summary = new
                    {
                        OperationType = nameof(SetMultipleActionStates),
                        TotalActions = actionStates.Length,
                        SuccessRate = 0,
                        Message = "Batch operation failed due to system error"
                    }
                }
            };
        }
    }

    /// <summary>
    /// Lists templates usable in the given document: FlowTemplateLoader supplies the document's
    /// allowed tasks, ShowInToolbox filters them, and GetActionDescriptors maps them without a
    /// search string. It uses the one-argument BuildSuccessResponse, not the flowPath overload
    /// defined in this class, so that overload's auto layout and verification step is not run.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> GetAvailableFlowActions(string flowPath)
    {
        try
        {
            var flowDocument = GetDocument(flowPath);
            var templates = FlowTemplateLoader.Instance.GetTasks(flowDocument)
                .Where(template => template.ShowInToolbox)
                .ToArray();

            var templateList = GetActionDescriptors(templates).ToList();
            return Task.FromResult(BuildSuccessResponse(templateList));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Searches action templates by vector similarity to queryText in the Flow category, passing
    /// count through to the vector service. It needs Proxy, loadable database info and a configured
    /// vector database, returning an error response at the first of these that is missing. No flow
    /// document is consulted, so results are not limited to what a given document allows;
    /// AddActionsToFlow applies that check later.
    /// </summary>
    [McpTool(true, true)]
    public async Task<McpToolResponse> SearchFlowActionsAsync(string queryText, int count = 5)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(queryText))
            {
                return BuildErrorResponse("Query text cannot be empty");
            }

            // Proxy is read once into a local so the null check and both awaited calls below use
            // the same instance.
            var proxy = Proxy;
            if (proxy == null)
            {
                return BuildErrorResponse("Unable to load vector database configuration");
            }

            var dbInfo = await proxy.LoadVectorDatabaseInfoAsync();
            if (dbInfo == null)
            {
                return BuildErrorResponse("Unable to load vector database configuration");
            }

            var isConfigured = await proxy.IsVectorDbConfiguredAsync();
            if (!isConfigured)
            {
                return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
            }

            var similarTemplates = await _vectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "Flow", null, count);

            var results = similarTemplates.Select(t => new ActionTemplateDescriptor
            {
                TemplateName = t.TemplateName,
                TemplateDescription = t.ShortDescription,
                Category = t.Category,
                TemplateType = t.TemplateType
            });

            return BuildSuccessResponse(results);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Adds one action per request, all under one "Add Actions" transaction that is passed to each
    /// AddAction call and then to NotifyObservers. Requests are checked in order: the template must
    /// be allowed for the document, and the name must be non-blank, valid and unused; the first
    /// failing check records a message and skips that request. When any template was rejected for
    /// allowance, the response lists the allowed template names so the caller can retry.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> AddActionsToFlow(CreateActionRequest[] createActionRequests, string flowPath)
    {
        try
        {
            var document = GetDocument(flowPath);
            var transaction = new FlowDocumentTransaction
            {
                Description = "Add Actions"
            };

            var addedActions = new List<FlowDocumentItemAction>();
            var failedTemplates = new List<object>();
            var allowedTemplates = FlowTemplateLoader.Instance.GetTasks(document).ToArray();
            var skippedDueToAllowance = false;

            foreach (var request in createActionRequests)
            {
                try
                {
                    var template = FlowTemplateLoader.Instance.Get(request.ActionTemplateName);
                    // Allowance is decided by template Name; a null template from Get makes
                    // template.Name throw, and the catch below records that request as an error.
                    if (allowedTemplates.All(allowedTemplate => allowedTemplate.Name != template.Name))
                    {
                        failedTemplates.Add($"{request.ActionTemplateName} (not allowed for the document or not the template does not exist for this name)");
                        skippedDueToAllowance = true;
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(request.ActionName))
                    {
                        failedTemplates.Add("Action name cannot be empty.");
                        continue;
                    }

                    if (!request.ActionName.IsValidName())
                    {
                        failedTemplates.Add(string.Format(Localization.Localizable.Messages.P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, request.ActionName));
                        continue;
                    }

                    // Check for duplicate action names
                    if (document.Actions.Any(action => action.Name == request.ActionName))
                    {
                        // Name uniqueness here is checked with ==, which is ordinal and
                        // case-sensitive.
                        failedTemplates.Add($"Action with same name '{request.ActionName}' already exists.");
                        continue;
                    }

                    var action = new FlowDocumentItemAction
                    {
                        ActionTemplateName = template.Name,
                        Name = request.ActionName ?? document.GetNextTaskName(template),
                        ActionTemplate = template
                    };

                    // Only requests reaching AddAction count as added; Message reports every other
                    // request as skipped, whatever the reason.
                    document.AddAction(action, transaction);
                    addedActions.Add(action);
                }
                catch (Exception ex)
                {
                    failedTemplates.Add($"{request.ActionTemplateName} (error: {ex.Message})");
                }
            }

            // Observers are notified even when nothing was added, with the same transaction that
            // the AddAction calls received.
            document.NotifyObservers(transaction);

            // AllowedTemplatesOnly stays null unless a request was rejected for allowance; then it
            // lists every allowed template name, including ones not shown in the toolbox, since
            // allowedTemplates is not filtered by ShowInToolbox.
            var response = new
            {
                Actions = addedActions.Select(a => a.Name).ToArray(),
                FailedTemplates = failedTemplates.ToArray(),
                AllowedTemplatesOnly = skippedDueToAllowance ? allowedTemplates.Select(template => template.Name).ToArray() : null,
                Message = $"Added {addedActions.Count} actions, skipped {failedTemplates.Count} actions",
                Summary = new
                {
                    OperationType = nameof(AddActionsToFlow),
                    TotalRequested = createActionRequests.Length,
                    SuccessfullyAdded = addedActions.Count,
                    Failed = failedTemplates.Count,
                    SuccessRate = createActionRequests.Length > 0 ? (double)addedActions.Count / createActionRequests.Length * 100 : 0
                }
            };

            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            // Same Success = true failure shape as the other batch tools, here also echoing the
            // attempted requests back to the caller.
            return Task.FromResult(new McpToolResponse()
            {
                Success = true,
                Result = new
                {
                    Status = "Failed",
                    Reason = "BatchAddActionsError",
                    Details = ex.Message,
                    ExceptionDetails = ex.ToString(),
                    TotalRequested = createActionRequests.Length,
                    AttemptedActions = createActionRequests,
                    Summary = new
                    {
                        OperationType = nameof(AddActionsToFlow),
                        TotalRequested = createActionRequests.Length,
                        SuccessfullyAdded = 0,
                        Failed = 0,
                        SuccessRate = 0,
                        Message = "Batch add actions operation failed due to system error"
                    }
                }
            });
        }
    }

    /// <summary>
    /// Creates control-flow links between actions; dataflow documents are refused, and the diagram
    /// window must be open because port checks use its tree nodes. Each link passes, in order: both
    /// actions found ignoring case, both diagram nodes found, link type parsed, and ports available
    /// on both nodes; the first failure records a message plus both action names. After the loop
    /// the properties of each failed action are attached so the caller can see which ports and link
    /// types exist.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> AddMultipleLinksToFlow(FlowLink[] links, string flowPath)
    {
        try
        {
            var document = GetDocument(flowPath);
            if (document is DataflowDocument)
            {
                throw new TransferException("Linking is not allowed in dataflow documents");
            }

            var flowWindow = GetFlowDocumentWindow(flowPath);
            if (flowWindow == null)
            {
                throw new TransferException("Document window is not open.");
            }

            var transaction = new FlowDocumentTransaction
            {
                Description = "Add Links"
            };

            var successfulLinks = new List<object>();
            var failedLinks = new List<string>();
            var failedSourceActionNames = new List<string>();

            foreach (var link in links)
            {
                try
                {
                    var sourceAction = document.Actions.FirstOrDefault(a =>
                        a.Name.Equals(link.SourceActionName, StringComparison.OrdinalIgnoreCase));
                    var targetAction = document.Actions.FirstOrDefault(a =>
                        a.Name.Equals(link.TargetActionName, StringComparison.OrdinalIgnoreCase));

                    if (sourceAction == null || targetAction == null)
                    {
                        failedLinks.Add($"Link {link.SourceActionName} -> {link.TargetActionName} (action not found)");
                        failedSourceActionNames.Add(link.SourceActionName);
                        failedSourceActionNames.Add(link.TargetActionName);
                        continue;
                    }

                    // Nodes are looked up by the document's own action names, not the requested
                    // spelling, so a request differing only in case still finds its node.
                    var sourceTreeItem = (flowWindow.DiagramDocument as DiagramDocumentModelBase)?.SearchNodeByKey(sourceAction.Name);
                    var destinationTreeItem = (flowWindow.DiagramDocument as DiagramDocumentModelBase)?.SearchNodeByKey(targetAction.Name);

                    if (sourceTreeItem == null || destinationTreeItem == null)
                    {
                        failedLinks.Add($"Link {link.SourceActionName} -> {link.TargetActionName} (action not found)");
                        failedSourceActionNames.Add(link.SourceActionName);
                        failedSourceActionNames.Add(link.TargetActionName);
                        continue;
                    }

                    object linkType;
                    // The non-generic Enum.TryParse is case-sensitive and also accepts numeric
                    // text; when it fails, the text is treated as an enum description through
                    // EnumProcessor.
                    if (Enum.TryParse(typeof(FlowDocumentLinkType), link.LinkType, out var result))
                    {
                        linkType = result;
                    }
                    else
                    {
                        linkType = EnumProcessor.GetValueForDescription(typeof(FlowDocumentLinkType), link.LinkType);
                    }

                    // Anything EnumProcessor returns that is not a FlowDocumentLinkType, including
                    // null, is rejected here, and the message lists the enum's value names as the
                    // accepted set.
                    if (!(linkType is FlowDocumentLinkType linkTypeAsEnum))
                    {
                        var value = Enum.GetValues(typeof(FlowDocumentLinkType));
                        var acceptableValues = string.Join(",", value.Cast<object>());
                        failedLinks.Add($"Link {link.SourceActionName} -> {link.TargetActionName} (Link type is invalid. Acceptable values are: {acceptableValues})");
                        failedSourceActionNames.Add(link.SourceActionName);
                        failedSourceActionNames.Add(link.TargetActionName);
                        continue;
                    }

                    // This item is built only to ask the port checks below; the link itself is
                    // added by name through AddLink.
                    var flowLink = new FlowDocumentItemLink(link.SourceActionName, link.TargetActionName, linkTypeAsEnum);

                    // A link is refused when either node reports its port unavailable for this
                    // link, or when the source hides outgoing ports or the target hides incoming
                    // ports.
                    if (!BaseNodeData.IsStartPortAvailable(flowLink, sourceTreeItem) ||
                        !BaseNodeData.IsEndPortAvailable(flowLink, destinationTreeItem) ||
                        !sourceTreeItem.ShowOutgoingPorts || !destinationTreeItem.ShowIncomingPorts)
                    {
                        failedLinks.Add($"Link {link.SourceActionName} -> {link.TargetActionName} (link port not found)");
                        failedSourceActionNames.Add(link.SourceActionName);
                        failedSourceActionNames.Add(link.TargetActionName);
                        continue;
                    }

                    // AddLink receives the names as requested; the batch transaction is used only
                    // for the NotifyObservers call after the loop.
                    document.AddLink(link.SourceActionName, link.TargetActionName, linkTypeAsEnum);
                    successfulLinks.Add(new { link.SourceActionName, link.TargetActionName });
                }
                catch (Exception ex)
                {
                    failedLinks.Add($"Link {link.SourceActionName} -> {link.TargetActionName} (error: {ex.Message})");
                    failedSourceActionNames.Add(link.SourceActionName);
                    failedSourceActionNames.Add(link.TargetActionName);
                }
            }

            document.NotifyObservers(transaction);

            // Duplicate names are dropped so each action's properties appear once; names matching
            // no action, such as the missing side of a not-found link, are skipped by the loop.
            var distinctfailedActionNames = failedSourceActionNames.Distinct();
            var failedActionsProperties = new List<object>();

            foreach (var failedActionName in distinctfailedActionNames)
            {
                var foundAction = document.Actions.FirstOrDefault(a => a.Name.Equals(failedActionName, StringComparison.OrdinalIgnoreCase));
                if (foundAction == null)
                {
                    continue;
                }

                // Each snapshot is built through BuildSuccessResponse(flowPath, ...), so every
                // failed action also queues an auto layout and runs verification.
                failedActionsProperties.Add(GetActionProperties(flowPath, foundAction));
            }

            var response = new
            {
                SuccessfulLinks = successfulLinks.ToArray(),
                FailedLinks = failedLinks.ToArray(),
                FailedActionsProperties = failedActionsProperties.ToArray(),
                Message = $"Created {successfulLinks.Count} links, failed {failedLinks.Count} links",
                Summary = new
                {
                    OperationType = nameof(AddMultipleLinksToFlow),
                    TotalRequested = links.Length,
                    SuccessfullyCreated = successfulLinks.Count,
                    Failed = failedLinks.Count,
                    SuccessRate = links.Length > 0 ? (double)successfulLinks.Count / links.Length * 100 : 0
                }
            };

            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(new McpToolResponse()
            {
                Success = true,
                Result = new
                {
                    Status = "Failed",
                    Reason = "BatchAddLinksError",
                    Details = ex.Message,
                    ExceptionDetails = ex.ToString(),
                    TotalRequested = links.Length,
                    AttemptedLinks = links.Select(l => $"{l.SourceActionName} -> {l.TargetActionName}").ToArray(),
                    Summary = new
                    {
                        OperationType = nameof(AddMultipleLinksToFlow),
                        TotalRequested = links.Length,
                        SuccessfullyCreated = 0,
                        Failed = links.Length,
                        SuccessRate = 0,
                        Message = "Batch add links operation failed due to system error"
                    }
                }
            });
        }
    }

    /// <summary>
    /// Adds data maps between ports of actions. It first builds a port tree for every action, keyed
    /// by action name, then resolves each map's StartPath and EndPath against those trees and
    /// applies a chain of compatibility rules; the first rule that fails records the map and its
    /// two actions. Accepted maps are added with AddMap and their targets remembered for the
    /// one-incoming-map rule, and properties of failed actions are attached to the response.
    /// </summary>
    [McpTool(true, true)]
    public async Task<McpToolResponse> AddMultipleMapsToFlow(FlowMap[] maps, string flowPath)
    {
        if (string.IsNullOrWhiteSpace(flowPath))
        {
            return BuildErrorResponse("flowPath cannot be null or empty");
        }

        // Checked before the try, so an empty array yields an error response rather than the
        // Success = true failure object returned by the catch.
        if (maps.Length == 0)
        {
            return BuildErrorResponse("maps cannot be null or empty");
        }

        try
        {
            FlowDocument document =  GetDocument(flowPath);

            var transaction = new FlowDocumentTransaction()
            {
                Description = "Add Maps"
            };

            var createdMaps = new List<object>();
            var failedMaps = new List<string>();
            var failedActions = new List<string>();

            // The trees are built once before the loop and are not rebuilt as maps are added
            // during the batch.
            var actionPortTrees = new Dictionary<string, TreeItem>();
            // The view is null when no diagram window is open for the path; the trees are then
            // built with a null view.
            var diagramView = GetFlowDocumentWindow(flowPath)?.DiagramView as DiagramViewFlowBaseWpf;

            foreach (var action in document.Actions.OfType<FlowDocumentItemAction>())
            {
                var actionMeta = action.ItemData.GetDisplayMeta();
                var actionTree = new TreeItem(actionMeta, diagramView, null, action, PortDirection.Both)
                {
                    TreeRenderer = new TreeRenderer()
                };
                // The port directions set here are what the Direction checks in the loop read for
                // source and target ports.
                TreeItemUtility.SetPortdirection(action.ItemData, actionTree, actionTree.ObjectPath, PortDirection.Both, actionMeta);
                actionTree.SetItems();

                // Dictionary keys compare ordinally and case-sensitively, so map paths must start
                // with the action's exact name, unlike link and action lookups elsewhere in this
                // class that ignore case.
                actionPortTrees[action.Name] = actionTree;
            }

            // Starts from the maps already in the document and grows with each map added. It backs
            // the rule that a primitive target port takes only one incoming map.
            var mappedTargets = new HashSet<string>(document.Maps.Select(m => m.End));

            foreach (var map in maps)
            {
                // The action name is the first dot-separated segment, e.g. StartPath
                // "Reader.Customer.Id" gives "Reader"; a null path yields string.Empty.
                var sourceActionName = map.StartPath?.Split('.')[0] ?? string.Empty;
                var destinationActionName = map.EndPath?.Split('.')[0] ?? string.Empty;

                if (!actionPortTrees.ContainsKey(sourceActionName) || !actionPortTrees.ContainsKey(destinationActionName))
                {
                    failedMaps.Add($"Map {map.StartPath} -> {map.EndPath} (action not found)");
                    failedActions.Add(sourceActionName);
                    failedActions.Add(destinationActionName);
                    continue;
                }

                // FindTreeItem walks the remaining segments by item Text, e.g.
                // "Reader.Customer.Id" goes from the Reader tree to child Customer and then to its
                // child Id.
                var sourceTree = FindTreeItem(actionPortTrees[sourceActionName], map.StartPath);
                var desinationTree = FindTreeItem(actionPortTrees[destinationActionName], map.EndPath);

                // The rules below are checked in sequence, so a map breaking several of them
                // reports only the first.
                if (sourceTree == null || desinationTree == null)
                {
                    failedMaps.Add($"Map {map.StartPath} -> {map.EndPath} (port not found)");
                    failedActions.Add(sourceActionName);
                    failedActions.Add(destinationActionName);
                    continue;
                }
                else if (IsPrimitive(sourceTree) && !IsPrimitive(desinationTree))
                {
                    // Rule: a primitive port, one with a MetaElement, can only map to another
                    // primitive port.
                    failedMaps.Add($"Map {map.StartPath} -> {map.EndPath} (element port cannot be mapped to object port)");
                    failedActions.Add(sourceActionName);
                    failedActions.Add(destinationActionName);
                    continue;
                }
                else if(!IsPrimitive(sourceTree) && IsPrimitive(desinationTree) && !IsNewMember(desinationTree))
                {
                    // Rule: an object port may map to a primitive only when that target is the
                    // localized New Member placeholder.
                    failedMaps.Add($"Map {map.StartPath} -> {map.EndPath} (object port cannot be mapped to element port unless it is 'New Member')");
                    failedActions.Add(sourceActionName);
                    failedActions.Add(destinationActionName);
                    continue;
                }
                else if (sourceTree.Direction != PortDirection.Outgoing && sourceTree.Direction != PortDirection.Both)
                {
                    // Rule: the source port must allow Outgoing or Both.
                    failedMaps.Add($"Map {map.StartPath} (port does not allow outgoing mapping)");
                    failedActions.Add(sourceActionName);
                    failedActions.Add(destinationActionName);
                    continue;
                }
                else if (desinationTree.Direction != PortDirection.Incoming && desinationTree.Direction != PortDirection.Both)
                {
                    // Rule: the target port must allow Incoming or Both.
                    failedMaps.Add($"Map {map.EndPath} (port does not allow incoming mapping)");
                    failedActions.Add(sourceActionName);
                    failedActions.Add(destinationActionName);
                    continue;
                }
                else if (IsObject(sourceTree) && !HasElements(sourceTree))
                {
                    // Rule: an object source needs at least one primitive child; an object whose
                    // children are all objects has nothing to map.
                    failedMaps.Add($"Map {map.StartPath} (object port has no elements)");
                    failedActions.Add(sourceActionName);
                    failedActions.Add(destinationActionName);
                    continue;
                }
                else if(IsPrimitive(desinationTree) && mappedTargets.Contains(map.EndPath))
                {
                    // Rule: a primitive target takes one map; mappedTargets holds the ends of
                    // existing maps plus those added earlier in this batch, compared by exact
                    // string, so a second map to "Writer.Id" fails here.
                    failedMaps.Add($"Map {map.EndPath} already mapped as target");
                    failedActions.Add(sourceActionName);
                    failedActions.Add(destinationActionName);
                    continue;
                }
                else if(IsNewMember(sourceTree) || map.StartPath == map.EndPath)
                {
                    // Rule: the New Member placeholder cannot be a source, and a port cannot be
                    // mapped onto itself.
                    failedMaps.Add($"Map {map.StartPath} -> {map.EndPath} (invalid mapping)");
                    failedActions.Add(sourceActionName);
                    failedActions.Add(destinationActionName);
                    continue;
                }

                var mapObj = new FlowDocumentItemMap(map.StartPath, map.EndPath);
                // AddMap is awaited and given no transaction; the batch transaction is used only
                // for the notification after the loop.
                await document.AddMap(mapObj, null);
                // Recorded after the add so that a later map in this batch to the same primitive
                // target hits the already-mapped rule.
                mappedTargets.Add(map.EndPath);
                createdMaps.Add(new
                {
                    map.StartPath,
                    map.EndPath
                });
            }

            document.NotifyObservers(transaction);

            // Distinct names are resolved to actions ignoring case, and names of actions that were
            // never found drop out through the null filter.
            var failedActionPropertyTasks = failedActions.Distinct()
                .Select(action => document.Actions.FirstOrDefault(a => a.Name.Equals(action, StringComparison.OrdinalIgnoreCase)))
                .Where(foundAction => foundAction != null)
                .Select(foundAction => GetActionProperties(flowPath, foundAction))
                .ToArray();

            var response = new
            {
                CreatedMaps = createdMaps.ToArray(),
                FailedMaps = failedMaps.ToArray(),
                FailedActionProperties = failedActionPropertyTasks.ToArray(),
                Message = $"Created {createdMaps.Count} maps, failed {failedMaps.Count} maps",
                    Summary = new
                    {
                        OperationType = nameof(AddMultipleMapsToFlow),
                        TotalRequested = maps.Length,
                        SuccessfullyCreated = createdMaps.Count,
                        Failed = failedMaps.Count,
                        SuccessRate = maps.Length > 0 ? (double)createdMaps.Count / maps.Length * 100 : 0
                    }
            };

            return BuildSuccessResponse(flowPath, response);
        }
        catch (Exception ex)
        {
            return new McpToolResponse()
            {
                Success = true,
                Result = new
                {
                    Status = "Failed",
                    Reason = "BatchAddMapsError",
                    Details = ex.Message,
                    ExceptionDetails = ex.ToString(),
                    TotalRequested = maps.Length,
                    AttemptedMaps = maps.Select(m => $"{m.StartPath} -> {m.EndPath}").ToArray(),
                    Summary = new
                    {
                        OperationType = nameof(AddMultipleMapsToFlow),
                        TotalRequested = maps.Length,
                        SuccessfullyCreated = 0,
                        Failed = maps.Length,
                        SuccessRate = 0,
                        Message = "Batch add maps operation failed due to system error"
                    }
                }
            };
        }
    }

    /// <summary>
    /// Runs FlowDocumentVerifier on the document and returns its Messages through the one-argument
    /// BuildSuccessResponse. BuildSuccessResponse(flowPath, ...) calls this method, and since this
    /// method does not call back into that overload the two do not recurse.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> VerifyFlow(string flowPath)
    {
        try
        {
            var verifier = FlowDocumentVerifier.Create(GetDocument(flowPath), null);
            verifier.Verify();

            var response = verifier.Messages;
            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Summarizes a flow: name, description, concrete document type, actions with role info, maps
    /// and links. FlowCategory is "Workflow" only for WorkflowDocument2; every other type, AI tool
    /// flows included, is labelled "Dataflow".
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> GetFlowDescriptor(string flowPath)
    {
        try
        {
            var document = GetDocument(flowPath);
            // Link endpoints include their port when one is set: Start "Check" with Condition
            // "True" becomes "Check.True", and an End with an IncomingLink is suffixed the same
            // way.
            var response = new
            {
                Name = document.Name,
                Description = document.DocumentDescription,
                FlowType = document.GetType().Name,
                FlowCategory =  document is WorkflowDocument2 ? "Workflow" : "Dataflow",
                Actions = document.Actions.Select(action => new
                {
                    Name = action.Name,
                    Description = action.Description,
                    TemplateName = action.ActionTemplateName,
                    ActionRole = (action.ItemData as ISupportsActionRoleChange)?.ActionRole.ToString(),
                    SupportsActionRoleChange = action.ItemData is ISupportsActionRoleChange
                }).ToList(),
                Maps = document.Maps.Select(map => new
                {
                    StartPath = map.Start,
                    EndPath = map.End
                }).ToList(),
                Links = document.Links.Select(link => new
                {
                    SourceLink = string.IsNullOrEmpty(link.Condition) ? link.Start : $"{link.Start}.{link.Condition}",
                    DestinationLink = string.IsNullOrEmpty(link.IncomingLink) ? link.End : $"{link.End}.{link.IncomingLink}",
                    LinkType = link.LinkType
                }).ToList()
            };

            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Changes the FlowActionRole of several actions. Each request needs an existing action matched
    /// ignoring case whose ItemData implements ISupportsActionRoleChange, a role name that parses
    /// ignoring case, and a role the action allows. Unlike the other batch tools, each successful
    /// change gets its own transaction and NotifyObservers call inside the loop; not-found and
    /// unsupported actions count as skipped, while bad or disallowed roles and exceptions count as
    /// failed.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> SetMultipleActionRoles(ActionRoleRequest[] actionRoles, string flowPath)
    {
        try
        {
            var document = GetDocument(flowPath);
            var results = new List<object>();
            var successfulUpdates = new List<string>();
            var failedUpdates = new List<object>();
            var skippedActions = new List<string>();

            foreach (var actionRole in actionRoles)
            {
                try
                {
                    // Find the target action
                    var targetAction = document.Actions.FirstOrDefault(a =>
                        a.Name.Equals(actionRole.ActionName, StringComparison.OrdinalIgnoreCase));

                    if (targetAction == null)
                    {
                        skippedActions.Add($"{actionRole.ActionName} (action not found)");
                        results.Add(new
                        {
                            ActionName = actionRole.ActionName,
                            Status = "Skipped",
                            Reason = "NotFound",
                            Message = $"Action '{actionRole.ActionName}' not found."
                        });
                        continue;
                    }

                    // Check if the action supports ISupportsActionRoleChange
                    if (targetAction.ItemData is not ISupportsActionRoleChange supportsActionRoleChange)
                    {
                        skippedActions.Add($"{actionRole.ActionName} (does not support action role changes)");
                        results.Add(new
                        {
                            ActionName = actionRole.ActionName,
                            Status = "Skipped",
                            Reason = "NotSupported",
                            Message = $"Action '{actionRole.ActionName}' does not support action role changes."
                        });
                        continue;
                    }

                    // Parse the action role
                    if (!Enum.TryParse<FlowActionRole>(actionRole.ActionRole, true, out var parsedActionRole))
                    {
                        // Parsing ignores case, so "singleton" matches Singleton; the list of
                        // valid names in the message is fixed text and is not read from
                        // FlowActionRole.
                        var invalidRoleResult = new
                        {
                            ActionName = actionRole.ActionName,
                            Status = "Failed",
                            Reason = "InvalidRole",
                            Message = $"Invalid action role '{actionRole.ActionRole}'. Valid values are: Normal, OutsideInput, Singleton, Transformation, Detached, Loop, Skip, SelfContainedLoop"
                        };
                        failedUpdates.Add(invalidRoleResult);
                        results.Add(invalidRoleResult);
                        continue;
                    }

                    // Check if the role is allowed for this action
                    if (!supportsActionRoleChange.IsActionRoleAllowed(parsedActionRole))
                    {
                        var roleNotAllowedResult = new
                        {
                            ActionName = actionRole.ActionName,
                            Status = "Failed",
                            Reason = "RoleNotAllowed",
                            Message = $"Action '{actionRole.ActionName}' does not support the role '{actionRole.ActionRole}'"
                        };
                        failedUpdates.Add(roleNotAllowedResult);
                        results.Add(roleNotAllowedResult);
                        continue;
                    }

                    // Store previous role for response
                    var previousRole = supportsActionRoleChange.ActionRole.ToString();

                    // Set the new role
                    var transaction = new FlowDocumentTransaction
                    {
                        Description = $"Set Action Role to {actionRole.ActionRole}"
                    };

                    // The role is set on ItemData before Update so the document picks up the new
                    // role; the previous role was read above for the response.
                    supportsActionRoleChange.ActionRole = parsedActionRole;
                    document.Update(targetAction);

                    document.NotifyObservers(transaction);

                    successfulUpdates.Add(actionRole.ActionName);
                    results.Add(new
                    {
                        ActionName = actionRole.ActionName,
                        PreviousRole = previousRole,
                        NewRole = actionRole.ActionRole,
                        Status = "Success",
                        Message = $"Successfully set action role for '{actionRole.ActionName}' to '{actionRole.ActionRole}'"
                    });
                }
                catch (Exception ex)
                {
                    var errorResult = new
                    {
                        ActionName = actionRole.ActionName,
                        Status = "Failed",
                        Reason = "SystemError",
                        Details = ex.Message,
                        ExceptionDetails = ex.ToString()
                    };
                    failedUpdates.Add(errorResult);
                    results.Add(errorResult);
                }
            }

            var response = new
            {
                TotalRequested = actionRoles.Length,
                SuccessfulUpdates = successfulUpdates.Count,
                FailedUpdates = failedUpdates.Count,
                SkippedActions = skippedActions.Count,
                ActionResults = results.ToArray(),
                Summary = new
                {
                    OperationType = nameof(SetMultipleActionRoles),
                    TotalActions = actionRoles.Length,
                    SuccessRate = actionRoles.Length > 0 ? (double)successfulUpdates.Count / actionRoles.Length * 100 : 0,
                    Message = $"Processed {actionRoles.Length} actions: {successfulUpdates.Count} succeeded, {failedUpdates.Count} failed, {skippedActions.Count} skipped"
                }
            };

            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(new McpToolResponse()
            {
                Success = true,
                Result = new
                {
                    Status = "Failed",
                    Reason = "BatchOperationError",
                    Details = ex.Message,
                    ExceptionDetails = ex.ToString(),
                    TotalRequested = actionRoles.Length,
                    Summary = new
                    {
                        OperationType = nameof(SetMultipleActionRoles),
                        TotalActions = actionRoles.Length,
                        SuccessRate = 0,
                        Message = "Batch operation failed due to system error"
                    }
                }
            });
        }
    }

    /// <summary>
    /// Returns one property snapshot per requested name, in request order, with NotFound entries
    /// for names matching no action. Each found action goes through GetActionProperties, whose
    /// response Result is nested as Properties; that helper builds its response with
    /// BuildSuccessResponse(flowPath, ...), so each action queues an auto layout and runs
    /// verification, and the outer response does so once more.
    /// </summary>
    [McpTool(true, true)]
    public async Task<McpToolResponse> GetMultipleActionProperties(string flowPath, string[] actionNames)
    {
        if (string.IsNullOrWhiteSpace(flowPath))
        {
            return BuildErrorResponse("flowPath cannot be null or empty");
        }

        if (actionNames.Length == 0)
        {
            return BuildErrorResponse("actionNames cannot be null or empty");
        }

        try
        {
            var document = GetDocument(flowPath);

            var results = new List<object>();

            foreach (var actionName in actionNames)
            {
                var action = document.Actions.FirstOrDefault(a =>
                    a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

                if (action == null)
                {
                    results.Add(new
                    {
                        ActionName = actionName,
                        Status = "NotFound",
                        Message = $"Action '{actionName}' not found."
                    });
                    continue;
                }

                var propertyResult = await GetActionProperties(flowPath, action);
                results.Add(new
                {
                    ActionName = actionName,
                    Status = "Success",
                    Properties = propertyResult.Result
                });
            }

            return BuildSuccessResponse(flowPath, results);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Renames actions one by one. The current name is matched ignoring case; the new name must be
    /// non-blank, pass IsValidName and not equal an existing name under case-sensitive ==. A
    /// successful rename sets Name, rebuilds any layout, calls Update and notifies with its own
    /// transaction, and is recorded as "old -&gt; new", e.g. "Load -&gt; LoadCustomers".
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> RenameMultipleActions(ActionRenameRequest[] actionRenames, string flowPath)
    {
        try
        {
            var document = GetDocument(flowPath);
            var results = new List<object>();
            var successfulUpdates = new List<string>();
            var failedUpdates = new List<object>();
            var skippedActions = new List<string>();

            foreach (var actionRename in actionRenames)
            {
                try
                {
                    // Find the target action
                    var targetAction = document.Actions.FirstOrDefault(a =>
                        a.Name.Equals(actionRename.CurrentActionName, StringComparison.OrdinalIgnoreCase));

                    if (targetAction == null)
                    {
                        skippedActions.Add($"{actionRename.CurrentActionName} (action not found)");
                        results.Add(new
                        {
                            CurrentActionName = actionRename.CurrentActionName,
                            NewActionName = actionRename.NewActionName,
                            Status = "Skipped",
                            Reason = "NotFound",
                            Message = $"Action '{actionRename.CurrentActionName}' not found."
                        });
                        continue;
                    }

                    // Validate new name
                    if (string.IsNullOrWhiteSpace(actionRename.NewActionName))
                    {
                        var emptyNameResult = new
                        {
                            CurrentActionName = actionRename.CurrentActionName,
                            NewActionName = actionRename.NewActionName,
                            Status = "Failed",
                            Reason = "InvalidName",
                            Message = "New action name cannot be empty."
                        };
                        failedUpdates.Add(emptyNameResult);
                        results.Add(emptyNameResult);
                        continue;
                    }

                    if (!actionRename.NewActionName.IsValidName())
                    {
                        var invalidNameResult = new
                        {
                            CurrentActionName = actionRename.CurrentActionName,
                            NewActionName = actionRename.NewActionName,
                            Status = "Failed",
                            Reason = "InvalidName",
                            Message = string.Format(Localization.Localizable.Messages.P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, actionRename.NewActionName)
                        };
                        failedUpdates.Add(invalidNameResult);
                        results.Add(invalidNameResult);
                        continue;
                    }

                    // Check for duplicate action names
                    if (document.Actions.Any(action => action.Name == actionRename.NewActionName))
                    {
                        var nameConflictResult = new
                        {
                            CurrentActionName = actionRename.CurrentActionName,
                            NewActionName = actionRename.NewActionName,
                            Status = "Failed",
                            Reason = "NameConflict",
                            Message = $"Action with name '{actionRename.NewActionName}' already exists."
                        };
                        failedUpdates.Add(nameConflictResult);
                        results.Add(nameConflictResult);
                        continue;
                    }

                    // Store old name for response
                    var oldName = targetAction.Name;

                    // Use FlowDocumentTransaction for proper rename handling
                    var transaction = new FlowDocumentTransaction
                    {
                        Description = $"Rename Action from '{oldName}' to '{actionRename.NewActionName}'"
                    };

                    // Rename the action
                    targetAction.Name = actionRename.NewActionName;

                    // Rebuild layout if it has layout
                    if (targetAction.ItemData is IHasLayout layoutData)
                    {
                        try
                        {
                            // The layout is rebuilt after the new name is set; an exception is
                            // swallowed and the rename is still reported as successful.
                            layoutData.BuildLayout(null);
                        }
                        catch (Exception layoutEx)
                        {
                            // Continue even if layout rebuild fails
                            // Some actions may not require layout rebuilding
                        }
                    }

                    // Update the target action
                    document.Update(targetAction);

                    document.NotifyObservers(transaction);

                    successfulUpdates.Add($"{oldName} -> {actionRename.NewActionName}");
                    results.Add(new
                    {
                        OldActionName = oldName,
                        NewActionName = actionRename.NewActionName,
                        Status = "Success",
                        Message = $"Successfully renamed action from '{oldName}' to '{actionRename.NewActionName}'"
                    });
                }
                catch (Exception ex)
                {
                    var errorResult = new
                    {
                        CurrentActionName = actionRename.CurrentActionName,
                        NewActionName = actionRename.NewActionName,
                        Status = "Failed",
                        Reason = "SystemError",
                        Details = ex.Message,
                        ExceptionDetails = ex.ToString()
                    };
                    failedUpdates.Add(errorResult);
                    results.Add(errorResult);
                }
            }

            var response = new
            {
                TotalRequested = actionRenames.Length,
                SuccessfulUpdates = successfulUpdates.Count,
                FailedUpdates = failedUpdates.Count,
                SkippedActions = skippedActions.Count,
                ActionResults = results.ToArray(),
                Summary = new
                {
                    OperationType = nameof(RenameMultipleActions),
                    TotalActions = actionRenames.Length,
                    SuccessRate = actionRenames.Length > 0 ? (double)successfulUpdates.Count / actionRenames.Length * 100 : 0,
                    Message = $"Processed {actionRenames.Length} actions: {successfulUpdates.Count} succeeded, {failedUpdates.Count} failed, {skippedActions.Count} skipped"
                }
            };

            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(new McpToolResponse()
            {
                Success = true,
                Result = new
                {
                    Status = "Failed",
                    Reason = "BatchOperationError",
                    Details = ex.Message,
                    ExceptionDetails = ex.ToString(),
                    TotalRequested = actionRenames.Length,
                    Summary = new
                    {
                        OperationType = nameof(RenameMultipleActions),
                        TotalActions = actionRenames.Length,
                        SuccessRate = 0,
                        Message = "Batch operation failed due to system error"
                    }
                }
            });
        }
    }

    /// <summary>
    /// Points an action at one of the document's shared database connections. The action's ItemData
    /// must implement IContainsReferenceToAction, and the connection is found by comparing file
    /// names without extension ignoring case, e.g. "Sales.conn" matches a key ending in
    /// "sales.conn" through the base name "Sales". The action's DbInfo is replaced by a new
    /// DatabaseInfo built from the shared connection's DbInfo that keeps the action's TableInfo and
    /// CreateNewTable and sets UseSharedConnection.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> SetActionSharedConnectionName2(string actionName, string sharedConnectionName, string flowPath)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }

            if (string.IsNullOrWhiteSpace(sharedConnectionName))
            {
                return Task.FromResult(BuildErrorResponse("Shared connection name cannot be empty"));
            }

            if (string.IsNullOrWhiteSpace(flowPath))
            {
                return Task.FromResult(BuildErrorResponse("Flow path cannot be empty"));
            }

            var document = GetDocument(flowPath);

            var action = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} not found in the flow"));
            }

            if (action.ItemData is not IContainsReferenceToAction connectionAction)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} does not support shared connections."));
            }

            var baseName = Path.GetFileNameWithoutExtension(sharedConnectionName);

            var matchingConnection = document.GetDesignerContext().DocumentContext.DbConnections
                    .FirstOrDefault(kvp =>
                        Path.GetFileNameWithoutExtension(kvp.Key).Equals(baseName, StringComparison.OrdinalIgnoreCase));

            // When nothing matches, FirstOrDefault yields a default KeyValuePair whose Value is
            // null, which is how a miss is detected here.
            if (matchingConnection.Value == null)
            {
                return Task.FromResult(BuildErrorResponse($"Shared connection '{sharedConnectionName}' not found."));
            }

            connectionAction.SharingConnection = true;
            // The stored SharedConnectionName is the base name, without directory or extension,
            // not the string the caller passed in.
            connectionAction.SharedConnectionName = baseName;

            var connectionInfoToReplicate = matchingConnection.Value.DbInfo;
            var existingDbInfo = connectionAction.DbInfo;

            var newDbInfo = new DatabaseInfo(connectionInfoToReplicate)
            {
                TableInfo = existingDbInfo?.TableInfo,
                CreateNewTable = existingDbInfo?.CreateNewTable ?? false,
                UseSharedConnection = true
            };

            connectionAction.DbInfo = newDbInfo;
            document.Update(action);

            var response = new
            {
                ActionName = actionName,
                SharedConnectionName = sharedConnectionName,
                Message = "Shared connection name and DbInfo set successfully"
            };
            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Describes a template's parameters without needing a flow: it creates an instance of the
    /// template's ItemDataType and, if it implements ISupportsParameters2, lists each parameter's
    /// name, data type, current value, description, value type and interpolation support. Templates
    /// without that interface return HasParameters false with an empty list rather than an error.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> GetActionParameters(string actionTemplateName)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionTemplateName))
            {
                return Task.FromResult(BuildErrorResponse("Action template name cannot be empty"));
            }

            var template = FlowTemplateLoader.Instance.Get(actionTemplateName);
            if (template == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action template '{actionTemplateName}' not found"));
            }

            // Get the action's parameters implementation
            try
            {
                // Create an instance of the item data to get parameters
                var itemDataInstance = Activator.CreateInstance(template.ItemDataType);
                // Activator.CreateInstance needs a public parameterless constructor; a type
                // without one throws and the inner catch reports an instance-creation error.
                // CurrentValue therefore comes from a freshly created item, not from any action in
                // a document.
                if (itemDataInstance is ISupportsParameters2 supportParams)
                {
                    var parameterInfo = supportParams.GetParameters();
                    var parametersList = parameterInfo.Parameters.Select(p => new
                    {
                        ParameterName = p.Name,
                        DataType = p.DataType.ToString(),
                        CurrentValue = p.CurrentValueStr,
                        Description = p.PropertyInfo?.PropertyDescriptor?.Description ?? "",
                        ValueType = p.PropertyInfo?.ValueType.ToString() ?? "Default",
                        SupportsInterpolation = p.PropertyInfo?.SupportsInterpolation ?? false
                    }).ToList();

                    return Task.FromResult(BuildSuccessResponse(new
                    {
                        ActionTemplateName = actionTemplateName,
                        Category = template.Category,
                        TemplateType = template.TemplateType.ToString(),
                        HasParameters = true,
                        Parameters = parametersList,
                        ParameterCount = parametersList.Count,
                        Message = $"Retrieved {parametersList.Count} parameters for action template '{actionTemplateName}'"
                    }));
                }
                else
                {
                    return Task.FromResult(BuildSuccessResponse(new
                    {
                        ActionTemplateName = actionTemplateName,
                        Category = template.Category,
                        TemplateType = template.TemplateType.ToString(),
                        HasParameters = false,
                        Parameters = new object[0],
                        ParameterCount = 0,
                        Message = $"Action template '{actionTemplateName}' does not implement ISupportsParameters2"
                    }));
                }
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse($"Error creating instance of action template '{actionTemplateName}': {ex.Message}"));
            }
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Sets parameter values on one action. Each name must exist in the GetParameters list and
    /// among the Meta elements of the object from BuildParameterObject, and its value is written
    /// with SetValue by element index. After the loop all values are written back with
    /// SaveParameterValuesToXml and observers are notified; the one-argument BuildSuccessResponse
    /// is used, so this class's auto layout and verification step is not run.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> SetActionParameters(string flowPath, string actionName, ActionParameterValue[] parameters)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(flowPath))
            {
                return Task.FromResult(BuildErrorResponse("Flow path cannot be empty"));
            }

            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }

            if (parameters == null || parameters.Length == 0)
            {
                return Task.FromResult(BuildErrorResponse("Parameters array cannot be null or empty"));
            }

            var document = GetDocument(flowPath);
            var action = document.Actions.FirstOrDefault(a =>
                a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action '{actionName}' not found in flow"));
            }

            if (action.ItemData is not ISupportsParameters2 supportsParams)
            {
                return Task.FromResult(BuildErrorResponse($"Action '{actionName}' does not support parameters"));
            }

            var parameterInfo = supportsParams.GetParameters();
            var parameterObject = supportsParams.BuildParameterObject();
            var setParameters = new List<object>();
            var failedParameters = new List<string>();

            foreach (var param in parameters)
            {
                try
                {
                    // Check if the parameter exists in the action
                    if (!parameterInfo.Parameters.Contains(param.ParameterName))
                    {
                        failedParameters.Add($"Parameter '{param.ParameterName}' not found in action '{actionName}'");
                        continue;
                    }

                    var parameterToSet = parameterInfo.Parameters[param.ParameterName];

                    // Find the existing parameter in the parameter object
                    var elementIndex = parameterObject.Meta.Elements.IndexOf(param.ParameterName);
                    if (elementIndex >= 0)
                    {
                        // Use SetValue method to set the parameter value
                        parameterObject.SetValue(elementIndex, param.Value);
                    }
                    else
                    {
                        // A name known to GetParameters but absent from the object's elements is
                        // thrown so the catch records it as a failed parameter.
                        throw new Exception($"Parameter '{param.ParameterName}' not found in parameter object elements");
                    }

                    setParameters.Add(new
                    {
                        ParameterName = param.ParameterName,
                        Value = param.Value,
                        Status = "Success"
                    });
                }
                catch (Exception paramEx)
                {
                    failedParameters.Add($"Failed to set parameter '{param.ParameterName}': {paramEx.Message}");
                }
            }

            // Save parameters back
            supportsParams.SaveParameterValuesToXml(parameterObject);

            // This transaction only describes the change for NotifyObservers;
            // SaveParameterValuesToXml has already written the values, even when every parameter
            // failed.
            var transaction = new FlowDocumentTransaction
            {
                Description = $"Set parameters for action {actionName}"
            };

            document.NotifyObservers(transaction);

            var response = new
            {
                ActionName = actionName,
                FlowPath = flowPath,
                SetParameters = setParameters,
                FailedParameters = failedParameters,
                SuccessCount = setParameters.Count,
                FailureCount = failedParameters.Count,
                Message = $"Set {setParameters.Count} parameters successfully" +
                         (failedParameters.Count > 0 ? $" with {failedParameters.Count} errors" : "")
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Queues AutoLayout on the diagram view's dispatcher with BeginInvoke and returns at once, so
    /// the success message is produced before the layout runs and layout exceptions are swallowed
    /// on the UI thread. It needs an open window for the path, or a selected diagram for an empty
    /// path; BuildSuccessResponse(flowPath, ...) calls this and ignores its result.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> AutoLayoutFlowDiagram(string flowPath)
    {
        try
        {
            var flowWindow = GetFlowDocumentWindow(flowPath);
            if (flowWindow == null)
            {
                return Task.FromResult(BuildErrorResponse($"Flow document window not found for path: {flowPath}. Please ensure the Flow is open in the IDE."));
            }

            if (flowWindow.DiagramView is not DiagramViewFlowBaseWpf diagramView)
            {
                return Task.FromResult(BuildErrorResponse("Unable to access diagram view for auto layout operation."));
            }

            diagramView.Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    diagramView.AutoLayout();
                }
                catch (Exception ex)
                {
                    // Layout errors are ignored
                }
            });

            var response = new
            {
                FlowPath = flowPath,
                Message = "Flow diagram auto layout completed successfully"
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Creates an empty flow file and opens it. The document type follows the extension: Df gives
    /// DataflowDocument, Wf gives WorkflowDocument2, and both AiTool types give AiToolFlowDocument.
    /// An unknown extension throws before the existence check, and an existing file is never
    /// overwritten; the response goes through BuildSuccessResponse(flowPath, ...), which then finds
    /// the newly opened window.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> CreateNewFlow(string flowPath)
    {
        try
        {
            FlowDocument newDocument;
            switch (flowPath.GetFileType())
            {
                case FileType.Df:
                    newDocument = new DataflowDocument();
                    break;
                case FileType.Wf:
                    newDocument = new WorkflowDocument2();
                    break;
                case FileType.AiToolFlowLegacy:
                    newDocument = new Selmerel.DataTransfer.REST.AiToolFlowDocument();
                    break;
                case FileType.AiTool:
                    newDocument = new Selmerel.DataTransfer.REST.AiToolFlowDocument();
                    break;
                default:
                    throw new ArgumentException("Invalid file type. Use .df extension for Dataflow or .wfs extension for Workflow. or .AiTool for AiToolFlow");
            }

            if (File.Exists(flowPath))
            {
                throw new InvalidOperationException($"A file already exists at '{flowPath}'.");
            }

            newDocument.Save(flowPath);

            IdeManager.Instance.ProjectController.OpenFile(flowPath);

            return Task.FromResult(BuildSuccessResponse(
                flowPath,
                new
                {
                    FlowPath = flowPath,
                    Message = "Flow created and opened successfully"
                }
            ));
        }
        catch (Exception exception)
        {
            return Task.FromResult(BuildErrorResponse(exception));
        }
    }

    /// <summary>
    /// Opens the file and returns the document name. GetDocument opens the file again and validates
    /// its extension, so an unsupported file is opened first and then reported as an error.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> OpenFlowInIde(string flowPath)
    {
        try
        {
            IdeManager.Instance.ProjectController.OpenFile(flowPath);
            var document = GetDocument(flowPath);

            return Task.FromResult(BuildSuccessResponse(
                flowPath,
                new
                {
                    FlowPath = flowPath,
                    FlowName = document.Name,
                    Message = "Flow opened successfully"
                }
            ));
        }
        catch (Exception exception)
        {
            return Task.FromResult(BuildErrorResponse(exception));
        }
    }

    /// <summary>
    /// Removes links whose source and target match ignoring case and whose type equals the parsed
    /// type; only the first match per request is removed. The type is parsed as in
    /// AddMultipleLinksToFlow, but here a description lookup that yields no FlowDocumentLinkType
    /// makes the cast throw, and the catch records that link as an error. All removals share one
    /// transaction passed to RemoveLink and to NotifyObservers.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> DeleteMultipleLinksFromFlow(FlowLink[] links, string flowPath)
    {
        try
        {
            var document = GetDocument(flowPath);
            var removedLinks = new List<object>();
            var failedLinks = new List<string>();

            var transaction = new FlowDocumentTransaction
            {
                Description = "Delete Links"
            };

            foreach (var link in links)
            {
                try
                {
                    FlowDocumentLinkType parsedLinkType;
                    if (Enum.TryParse(typeof(FlowDocumentLinkType), link.LinkType, out object result))
                    {
                        parsedLinkType = (FlowDocumentLinkType)result;
                    }
                    else
                    {
                        parsedLinkType = (FlowDocumentLinkType)EnumProcessor.GetValueForDescription(typeof(FlowDocumentLinkType), link.LinkType);
                    }

                    // Find the link in the document
                    var linkToRemove = document.Links.FirstOrDefault(l =>
                        l.Start.Equals(link.SourceActionName, StringComparison.OrdinalIgnoreCase) &&
                        l.End.Equals(link.TargetActionName, StringComparison.OrdinalIgnoreCase) &&
                        l.LinkType == parsedLinkType);

                    if (linkToRemove != null)
                    {
                        document.RemoveLink(transaction, linkToRemove);
                        removedLinks.Add(new
                        {
                            link.SourceActionName,
                            link.TargetActionName
                        });
                    }
                    else
                    {
                        failedLinks.Add($"Link {link.SourceActionName} -> {link.TargetActionName} (not found)");
                    }
                }
                catch (Exception ex)
                {
                    failedLinks.Add($"Link {link.SourceActionName} -> {link.TargetActionName} (error: {ex.Message})");
                }
            }

            document.NotifyObservers(transaction);

            var response = new
            {
                RemovedLinks = removedLinks.ToArray(),
                FailedLinks = failedLinks.ToArray(),
                Message = $"Deleted {removedLinks.Count} links, failed {failedLinks.Count} links"
            };

            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Removes maps whose Start and End equal the requested paths ignoring case, the first match
    /// per request, under one shared transaction; unmatched requests are reported as not found.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> DeleteMultipleMapsFromFlow(FlowMap[] maps, string flowPath)
    {
        try
        {
            var document = GetDocument(flowPath);
            var deletedMaps = new List<object>();
            var failedMaps = new List<string>();

            var transaction = new FlowDocumentTransaction
            {
                Description = "Remove Maps"
            };

            foreach (var map in maps)
            {
                try
                {
                    // Find the map in the document using FlowDocumentItemMap with StartPath/EndPath
                    var mapToRemove = document.Maps.FirstOrDefault(m =>
                        m.Start.Equals(map.StartPath, StringComparison.OrdinalIgnoreCase) &&
                        m.End.Equals(map.EndPath, StringComparison.OrdinalIgnoreCase));

                    if (mapToRemove != null)
                    {
                        document.RemoveMap(transaction, mapToRemove);
                        deletedMaps.Add(new
                        {
                            map.StartPath,
                            map.EndPath
                        });
                    }
                    else
                    {
                        failedMaps.Add($"Map {map.StartPath} -> {map.EndPath} (not found)");
                    }
                }
                catch (Exception ex)
                {
                    failedMaps.Add($"Map {map.StartPath} -> {map.EndPath} (error: {ex.Message})");
                }
            }

            document.NotifyObservers(transaction);

            var response = new
            {
                DeletedMaps = deletedMaps.ToArray(),
                FailedMaps = failedMaps.ToArray(),
                Message = $"Deleted {deletedMaps.Count} maps, failed {failedMaps.Count} maps"
            };

            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Removes actions by name, matched ignoring case; RemoveAction gets the document's own
    /// spelling while deletedActions records the requested one. All removals share one transaction,
    /// notified once after the loop even when nothing was removed.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> DeleteMultipleActionsFromFlow(string[] actionNames, string flowPath)
    {
        try
        {
            var document = GetDocument(flowPath);
            var deletedActions = new List<string>();
            var failedActions = new List<string>();

            var transaction = new FlowDocumentTransaction
            {
                Description = "Delete Actions"
            };

            foreach (var actionName in actionNames)
            {
                try
                {
                    var actionToDelete = document.Actions.FirstOrDefault(a =>
                        a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

                    if (actionToDelete != null)
                    {
                        document.RemoveAction(transaction, actionToDelete.Name, true);
                        deletedActions.Add(actionName);
                    }
                    else
                    {
                        failedActions.Add($"{actionName} (not found)");
                    }
                }
                catch (Exception ex)
                {
                    failedActions.Add($"{actionName} (error: {ex.Message})");
                }
            }

            document.NotifyObservers(transaction);

            var response = new
            {
                DeletedActions = deletedActions.ToArray(),
                FailedActions = failedActions.ToArray(),
                Message = $"Deleted {deletedActions.Count} actions, failed {failedActions.Count} actions"
            };

            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Returns an action's layout as the JSON tree from GetLayoutNodeInfo, in the shape of fields,
    /// collections and references that ModifyFlowActionLayout accepts back. Unlike the other public
    /// operations here it carries no McpTool attribute.
    /// </summary>
    public Task<McpToolResponse> GetFlowActionLayout(string flowPath, string actionName)
    {
        try
        {
            var document = GetDocument(flowPath);
            var action = document.Actions.FirstOrDefault(a =>
                a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action '{actionName}' not found"));
            }

            // The pattern binds layout only when ItemData implements IHasLayout and its Layout is
            // non-null; both other cases give the no-layout error.
            if ((action.ItemData as IHasLayout)?.Layout is not { } layout)
            {
                return Task.FromResult(BuildErrorResponse("Action '" + actionName + "' has no layout information"));
            }

            var layoutInfo = GetLayoutNodeInfo(layout);
            return Task.FromResult(BuildSuccessResponse(flowPath, layoutInfo));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Applies a JSON layout description, in the shape GetLayoutNodeInfo produces, to an action's
    /// layout. ApplyLayoutChanges edits the layout in place and reports what it did; its errors are
    /// checked only after it has finished editing, and any error returns an error response listing
    /// them. Otherwise observers are notified and the change lists are returned.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> ModifyFlowActionLayout(string flowPath, string actionName, string layoutJson)
    {
        if (string.IsNullOrWhiteSpace(flowPath))
        {
            return Task.FromResult(BuildErrorResponse("flowPath cannot be null or empty"));
        }

        if (string.IsNullOrWhiteSpace(actionName))
        {
            return Task.FromResult(BuildErrorResponse("actionName cannot be null or empty"));
        }

        if (string.IsNullOrWhiteSpace(layoutJson))
        {
            return Task.FromResult(BuildErrorResponse("layoutJson cannot be null or empty"));
        }

        try
        {
            var document = GetDocument(flowPath);
            var action = document.Actions.FirstOrDefault(a =>
                a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action '{actionName}' not found"));
            }

            if ((action.ItemData as IHasLayout)?.Layout is not { } layout)
            {
                return Task.FromResult(BuildErrorResponse("Action '" + actionName + "' has no layout information"));
            }

            // Parse JSON and modify the layout
            var jsonLayout = JsonNode.Parse(layoutJson) as JsonObject;
            if (jsonLayout == null)
            {
                return Task.FromResult(BuildErrorResponse("Invalid JSON layout format"));
            }

            var transaction = new FlowDocumentTransaction
            {
                Description = "Modify Action Layout"
            };

            var modificationResult = ApplyLayoutChanges(layout, jsonLayout);

            if (modificationResult.Errors.Any())
            {
                return Task.FromResult(BuildErrorResponse("Layout modification failed: " + string.Join(", ", modificationResult.Errors)));
            }

            document.NotifyObservers(transaction);

            var response = new
            {
                AddedFields = modificationResult.AddedFields.ToArray(),
                RemovedFields = modificationResult.RemovedFields.ToArray(),
                SkippedFields = modificationResult.SkippedFields.ToArray(),
                AddedCollections = modificationResult.AddedCollections.ToArray(),
                RemovedCollections = modificationResult.RemovedCollections.ToArray(),
                AddedReferences = modificationResult.AddedReferences.ToArray(),
                RemovedReferences = modificationResult.RemovedReferences.ToArray(),
                Message = "Action layout modified successfully"
            };

            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }
    
    /// <summary>
    /// Removes named fields, collections or references from an action's layout, each given as a
    /// dot-separated path from the layout root. Every path goes through RemoveElementByPath and its
    /// outcome is merged in; blank paths are skipped and exceptions are recorded as failures for
    /// that path alone. Update and NotifyObservers run only when something was actually removed.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> RemoveLayoutElementsByPath(string flowPath, string actionName,
        string[] elementPaths)
    {
        if (string.IsNullOrWhiteSpace(flowPath))
        {
            return Task.FromResult(BuildErrorResponse("flowPath cannot be null or empty"));
        }

        if (string.IsNullOrWhiteSpace(actionName))
        {
            return Task.FromResult(BuildErrorResponse("actionName cannot be null or empty"));
        }

        if (elementPaths == null || elementPaths.Length == 0)
        {
            return Task.FromResult(BuildErrorResponse("elementPaths cannot be null or empty"));
        }

        try
        {
            // Get the flow document and action
            var document = GetDocument(flowPath);
            var action = document.Actions.FirstOrDefault(a =>
                a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action '{actionName}' not found"));
            }

            if ((action.ItemData as IHasLayout)?.Layout is not { } layout)
            {
                return Task.FromResult(BuildErrorResponse("Action '" + actionName + "' has no layout information"));
            }

            var transaction = new FlowDocumentTransaction
            {
                Description = "Remove Layout Elements"
            };

            var removalResult = new LayoutRemovalResult();
            
            foreach (var elementPath in elementPaths)
            {
                
                if (string.IsNullOrWhiteSpace(elementPath))
                {
                    removalResult.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Empty path" });
                    continue;
                }

                try
                {
                    var pathResult = RemoveElementByPath(layout, elementPath);
                    // MergeResult prefixes each entry of the sub-result with the requested path.
                    removalResult.MergeResult(pathResult, elementPath);
                }
                catch (Exception pathEx)
                {
                    removalResult.FailedElements.Add(new { ElementPath = elementPath, Error = pathEx.Message });
                }
            }

            if (removalResult.RemovedElements.Any())
            {
                document.Update(action);
                document.NotifyObservers(transaction);
            }
            
            // SuccessRate counts removals against requested paths, e.g. 2 removed out of 4 paths
            // gives 50; skipped and failed paths both lower it.
            var response = new
            {
                RemovedElements = removalResult.RemovedElements.ToArray(),
                FailedElements = removalResult.FailedElements.ToArray(),
                SkippedElements = removalResult.SkippedElements.ToArray(),
                Message = $"Removed {removalResult.RemovedElements.Count} elements, failed {removalResult.FailedElements.Count} elements, skipped {removalResult.SkippedElements.Count} elements",
                Summary = new
                {
                    OperationType = nameof(RemoveLayoutElementsByPath),
                    TotalRequested = elementPaths.Length,
                    SuccessfullyRemoved = removalResult.RemovedElements.Count,
                    Failed = removalResult.FailedElements.Count,
                    Skipped = removalResult.SkippedElements.Count,
                    SuccessRate = elementPaths.Length > 0 ? (double)removalResult.RemovedElements.Count / elementPaths.Length * 100 : 0
                }
            };
            
            return Task.FromResult(BuildSuccessResponse(flowPath, response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }


    /// <summary>
    /// Maps toolbox-visible templates to descriptors, optionally keeping only those whose Name or
    /// Description contains searchString ignoring case; a null or empty searchString keeps all of
    /// them. TemplateType is reported as its enum name.
    /// </summary>
    private IEnumerable<ActionTemplateDescriptor> GetActionDescriptors(IEnumerable<IFlowActionTemplate> templates, string searchString = null)
    {
        return templates
            .Where(template => template.ShowInToolbox)
            .Where(template => string.IsNullOrEmpty(searchString) ||
                              template.Name.Contains(searchString, StringComparison.OrdinalIgnoreCase) ||
                              template.Description.Contains(searchString, StringComparison.OrdinalIgnoreCase))
            .Select(template => new ActionTemplateDescriptor
            {
                TemplateName = template.Name,
                TemplateDescription = template.Description,
                Category = template.Category,
                TemplateType = template.TemplateType.ToString()
            });
    }

    /// <summary>
    /// Wraps a result for tools that act on a specific flow: it first queues an auto layout for the
    /// flow's window, then runs VerifyFlow and nests its response as Validations beside the result.
    /// VerifyFlow completes synchronously through Task.FromResult, so reading .Result does not
    /// wait, while the layout is only queued and may run after the response is built; a missing
    /// window does not change the response.
    /// </summary>
    private McpToolResponse BuildSuccessResponse(string flowPath, object message)
    {
        AutoLayoutFlowDiagram(flowPath);
        var validationsTask = VerifyFlow(flowPath);
        var result = new { Result = message, Validations = validationsTask.Result };

        return new McpToolResponse()
        {
            Success = true,
            Result = result
        };
    }

    /// <summary>
    /// Converts a layout into a JSON tree: name, read-only flag, fields with name and data type
    /// name, and child collections and references converted recursively. The keys match what
    /// ApplyLayoutChanges reads, so this output can be edited and sent back.
    /// </summary>
    private JsonObject GetLayoutNodeInfo(BaseLayout layout)
    {
        var nodeInfo = new JsonObject
        {
            ["name"] = layout.Name,
            ["isReadOnly"] = layout.IsReadOnly
        };

        // Fields information
        var fields = new JsonArray();

        foreach (BaseField field in layout.Fields)
        {
            fields.Add(new JsonObject
            {
                ["name"] = field.Name,
                ["dataType"] = field.DataType.ToString()
            });
        }

        nodeInfo["fields"] = fields;

        // Children (collections) information
        JsonArray children = new JsonArray();
        foreach (var child in layout.Children.OfType<BaseLayout>())
        {
            children.Add(GetLayoutNodeInfo(child));
        }
        nodeInfo["collections"] = children;

        // References information
        var references = new JsonArray();
        foreach (var reference in layout.Referenced.OfType<BaseLayout>())
        {
            references.Add(GetLayoutNodeInfo(reference));
        }

        nodeInfo["references"] = references;

        return nodeInfo;
    }

    /// <summary>
    /// Builds a JSON snapshot of one action: identity and role, layout tree, serialized MCP state,
    /// which link ports and link types it offers, and its map ports. The snapshot is wrapped by
    /// BuildSuccessResponse(flowPath, ...), so each call also queues an auto layout and runs
    /// verification.
    /// </summary>
    private Task<McpToolResponse> GetActionProperties(string flowPath, FlowDocumentItemAction action)
    {
        var actionNodeInfo = new JsonObject
        {
            ["Name"] = action.Name,
            ["Description"] = action.Description,
            ["TemplateName"] = action.ActionTemplateName,
            ["ActionRole"] = (action.ItemData as ISupportsActionRoleChange)?.ActionRole.ToString(),
            ["SupportsActionRoleChange"] = action.ItemData is ISupportsActionRoleChange
        };

        if (action.ItemData is IHasLayout layoutData)
        {
            // Layout is null in the snapshot when the action implements IHasLayout but has no
            // layout object.
            actionNodeInfo["Layout"] = JsonSerializer.SerializeToNode(layoutData.Layout is { } layout ? GetLayoutNodeInfo(layout) : null);
            actionNodeInfo["SupportsTreeLayout"] = layoutData.SupportsTreeLayout;
        }

        if (action.ItemData is ISupportMcpTool supportMcpTool)
        {
            // Serialize returns a string, so CurrentState holds the state as an escaped JSON
            // string rather than a nested object.
            actionNodeInfo["CurrentState"] = JsonSerializer.Serialize(supportMcpTool.GetState());
        }

        if (action.ItemData is FlowItemDataBase flowItemData)
        {
            // Both port flags start true and are switched off per template kind below; link types
            // are listed only for kinds that can link.
            var hasIncomingLinkPorts = true;
            var hasOutgoingLinkPorts = true;
            var availableLinkTypes = new List<string>();

            var template = action.ActionTemplate;

            // Decision templates always list the true and false link types, even when their ports
            // are turned off for a source action that is a context parameter or singleton.
            if (template is WorkflowActionTemplateDecision)
            {
                if (action.IsSource)
                {
                    // A source action keeps link ports only when it is not a context parameter or
                    // singleton; non-source actions keep both.
                    hasIncomingLinkPorts = hasOutgoingLinkPorts = !action.IsContextParameterOrSingleton;
                }

                availableLinkTypes.Add(FlowDocumentLinkType.ConditionalTrue.GetDescription());
                availableLinkTypes.Add(FlowDocumentLinkType.ConditionalFalse.GetDescription());
            }
            else if (template is WorkflowActionTemplateExplicitOr)
            {
                if (action.IsSource)
                {
                    hasIncomingLinkPorts = hasOutgoingLinkPorts = !action.IsContextParameterOrSingleton;
                }

                if (hasOutgoingLinkPorts)
                {
                    availableLinkTypes.Add(FlowDocumentLinkType.Normal.GetDescription());
                    availableLinkTypes.Add(FlowDocumentLinkType.Error.GetDescription());
                }
            }
            else if (template.TemplateType == FlowActionTemplateType.ForEachSummaryWriter)
            {
                // ForEachSummaryWriter templates, and any template type other than Processing, get
                // no link ports and no link types.
                hasIncomingLinkPorts = hasOutgoingLinkPorts = false;
            }
            else if (template.TemplateType != FlowActionTemplateType.Processing)
            {
                hasIncomingLinkPorts = hasOutgoingLinkPorts = false;
            }
            else
            {
                if (action.IsSource)
                {
                    hasIncomingLinkPorts = hasOutgoingLinkPorts = !action.IsContextParameterOrSingleton;
                }

                if (hasOutgoingLinkPorts)
                {
                    availableLinkTypes.Add(FlowDocumentLinkType.Normal.GetDescription());
                    availableLinkTypes.Add(FlowDocumentLinkType.Error.GetDescription());
                }
            }

            actionNodeInfo["HasIncomingLinkPorts"] = hasIncomingLinkPorts;
            actionNodeInfo["HasOutgoingLinkPorts"] = hasOutgoingLinkPorts;
            // Link ports are reported as a one-item array holding the action name, which is the
            // name AddMultipleLinksToFlow takes as source or target.
            actionNodeInfo["AvailableLinkTypes"] = JsonNode.Parse(JsonSerializer.Serialize(availableLinkTypes));

            if (hasIncomingLinkPorts)
            {
                actionNodeInfo["InputLinkPort"] = JsonNode.Parse(JsonSerializer.Serialize(new[] { action.Name }));
            }

            if (hasOutgoingLinkPorts)
            {
                actionNodeInfo["OutputLinkPort"] = JsonNode.Parse(JsonSerializer.Serialize(new[] { action.Name }));
            }
        }

        if (action.ItemData != null)
        {
            var view = GetFlowDocumentWindow(flowPath)?.DiagramView as DiagramViewFlowBaseWpf;
            var actionMeta = action.ItemData.GetDisplayMeta();
            if (actionMeta != null)
            {
                // The port tree is built on the view's dispatcher with a blocking Invoke, and only
                // when a diagram window is open; without one MapPorts is left out. Display text is
                // set before SetItems, and GetAllPorts then gives the ports that
                // AddMultipleMapsToFlow paths refer to.
                view?.Dispatcher.Invoke(() =>
                {
                    var actionTree = new TreeItem(actionMeta, view, null, action, PortDirection.Both)
                    {
                        TreeRenderer = new TreeRenderer()
                    };
                    TreeItemUtility.SetPortdirection(action.ItemData, actionTree, actionTree.ObjectPath, PortDirection.Both, actionMeta);

                    var displayText = new TreeRenderer().GetDisplayText(actionMeta, MemberType.Template);
                    actionTree.Text = displayText.Text;
                    actionTree.SetItems();

                    var ports = actionTree.GetAllPorts();
                    actionNodeInfo["MapPorts"] = JsonNode.Parse(JsonSerializer.Serialize(ports));
                });
            }
        }

        return Task.FromResult(BuildSuccessResponse(flowPath, actionNodeInfo));
    }

    /// <summary>
    /// Reconciles a layout with a JSON description, recursing into named collections and
    /// references. Fields are added when new, skipped when already present and removed when absent
    /// from the JSON; collections and references are recursed into when present, created when
    /// missing and removed when absent. Each section is touched only when its key holds an array,
    /// and read-only layouts neither gain nor lose members, though their existing children are
    /// still recursed into.
    /// </summary>
    private LayoutModificationResult ApplyLayoutChanges(BaseLayout layout, JsonObject jsonLayout)
    {
        var result = new LayoutModificationResult();

        // Update fields
        if (jsonLayout["fields"] is JsonArray fieldsArray && !layout.IsReadOnly)
        {
            // processedFields guards the removal pass: every field named in the JSON, whether
            // newly added or already there, is kept.
            var processedFields = new HashSet<string>();

            foreach (var fieldNode in fieldsArray)
            {
                if (fieldNode is not JsonObject fieldObj)
                    continue;

                var fieldName = fieldObj["name"]?.GetValue<string>();
                var dataTypeStr = fieldObj["dataType"]?.GetValue<string>();

                // Example: layout fields A and B, JSON fields A and C with the unparseable type
                // "Foo": A is skipped, C is added as String with a note, and B is removed if its
                // owning layout is set and not read-only.
                if (!string.IsNullOrEmpty(fieldName) && !string.IsNullOrEmpty(dataTypeStr))
                {
                    // Field actions only add new fields, do not update existing ones
                    if (layout.Fields.Contains(fieldName))
                    {
                        processedFields.Add(fieldName);
                        result.SkippedFields.Add(fieldName);
                    }
                    else
                    {
                        processedFields.Add(fieldName);
                        // Type names parse ignoring case; a failed parse does not reject the field
                        // but defaults it to String and records the original text in the result.
                        if (Enum.TryParse<DataType>(dataTypeStr, true, out var newDataType))
                        {
                            // Add new field with the specified data type (only if it doesn't exist)
                            var newField = layout.CreateField();
                            newField.Name = fieldName;
                            newField.DataType = newDataType;
                            layout.Fields.Add(newField);
                            result.AddedFields.Add(new { Name = fieldName, DataType = dataTypeStr });
                        }
                        else
                        {
                            // Add field with default data type since parsing failed
                            var newField = layout.CreateField();
                            newField.Name = fieldName;
                            newField.DataType = DataType.String; // Default fallback
                            layout.Fields.Add(newField);
                            result.AddedFields.Add(new { Name = fieldName, DataType = "String (defaulted from invalid type: " + dataTypeStr + ")" });
                        }
                    }
                }
                else
                {
                    // An entry missing name or dataType becomes an error, which makes
                    // ModifyFlowActionLayout return an error response.
                    result.Errors.Add($"Field definition missing name or dataType - field was not added");
                }
            }

            // Remove fields not in the layout, but preserve fields we just processed
            var fieldsToRemove = layout.Fields.OfType<BaseField>()
                .Where(f => f.Name != null && !processedFields.Contains(f.Name) && f.Layout != null && !f.Layout.IsReadOnly)
                .ToList();

            // Only fields whose owning Layout is set and not read-only were selected for removal;
            // a field with a null Layout is kept.
            foreach (var field in fieldsToRemove)
            {
                if (field.Name != null)
                {
                    layout.Fields.Remove(field.Name);
                    result.RemovedFields.Add(field.Name);
                }
            }
        }

        // Update collections
        if (jsonLayout["collections"] is JsonArray collectionsArray)
        {
            var processedCollections = new HashSet<string>();

            foreach (var collectionNode in collectionsArray)
            {
                if (collectionNode is not JsonObject collectionObj)
                    continue;

                var collectionName = collectionObj["name"]?.GetValue<string>();

                if (!string.IsNullOrEmpty(collectionName))
                {
                    processedCollections.Add(collectionName);

                    // Existing collections are matched by exact, case-sensitive name.
                    var existingChild = layout.Children.FirstOrDefault(c => c.Name == collectionName);
                    if (existingChild != null)
                    {
                        // Recursively modify existing child only
                        var childResult = ApplyLayoutChanges(existingChild, collectionObj);
                        // The nested JSON object is applied to the existing child with the same
                        // rules, and its results are prefixed with the collection name.
                        result.MergeSubResult(childResult, $"collection '{collectionName}'");
                    }
                    else if (!layout.IsReadOnly)
                    {
                        // Only add new collections
                        var newChild = layout.CreateLayout();
                        newChild.Name = collectionName;
                        layout.Children.Add(newChild);
                        result.AddedCollections.Add(collectionName);

                        // Continue building the hierarchy for the new child
                        var childResult = ApplyLayoutChanges(newChild, collectionObj);
                        // A new collection is filled from the same JSON entry right away, so a
                        // collection with its fields arrives complete in one call.
                        result.MergeSubResult(childResult, $"collection '{collectionName}'");
                    }
                    else
                    {
                        result.Errors.Add($"Cannot add collection '{collectionName}' to readonly layout");
                    }
                }
                else
                {
                    result.Errors.Add($"Collection definition missing name");
                }
            }

            // Remove collections not in the layout, but preserve ones we just processed
            var childrenToRemove = layout.Children
                .Where(c => !c.IsReadOnly && !processedCollections.Contains(c.Name))
                .ToList();

            // Read-only children are never removed and a read-only parent removes none; if the
            // "collections" key is missing, this block does not run and nothing is removed.
            if (!layout.IsReadOnly)
            {
                foreach (var child in childrenToRemove)
                {
                    layout.Children.Remove(child);
                    result.RemovedCollections.Add(child.Name);
                }
            }
        }

        // Update references
        if (jsonLayout["references"] is JsonArray referencesArray)
        {
            var processedReferences = new HashSet<string>();

            foreach (var referenceNode in referencesArray)
            {
                if (referenceNode is not JsonObject referenceObj)
                    continue;

                var referenceName = referenceObj["name"]?.GetValue<string>();

                if (!string.IsNullOrEmpty(referenceName))
                {
                    processedReferences.Add(referenceName);

                    // References follow the same rules as collections, matched by exact name in
                    // Referenced.
                    var existingReference = layout.Referenced.FirstOrDefault(r => r.Name == referenceName);
                    if (existingReference != null)
                    {
                        // Recursively modify existing reference only
                        var referenceResult = ApplyLayoutChanges(existingReference, referenceObj);
                        result.MergeSubResult(referenceResult, $"reference '{referenceName}'");
                    }
                    else if (!layout.IsReadOnly)
                    {
                        // Only add new references
                        var newReference = layout.CreateLayout();
                        newReference.Name = referenceName;
                        layout.Referenced.Add(newReference);
                        result.AddedReferences.Add(referenceName);

                        // Continue building the hierarchy for the new reference
                        var referenceResult = ApplyLayoutChanges(newReference, referenceObj);
                        result.MergeSubResult(referenceResult, $"reference '{referenceName}'");
                    }
                    else
                    {
                        result.Errors.Add($"Cannot add reference '{referenceName}' to readonly layout");
                    }
                }
                else
                {
                    result.Errors.Add($"Reference definition missing name");
                }
            }

            // Remove references not in the layout, but preserve ones we just processed
            var referencesToRemove = layout.Referenced
                .Where(r => !r.IsReadOnly && !processedReferences.Contains(r.Name))
                .ToList();

            if (!layout.IsReadOnly)
            {
                foreach (var reference in referencesToRemove)
                {
                    layout.Referenced.Remove(reference);
                    result.RemovedReferences.Add(reference.Name);
                }
            }
        }

        return result;
    }


    /// <summary>
    /// Removes one element named by a dot-separated path. A one-segment path is looked up in the
    /// root's fields, then collections, then references, and the first match is removed unless
    /// read-only; a longer path resolves its parent through FindLayoutByPath and applies the same
    /// lookup to the last segment. Misses and read-only elements are recorded as skipped, never as
    /// failures.
    /// </summary>
    private LayoutRemovalResult RemoveElementByPath(BaseLayout layout, string elementPath)
    {
        var result = new LayoutRemovalResult();

        var pathParts = elementPath.Split('.');

        // Handle single element removal
        if (pathParts.Length == 1)
        {
            var elementName = pathParts[0];
            
            // Handle fields
            if (layout.Fields.Contains(elementName))
            {
                var field = layout.Fields[elementName];
                // The ?? applies after the !, so a field whose Layout is null counts as removable
                // and a field on a read-only layout is skipped.
                if (!field.Layout?.IsReadOnly ?? true)
                {
                    layout.Fields.Remove(elementName);
                    result.RemovedElements.Add(elementPath);
                }
                else
                {
                    result.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Field is readonly" });
                }
                return result;
            }
            
            // Handle collections
            var collection = layout.Children.FirstOrDefault(c => c.Name == elementName);
            if (collection != null)
            {
                if (!collection.IsReadOnly)
                {
                    layout.Children.Remove(collection);
                    result.RemovedElements.Add(elementPath);
                }
                else
                {
                    result.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Collection is readonly" });
                }
                return result;
            }
            
            // Handle references
            var reference = layout.Referenced.FirstOrDefault(r => r.Name == elementName);
            if (reference != null)
            {
                if (!reference.IsReadOnly)
                {
                    layout.Referenced.Remove(reference);
                    result.RemovedElements.Add(elementPath);
                }
                else
                {
                    result.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Reference is readonly" });
                }
                return result;
            }
            
            result.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Element not found" });
            return result;
        }

        // Handle nested element removal
        var parentPath = string.Join(".", pathParts.Take(pathParts.Length - 1));
        // For example "Orders.Lines.Qty" splits into parent path "Orders.Lines" and child name
        // "Qty".
        var childName = pathParts[pathParts.Length - 1];
        
        // Find the parent layout
        var parentLayout = FindLayoutByPath(layout, parentPath);
        if (parentLayout == null)
        {
            result.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Parent path not found" });
            return result;
        }

        // Remove from parent layout
        if (parentLayout.Fields.Contains(childName))
        {
            var field = parentLayout.Fields[childName];
            if (!field.Layout?.IsReadOnly ?? true)
            {
                parentLayout.Fields.Remove(childName);
                result.RemovedElements.Add(elementPath);
            }
            else
            {
                result.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Field is readonly" });
            }
            return result;
        }
        
        if (parentLayout.Children.FirstOrDefault(c => c.Name == childName) is { } childCollection)
        {
            if (!childCollection.IsReadOnly)
            {
                parentLayout.Children.Remove(childCollection);
                result.RemovedElements.Add(elementPath);
            }
            else
            {
                result.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Collection is readonly" });
            }
            return result;
        }
        
        if (parentLayout.Referenced.FirstOrDefault(r => r.Name == childName) is { } childReference)
        {
            if (!childReference.IsReadOnly)
            {
                parentLayout.Referenced.Remove(childReference);
                result.RemovedElements.Add(elementPath);
            }
            else
            {
                result.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Reference is readonly" });
            }
            return result;
        }

        result.SkippedElements.Add(new { ElementPath = elementPath, Reason = "Element not found" });
        return result;
        
    }
    
    /// <summary>
    /// Walks a dot-separated path of collection and reference names from the root; at each step a
    /// child collection wins over a reference with the same name. A blank path returns the root and
    /// any missing segment returns null; fields are not considered, so a path cannot pass through a
    /// field.
    /// </summary>
    private BaseLayout FindLayoutByPath(BaseLayout rootLayout, string path)
    {
        if (string.IsNullOrWhiteSpace(path))
            return rootLayout;
        
        var pathParts = path.Split('.');
        var current = rootLayout;
        
        foreach (var part in pathParts)
        {
            // Look in children first
            var childLayout = current.Children.FirstOrDefault(c => c.Name == part);
            if (childLayout != null)
            {
                current = childLayout;
                continue;
            }
            
            // Look in references
            var referenceLayout = current.Referenced.FirstOrDefault(r => r.Name == part);
            if (referenceLayout != null)
            {
                current = referenceLayout;
                continue;
            }
            
            // Path not found
            return null;
        }
        
        return current;
    }

    /// <summary>
    /// Resolves a map path inside one action's port tree. The first segment names the action and is
    /// skipped because the tree's root stands for it; each later segment selects the first child
    /// whose Text equals it exactly. A one-segment path returns the root, and any miss returns
    /// null.
    /// </summary>
    private static TreeItem FindTreeItem(TreeItem root, string path)
    {
        var parts = path.Split('.');
        var current = root;
        for (int i = 1; i < parts.Length; i++)
        {
            current = current.Items.FirstOrDefault(t => t.Text == parts[i]);
            if (current == null)
                break;
        }
        return current;
    }

    /// <summary>
    /// Compares against the localized New Member label ignoring case; a null Text never matches.
    /// </summary>
    static bool IsNewMember(TreeItem t) => t.Text?.Equals(Localizable.Strings.NewMember, StringComparison.OrdinalIgnoreCase) == true;

    /// <summary>
    /// A node with metadata but no MetaElement is an object; a node with neither is neither object
    /// nor primitive.
    /// </summary>
    static bool IsObject(TreeItem t) => t.MetaElement == null && t.Meta != null;

    static bool IsPrimitive(TreeItem t) => t.MetaElement != null;

    /// <summary>
    /// True when at least one direct child is primitive; grandchildren are not checked.
    /// </summary>
    static bool HasElements(TreeItem t) => t.Items.Any(i => i.MetaElement != null);
}
