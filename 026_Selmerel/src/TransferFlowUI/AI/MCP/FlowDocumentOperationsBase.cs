/*
 * Exposes operations on flow diagrams open in the IDE as tool methods that return McpToolResponse.
 * The operations cover finding a document, searching and describing action templates through a
 * vector database, adding, inserting and removing actions, laying out the diagram, opening action
 * editors, and reading or writing an action's ItemData by reflection. Most methods resolve a
 * FlowDocument through GetDocument, which opens an optional file path or else falls back to the
 * selected or first open diagram window. Edits are grouped under a FlowDocumentTransaction that is
 * passed to the document's edit calls and then to NotifyObservers. Failures are mostly caught and
 * returned as error responses rather than thrown.
 */
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Windows;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.ServerManager.VectorDb;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Descriptions;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.AI.MCP;
using Selmerel.WindowsControlsWPF;
using Newtonsoft.Json;

namespace Selmerel.TransferFlowUI.AI.MCP;

public class FlowDocumentOperationsBase : AiClientContext, IFlowDocumentOperations
{
    /// <summary>
    /// A single service instance per object, shared by the template search and the parameter
    /// lookup. The documentation lookup creates its own instance instead.
    /// </summary>
    protected readonly IVectorDbService VectorDbService = new VectorDbService();

    public override string Category => "Flow Document";

    /// <summary>
    /// Resolves the flow document a tool should act on. With a path, the file is opened first so
    /// that its window is among the IDE's documents, and then the window whose FilePath equals the
    /// path (plain ==, so case-sensitive) is chosen. Without a path, the selected window wins if it
    /// passes the type filter, and otherwise the first window that passes is used. The body never
    /// awaits, so it completes synchronously. The result is null when the chosen window's
    /// CurrentInstance is not a FlowDocument.
    /// </summary>
    public async Task<FlowDocument> GetDocumentAsync(string filePath = null, string[] documentTypes = null)
    {
        try
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                IdeManager.Instance.ProjectController.OpenFile(filePath);
            }

            var flowDocuments = IdeManager.Instance.GetDocuments()
                .OfType<DocumentWindowDiagramWpf>();

            // documentTypes match as case-insensitive substrings of the window's class name. For
            // example, "Workflow" matches any window type whose name contains "workflow", and an
            // empty array means no filter.
            if (documentTypes != null && documentTypes.Length > 0)
            {
                flowDocuments = flowDocuments.Where(d => documentTypes.Any(type => d.GetType().Name.Contains(type, StringComparison.OrdinalIgnoreCase)));
            }

            DocumentWindowDiagramWpf flowDocumentWindow;
            if (string.IsNullOrEmpty(filePath))
            {
                var activeDocument = IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf;
                
                // The selected window only takes priority if it also matches the filter. A
                // selected dataflow window with the filter ["Workflow"] falls through to the first
                // matching open window.
                if (activeDocument != null && (documentTypes == null || documentTypes.Length == 0 || 
                    documentTypes.Any(type => activeDocument.GetType().Name.Contains(type, StringComparison.OrdinalIgnoreCase))))
                {
                    flowDocumentWindow = activeDocument;
                }
                else
                {
                    flowDocumentWindow = flowDocuments.FirstOrDefault();
                }
            }
            else
            {
                // With a path there is no fallback to the selected window: if no open diagram
                // window has exactly this FilePath, the result is null and the not-found error
                // follows.
                flowDocumentWindow = flowDocuments
                    .FirstOrDefault(d => d.FilePath == filePath);
            }

            if (flowDocumentWindow == null)
            {
                // The message lists the requested types. For example, ["Workflow","Dataflow"] with
                // a path gives "No Workflow or Dataflow document found at path …".
                string expectedTypes = documentTypes != null && documentTypes.Length > 0 
                    ? string.Join(" or ", documentTypes) 
                    : "flow";
                throw new InvalidOperationException($"No {expectedTypes} document found" + 
                    (string.IsNullOrEmpty(filePath) ? "" : $" at path {filePath}"));
            }

            return flowDocumentWindow.CurrentInstance as FlowDocument;
        }
        catch (Exception ex)
        {
            // Every failure, including the not-found case just above, leaves as
            // InvalidOperationException with "Error getting document:" prepended, so callers see
            // the original text nested inside.
            throw new InvalidOperationException($"Error getting document: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Convenience method for synchronous access to GetDocument
    /// </summary>
    protected FlowDocument GetDocument(string filePath = null, string[] documentTypes = null)
    {
        // GetDocumentAsync never awaits, so its task is already finished. GetResult then returns
        // the document or rethrows the InvalidOperationException itself rather than an
        // AggregateException.
        return GetDocumentAsync(filePath, documentTypes).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Runs several similarity searches in one call. The search category ("Workflow" or "Dataflow")
    /// comes from the target document rather than from the caller: the selected flow window when no
    /// path is given, otherwise the document at filePath. countPerQuery and templateType are passed
    /// unchanged to every individual query.
    /// </summary>
    [McpTool(true, true)]
    public async Task<McpToolResponse> SearchMultipleFlowTaskActionsAsync(string[] queryTexts, string filePath = null, string templateType = null, int countPerQuery = 5)
    {
        try
        {
            if (queryTexts == null || queryTexts.Length == 0)
            {
                return BuildErrorResponse("No query texts provided");
            }

            // A single blank or whitespace entry rejects the whole batch before any search runs.
            if (queryTexts.Any(string.IsNullOrWhiteSpace))
            {
                return BuildErrorResponse("Query texts cannot be empty");
            }

            string category;
            
            if (string.IsNullOrEmpty(filePath))
            {
                // Without a path, the selected window is read directly instead of through
                // GetDocument, so there is no fallback to other open windows. If no flow document
                // is selected, the result is an error response.
                var activeDocument = IdeManager.Instance?.SelectedDocument as DocumentWindowDiagramWpf;
                var activeFlowDocument = activeDocument?.CurrentInstance as FlowDocument;
                
                if (activeFlowDocument != null)
                {
                    category = DetermineCategoryFromDocument(activeFlowDocument);
                }
                else
                {
                    return BuildErrorResponse("No active flow document found and no file path provided. Please specify a file path or open a flow document.");
                }
            }
            else
            {
                // With a path, GetDocument opens the file if needed and throws if no window
                // matches. The catch below turns that into an error response.
                var flowDocument = GetDocument(filePath);
                category = DetermineCategoryFromDocument(flowDocument);
            }

            return await SearchMultipleFlowTaskActionsAsyncInternal(queryTexts, category, templateType, countPerQuery);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Validates the category, then checks the database in two steps: its info must load, and it
    /// must report itself configured. Each query is then searched on its own. A failing query only
    /// adds an entry to errors and the loop continues, so the overall response is still a success
    /// that carries both lists. For example, three queries with one failure give two result
    /// entries, one error and the summary "Processed 3 queries with 1 errors".
    /// </summary>
    private async Task<McpToolResponse> SearchMultipleFlowTaskActionsAsyncInternal(string[] queryTexts, string category, string templateType = null, int countPerQuery = 5)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(category))
            {
                return BuildErrorResponse("Category cannot be empty");
            }

            var proxy = Proxy;
            var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();
            
            // A missing database description is reported separately from an unconfigured database,
            // so the caller can tell which step failed.
            if (dbInfo is null)
            {
                return BuildErrorResponse("Unable to load vector database configuration");
            }

            var isVectorDbConfigured = await proxy.IsVectorDbConfiguredAsync();
            if (!isVectorDbConfigured)
            {
                return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
            }

            var results = new List<object>();
            var errors = new List<string>();

            foreach (var queryText in queryTexts)
            {
                try 
                {
                    var templates = await VectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, category, templateType, countPerQuery);
                    // Search hits are mapped to the same ActionTemplateDescriptor shape that
                    // GetActionDescriptors builds from loaded templates. The hit's LongDescription
                    // is used as the description text.
                    var actionDescriptors = templates.Select(t => new ActionTemplateDescriptor
                    {
                        TemplateName = t.TemplateName,
                        TemplateDescription = t.LongDescription,
                        Category = t.Category,
                        TemplateType = t.TemplateType
                    }).ToList();
                    
                    results.Add(new
                    {
                        queryText,
                        actionTemplates = actionDescriptors,
                        count = actionDescriptors.Count
                    });
                }
                catch (Exception ex)
                {
                    errors.Add($"Failed to process query '{queryText}': {ex.Message}");
                }
            }

            // The summary counts every query received, failed ones included. The error suffix
            // appears only when at least one query failed.
            return BuildSuccessResponse(new
            {
                results,
                errors,
                summary = $"Processed {queryTexts.Length} queries{(errors.Any() ? $" with {errors.Count} errors" : "")}"
            });
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Looks up the parameter list of one named template. Unlike the search tool, the caller
    /// supplies the category. The same two database checks run first. A null result from the
    /// service is reported as the template not existing in that category, and parameterCount echoes
    /// the size of the returned collection.
    /// </summary>
    public async Task<McpToolResponse> GetActionTemplateParameters(string actionTemplateName, string category)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionTemplateName))
            {
                return BuildErrorResponse("Action template name cannot be empty");
            }

            if (string.IsNullOrWhiteSpace(category))
            {
                return BuildErrorResponse("Category cannot be empty");
            }

            var proxy = Proxy;
            var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();
            
            if (dbInfo is null)
            {
                return BuildErrorResponse("Unable to load vector database configuration");
            }

            var isVectorDbConfigured = await proxy.IsVectorDbConfiguredAsync();
            if (!isVectorDbConfigured)
            {
                return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
            }

            var parameters = await VectorDbService.GetTemplateParametersAsync(dbInfo, actionTemplateName, category);
            
            if (parameters == null)
            {
                return BuildErrorResponse($"Action template '{actionTemplateName}' not found in category '{category}'");
            }

            return BuildSuccessResponse(new
            {
                actionTemplateName,
                category,
                parameters,
                parameterCount = parameters.Count
            });
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Filters templates by a case-insensitive substring of either name or description; a null or
    /// empty searchString keeps every template. The result is a deferred query, so the filter runs
    /// again each time it is enumerated. TemplateType is turned into its string form so that the
    /// shape matches the vector search results.
    /// </summary>
    protected IEnumerable<ActionTemplateDescriptor> GetActionDescriptors(IEnumerable<IFlowActionTemplate> templates, string searchString = null)
    {
        return templates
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
    /// The name comparison ignores case and the first match wins. An unknown name throws
    /// ArgumentException, which every calling tool turns into an error response.
    /// </summary>
    protected FlowDocumentItemAction GetAction(FlowDocument document, string actionName)
    {
        var action = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
        
        if (action == null)
        {
            throw new ArgumentException($"Action {actionName} not found in the flow document");
        }

        return action;
    }

    /// <summary>
    /// Builds an action that is not yet part of any document: the caller must still add or insert
    /// it and then notify observers. An explicit actionName is used as given. Otherwise the
    /// document's GetNextTaskName derives a name from the template. The template is fetched by name
    /// from FlowTemplateLoader before the name is chosen, because the name derivation needs it.
    /// </summary>
    protected FlowDocumentItemAction CreateAction(string actionTemplateName, string actionName, FlowDocument flowDocument = null)
    {
        if (string.IsNullOrWhiteSpace(actionTemplateName))
        {
            throw new ArgumentException("Action template name cannot be empty");
        }

        var template = FlowTemplateLoader.Instance.Get(actionTemplateName);
        // Without a given document, this lookup is given no path, so it resolves the selected or
        // first open flow window. The default action name is computed against that document.
        flowDocument ??= GetDocument();

        return new FlowDocumentItemAction
        {
            ActionTemplateName = template.Name,
            Name = !string.IsNullOrEmpty(actionName) ? actionName : flowDocument.GetNextTaskName(template),
            ActionTemplate = template
        };
    }

    /// <summary>
    /// Returns the verifier's Messages as the payload of a success response. The response therefore
    /// counts as a success even when those messages describe problems, as long as building or
    /// running the verifier does not throw.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> VerifyFlowDocument(string filePath = null)
    {
        try
        {
            var document = GetDocument(filePath);
            var verifier = FlowDocumentVerifier.Create(document, null);
            verifier.Verify(null);
            
            return Task.FromResult(BuildSuccessResponse(verifier.Messages));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Finds the diagram window itself rather than its document. It differs from GetDocument in
    /// four ways: it never opens the file, it compares paths ignoring case, it scans
    /// DockManagerDocumentWindows, and it returns null instead of throwing. Without a path it
    /// returns the selected window, or null when that window is not a diagram window.
    /// </summary>
    protected DocumentWindowDiagramWpf GetDocumentWindow(string filePath)
    {
        try
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return IdeManager.Instance?.SelectedDocument as DocumentWindowDiagramWpf;
            }
            
            var ideManager = IdeManager.Instance;
            if (ideManager?.DockManagerDocumentWindows == null)
            {
                return null;
            }
            
            foreach (var document in ideManager.DockManagerDocumentWindows)
            {
                if (document is DocumentWindowDiagramWpf diagramDoc)
                {
                    if (string.Equals(diagramDoc.FilePath, filePath, StringComparison.OrdinalIgnoreCase))
                    {
                        return diagramDoc;
                    }
                }
            }
            
            return null;
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Gets the appropriate verifier for the document context.
    /// </summary>
    /// <param name="documentContext">The document context.</param>
    /// <returns>The appropriate document verifier.</returns>
    [Obsolete("Use FlowDocumentVerifier.Create() instead. This method is kept for backward compatibility.")]
    protected virtual FlowDocumentVerifier GetDocumentVerifier(FlowDocumentContext documentContext)
    {
        // Delegates to the same FlowDocumentVerifier.Create call that VerifyFlowDocument uses,
        // passing the context's Document, so both routes build the verifier the same way.
        return FlowDocumentVerifier.Create(documentContext.Document, null);
    }

    /// <summary>
    /// Thin wrapper that turns PerformAutoLayout's failure tuple into an error response. The echoed
    /// filePath is null when the selected window was laid out.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> AutoLayoutFlowDiagram(string filePath = null)
    {
        try
        {
            var result = PerformAutoLayout(filePath);
            if (!result.success)
            {
                return Task.FromResult(BuildErrorResponse(result.error));
            }
            
            return Task.FromResult(BuildSuccessResponse(new { filePath, message = "Flow diagram auto layout completed successfully" }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Reports every failure as a (false, message) tuple instead of an exception, including
    /// exceptions raised during layout. The window must already be open, because GetDocumentWindow
    /// does not open files.
    /// </summary>
    protected (bool success, string error) PerformAutoLayout(string filePath)
    {
        try
        {
            var documentWindow = GetDocumentWindow(filePath);
            if (documentWindow == null)
            {
                return (false, $"Flow document window not found for path: {filePath}. Please ensure the flow is open in the IDE.");
            }

            var flowView = documentWindow.DiagramView as DiagramViewFlowBaseWpf;
            if (flowView == null)
            {
                return (false, "Unable to access diagram view for auto layout operation.");
            }

            // Nothing is recorded into this transaction. It only carries a description so that
            // observers receive a labelled notification after the nodes have moved.
            var transaction = new FlowDocumentTransaction
            {
                Description = "Auto Layout Flow Diagram"
            };

            // Layout moves the nodes first, then the view is redrawn, and only then are observers
            // notified, so listeners see the repositioned diagram.
            flowView.AutoLayout();
            flowView.RefreshDiagram(false);
            flowView.FlowDocument.NotifyObservers(transaction);

            return (true, string.Empty);
        }
        catch (Exception ex)
        {
            return (false, ex.Message);
        }
    }

    /// <summary>
    /// Maps each readable public property of ItemData to its ToString text, keeping only primitive,
    /// string, DateTime and enum types. Nullable types such as int? are excluded because they are
    /// not primitive. Null values become "null", a getter that throws becomes "Unable to read", and
    /// an action without ItemData yields an empty object.
    /// </summary>
    protected object GetActionProperties(FlowDocumentItemAction action)
    {
        if (action.ItemData == null)
        {
            return new { };
        }

        return action.ItemData.GetType()
          .GetProperties()
          .Where(p => p.CanRead && (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string) || p.PropertyType == typeof(DateTime) || p.PropertyType.IsEnum))
          .ToDictionary(
              p => p.Name,
              p => {
                  try
                  {
                      return p.GetValue(action.ItemData)?.ToString() ?? "null";
                  }
                  catch
                  {
                      return "Unable to read";
                  }
              }
          );
    }

    /// <summary>
    /// Appends one action without placing it relative to another. The steps run in order: resolve
    /// the document and a fresh transaction, create the action with its default name computed
    /// against that same document, add it, then notify observers with the transaction.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> AddActionToFlowDocument(string actionTemplateName, string flowDocumentPath = null, string actionName = null)
    {
        try
        {
            var (document, transaction) = GetDocumentAndTransactionForAddingAction(flowDocumentPath);
            var action = CreateAction(actionTemplateName, actionName, document);
            
            document.AddAction(action, transaction);
            CompleteTransaction(document, transaction);
            
            return Task.FromResult(BuildSuccessResponse(new { actionName = action.Name, message = "Action added successfully" }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Each template goes through InsertActionAfterInFlow with no previous-action path. It is
    /// therefore appended by a plain add, with its own transaction and notification. Added actions
    /// stay in the document even when later ones fail. For example, ["A","B","C"] with B failing
    /// leaves A and C added, returns Success false, and lists both in AddedActions.
    /// </summary>
    [McpTool(true, false)]
    public async Task<McpToolResponse> AddActionsToFlowDocument(string[] actionTemplateNames, string flowDocumentPath = null)
    {
        try
        {
            if (actionTemplateNames == null || !actionTemplateNames.Any())
            {
                return BuildErrorResponse("Action template names cannot be empty");
            }

            // The document is resolved before the loop, so a missing document fails the whole call
            // before any action is added.
            var document = GetDocument(flowDocumentPath);
            var transaction = new FlowDocumentTransaction
            {
                Description = "Add Multiple Actions"
            };

            var addedActions = new List<string>();
            var errors = new List<string>();

            foreach (var templateName in actionTemplateNames)
            {
                try
                {
                    var result = await InsertActionAfterInFlow(templateName, flowDocumentPath);
                    if (result.Success)
                    {
                        // dynamic binds to the anonymous result's name property set in
                        // InsertActionAfterInFlow. If that property were renamed, this line would
                        // throw at run time and the failure would be recorded as a per-template
                        // error.
                        dynamic actionResult = result.Result;
                        addedActions.Add(actionResult.name);
                    }
                    else
                    {
                        errors.Add($"Failed to add action {templateName}: {result.ErrorMessage}");
                    }
                }
                catch (Exception ex)
                {
                    errors.Add($"Failed to add action {templateName}: {ex.Message}");
                }
            }

            if (errors.Any())
            {
                // Built directly rather than through BuildErrorResponse, so that the list of
                // actions already added travels together with the joined error text.
                return new McpToolResponse
                {
                    Success = false,
                    Result = new { AddedActions = addedActions, Errors = errors },
                    ErrorMessage = string.Join("\n", errors)
                };
            }

            return BuildSuccessResponse(new
            {
                Message = $"Actions {string.Join(", ", addedActions)} have been added to the dataflow successfully",
                AddedActions = addedActions
            });
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// nextActionLayoutTreePath names the existing action that the new one goes before. Without it,
    /// the action is simply added and mappings is null. Otherwise mappings holds the text counting
    /// the maps from the new action to that target.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> InsertActionBeforeInFlow(string actionTemplateName, string dataflowPath = null, string nextActionLayoutTreePath = null, string actionName = null)
    {
        try
        {
            var (document, transaction) = GetDocumentAndTransactionForAddingAction(dataflowPath);
            var action = CreateAction(actionTemplateName, actionName, document);

            var result = PositionAndInsertAction(action, nextActionLayoutTreePath, DropAction.InsertBefore, document, transaction);
            CompleteTransaction(document, transaction);

            return Task.FromResult(BuildSuccessResponse(new
            {
                name = action.Name,
                message = "Action added successfully",
                mappings = result.MappingInfo
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Mirror of the insert-before tool. The new action is placed one node width to the right of
    /// the target named by previousActionLayoutTreePath, and the mapping count runs from the target
    /// to the new action.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> InsertActionAfterInFlow(string actionTemplateName, string dataflowPath = null,
        string previousActionLayoutTreePath = null, string actionName = null)
    {
        try
        {
            var (document, transaction) = GetDocumentAndTransactionForAddingAction(dataflowPath);
            var action = CreateAction(actionTemplateName, actionName, document);

            var result = PositionAndInsertAction(action, previousActionLayoutTreePath, DropAction.InsertAfter, document, transaction);
            CompleteTransaction(document, transaction);

            return Task.FromResult(BuildSuccessResponse(new
            {
                name = action.Name,
                message = "Action added successfully",
                mappings = result.MappingInfo
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// An unknown name throws in GetAction before any transaction exists, so nothing changes. The
    /// response echoes the name as the caller wrote it, not the stored casing.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> RemoveActionFromFlowDocument(string actionName, string filePath = null)
    {
        try
        {
            var document = GetDocument(filePath);
            var action = GetAction(document, actionName);
            
            var transaction = new FlowDocumentTransaction
            {
                Description = "Remove Action"
            };

            document.RemoveAction(transaction, action);
            document.NotifyObservers(transaction);
            
            return Task.FromResult(BuildSuccessResponse(new { action = actionName }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Places a new action next to an existing one and links it in when the document allows. An
    /// empty path means a plain add with null mapping info. Otherwise the target is the action
    /// named by the path's TopMetaName, and the new node takes the target's Y and a shifted X. The
    /// method returns the count of maps between the two actions as text.
    /// </summary>
    protected (FlowDocumentItemAction Action, string MappingInfo) PositionAndInsertAction(FlowDocumentItemAction action,
        string targetActionLayoutTreePath, DropAction insertType, FlowDocument document, FlowDocumentTransaction transaction)
    {
        if (string.IsNullOrEmpty(targetActionLayoutTreePath))
        {
            document.AddAction(action, transaction);
            return (action, null);
        }

        var objectPath = new ObjectPath(targetActionLayoutTreePath);
        var targetAction = document.Actions[objectPath.TopMetaName];

        var targetNodeBounds = targetAction.NodeBounds.NormalBounds;

        // The coordinates are truncated by the int casts, so a target at X 200.7 starts from 200.
        var targetPoint = new Point((int)targetNodeBounds.X, (int)targetNodeBounds.Y);
        
        // One full node width is the offset. A target at X=200 with width 120 puts the new action
        // at X=320 when inserting after and X=80 when inserting before, both at the target's Y.
        if (insertType == DropAction.InsertAfter)
        {
            targetPoint.X += (int)targetNodeBounds.Width;
        }
        else // InsertBefore
        {
            targetPoint.X -= (int)targetNodeBounds.Width;
        }
        
        // Set the action's bounds
        var newActionBounds = action.GetBoundsInfo(targetPoint.X, targetPoint.Y, action.ActionTemplate);
        // The bounds are set before the insert attempt, so both the insert and the fallback add
        // use the computed position.
        action.NodeBounds = newActionBounds;

        if (document.CanInsert(action, targetActionLayoutTreePath, insertType))
        {
            // Wait blocks until the document's insert task ends. A failure surfaces wrapped in
            // AggregateException and is caught by the calling tool.
            document.InsertAction(action, targetActionLayoutTreePath, insertType, null ,true, transaction).Wait();
        }
        else
        {
            // When CanInsert refuses, the action is still added at the computed position, just
            // unlinked. The call does not fail, and the mapping count reflects whatever maps
            // happen to exist.
            document.AddAction(action, transaction);
        }

        // Maps are matched by the first segment of End. After an insert, the maps run from the
        // target to the new action. Before an insert, they run from the new action to the target.
        int numberOfMaps = insertType == DropAction.InsertAfter ? 
            document.Maps.GetAllForAction(targetAction.Name, true)
                .Where(m => m.End == action.Name || m.End.StartsWith(action.Name + ".")).Count() :
            document.Maps.GetAllForAction(action.Name, true)
                .Where(m => m.End == targetAction.Name || m.End.StartsWith(targetAction.Name + ".")).Count();

        // The "." suffix test keeps similar names apart: with the new action "Load", an End of
        // "Load.Out" counts but "Loader.Out" does not. Two maps after an insert-after of Load
        // following Read give "Number of mappings between Read and Load: 2".
        var mappingInfo = insertType == DropAction.InsertAfter ?
            $"Number of mappings between {targetAction.Name} and {action.Name}: {numberOfMaps}" :
            $"Number of mappings between {action.Name} and {targetAction.Name}: {numberOfMaps}";

        return (action, mappingInfo);
    }

    /// <summary>
    /// Pairs the resolved document with a fresh "Add Action" transaction. The caller records its
    /// edits into that transaction and must then pass both to CompleteTransaction.
    /// </summary>
    protected (FlowDocument document, FlowDocumentTransaction transaction) GetDocumentAndTransactionForAddingAction(string flowDocumentPath)
    {
        var document = GetDocument(flowDocumentPath);
        var transaction = new FlowDocumentTransaction
        {
            Description = "Add Action"
        };
        return (document, transaction);
    }

    protected void CompleteTransaction(FlowDocument document, FlowDocumentTransaction transaction)
    {
        // Notifying observers is the only completion step: the edits are already applied by the
        // time observers receive the transaction.
        document.NotifyObservers(transaction);
    }

    /// <summary>
    /// Checks that the action exists in the document returned by GetDocument, then opens its editor
    /// through the diagram view of the window returned by GetDocumentWindow. The flag passed to
    /// ShowEditorByAction is the only difference from the fixed-template variant below.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> ShowActionEditor(string actionName, string filePath = null)
    {
        try
        {
            var document = GetDocument(filePath);
            var action = GetAction(document, actionName);
            var documentWindow = GetDocumentWindow(filePath);

            if (documentWindow == null)
            {
                return Task.FromResult(BuildErrorResponse($"Flow document window not found for path: {filePath}"));
            }

            var flowView = documentWindow.DiagramView as DiagramViewFlowBaseWpf;
            if (flowView == null)
            {
                return Task.FromResult(BuildErrorResponse("Unable to access diagram view for showing action editor"));
            }

            flowView.ShowEditorByAction(action, false);

            return Task.FromResult(BuildSuccessResponse(new
            {
                actionName = actionName,
                message = $"Action editor opened for '{actionName}'"
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Identical to ShowActionEditor except that ShowEditorByAction receives true, and the message
    /// says the template is fixed.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> ShowActionEditorWithFixedTemplate(string actionName, string filePath = null)
    {
        try
        {
            var document = GetDocument(filePath);
            var action = GetAction(document, actionName);
            var documentWindow = GetDocumentWindow(filePath);

            if (documentWindow == null)
            {
                return Task.FromResult(BuildErrorResponse($"Flow document window not found for path: {filePath}"));
            }

            var flowView = documentWindow.DiagramView as DiagramViewFlowBaseWpf;
            if (flowView == null)
            {
                return Task.FromResult(BuildErrorResponse("Unable to access diagram view for showing action editor"));
            }

            flowView.ShowEditorByAction(action, true);

            return Task.FromResult(BuildSuccessResponse(new
            {
                actionName = actionName,
                message = $"Action editor opened for '{actionName}' with fixed template"
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Derives the category exactly as the search tool does, from the selected flow window or the
    /// document at filePath. It then hands off to the internal lookup.
    /// </summary>
    [McpTool(true, true)]
    public async Task<McpToolResponse> GetActionTemplateDocumentation(string actionTemplateName, string filePath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionTemplateName))
            {
                return BuildErrorResponse("Action template name cannot be empty");
            }

            string category;
            
            if (string.IsNullOrEmpty(filePath))
            {
                var activeDocument = IdeManager.Instance?.SelectedDocument as DocumentWindowDiagramWpf;
                var activeFlowDocument = activeDocument?.CurrentInstance as FlowDocument;
                
                if (activeFlowDocument != null)
                {
                    category = DetermineCategoryFromDocument(activeFlowDocument);
                }
                else
                {
                    return BuildErrorResponse("No active flow document found and no file path provided. Please specify a file path or open a flow document.");
                }
            }
            else
            {
                var flowDocument = GetDocument(filePath);
                category = DetermineCategoryFromDocument(flowDocument);
            }

            return await GetActionTemplateDocumentationInternal(actionTemplateName, category);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Looks up the template in FlowTemplateLoader, and a null template gives an error response.
    /// The usage text is the vector database's LongDescription when the database is available and
    /// knows the template. Otherwise TemplateUsageInstructions supplies it. The category argument
    /// is only used for the database query; the category in the response comes from the template
    /// itself.
    /// </summary>
    private async Task<McpToolResponse> GetActionTemplateDocumentationInternal(string actionTemplateName, string category)
    {
        try
        {
            var template = FlowTemplateLoader.Instance.Get(actionTemplateName);
            
            if (template == null)
            {
                return BuildErrorResponse($"Action template {actionTemplateName} not found");
            }
            
            // Creating the instance requires ItemDataType to have a parameterless constructor. If
            // it has none, the exception ends in the error response below.
            var itemData = (IFlowItemData)Activator.CreateInstance(template.ItemDataType);

            var proxy = Proxy;
            var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();
            // The configured check runs only when the database info has loaded. An absent or
            // unconfigured database is not an error here; it only skips the database lookup.
            var isVectorDbConfigured = dbInfo != null && await proxy.IsVectorDbConfiguredAsync();
            ActionTemplateInfo templateInfo = null;
            string usageInstructions = null;

            if (isVectorDbConfigured)
            {
                try
                {
                    var vectorDbService = new VectorDbService();
                    templateInfo = await vectorDbService.GetActionTemplateInfoAsync(dbInfo, actionTemplateName, category);
                    if (templateInfo != null)
                    {
                        usageInstructions = templateInfo.LongDescription;
                    }
                }
                catch (Exception)
                {
                    // Ignore vector database errors and fall back to hardcoded descriptions
                }
            }

            // Fallback to hardcoded usage instructions if vector database is not available or doesn't have the template
            if (string.IsNullOrWhiteSpace(usageInstructions))
            {
                usageInstructions = TemplateUsageInstructions.GetInstructions(actionTemplateName);
            }

            var resultData = new
            {
                actionTemplateName = template.Name,
                usageInstructions = usageInstructions,
                Category = template.Category,
                templateType = template.TemplateType.ToString()
            };

            return BuildSuccessResponse(resultData);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Type checks come first. After them, the lowercase type name is searched, so a class named
    /// "MyWorkflowDocument" yields "Workflow". Workflow is tested before Dataflow, so a name
    /// containing both words maps to "Workflow". A null document fails both type checks and throws
    /// NullReferenceException at GetType, and any other type throws InvalidOperationException.
    /// Callers catch both.
    /// </summary>
    private string DetermineCategoryFromDocument(FlowDocument document)
    {
        if (document is WorkflowDocumentBase)
        {
            return "Workflow";
        }
        else if (document is DataflowDocument)
        {
            return "Dataflow";
        }
        else
        {
            // Fallback: check by document type name
            var typeName = document.GetType().Name.ToLowerInvariant();
            if (typeName.Contains("workflow"))
            {
                return "Workflow";
            }
            else if (typeName.Contains("dataflow"))
            {
                return "Dataflow";
            }
        }

        throw new InvalidOperationException($"Unable to determine category from document type: {document.GetType().Name}");
    }

    /// <summary>
    /// Reads parameter objects from JSON into a dictionary keyed by Name. Blank input, a null
    /// result or any exception all yield an empty dictionary rather than an error.
    /// </summary>
    private Dictionary<string, ParameterObject> DeserializeParameters(string json)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return new Dictionary<string, ParameterObject>();
            }

            // A bare object is wrapped so it parses as a list: {"Name":"a"} becomes
            // [{"Name":"a"}]. Input that already starts with "[" or ends with "]" is left as it
            // is.
            if (!json.StartsWith("[") && !json.EndsWith("]"))
            {
                json = $"[{json}]";
            }

            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Error,
                Error = (sender, args) => {
                    // Every error is marked handled, so the serializer continues past the failing
                    // member, including unknown members that MissingMemberHandling.Error reports,
                    // instead of aborting the whole list.
                    args.ErrorContext.Handled = true;
                }
            };

            var parameters = JsonConvert.DeserializeObject<List<ParameterObject>>(json, settings);
            if (parameters == null)
            {
                return new Dictionary<string, ParameterObject>();
            }

            // Two entries with the same Name make ToDictionary throw. The catch then returns an
            // empty dictionary for the whole input.
            return parameters.ToDictionary(p => p.Name, p => p);
        }
        catch (Exception)
        {
            return new Dictionary<string, ParameterObject>();
        }
    }

    /// <summary>
    /// Shared helper for the type-specific create tools. It completes the path, refuses to
    /// overwrite an existing file, makes sure the directory exists and then calls
    /// createDocumentAction with the final path. The success message states the document was
    /// created, saved and opened, so the callback is responsible for all three. Exceptions from the
    /// callback become error responses, but a directory created just before it remains.
    /// </summary>
    protected Task<McpToolResponse> CreateNewFlowDocument(string filePath, string expectedExtension, string documentTypeName, Action<string> createDocumentAction)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return Task.FromResult(BuildErrorResponse($"{documentTypeName} path cannot be empty"));
            }

            // Ensure the file has the correct extension
            if (!filePath.EndsWith(expectedExtension, StringComparison.OrdinalIgnoreCase))
            {
                // The extension test ignores case. With expectedExtension ".abc", "Orders" becomes
                // "Orders.abc" while "Orders.ABC" is kept as it is.
                filePath += expectedExtension;
            }

            // Check if file already exists
            if (File.Exists(filePath))
            {
                return Task.FromResult(BuildErrorResponse($"A {documentTypeName} already exists at path: {filePath}"));
            }

            // Ensure the directory exists
            var directory = Path.GetDirectoryName(filePath);
            // A bare file name has an empty directory part and is skipped. An existing directory
            // is left alone.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Create the new document
            createDocumentAction(filePath);

            var fileName = Path.GetFileNameWithoutExtension(filePath);
            return Task.FromResult(BuildSuccessResponse(new 
            { 
                filePath = filePath,
                documentName = fileName,
                message = $"New {documentTypeName} '{fileName}' created, saved, and opened successfully at {filePath}",
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Opens a file that must already exist on disk, then confirms the open by finding a diagram
    /// window whose FilePath equals the path and whose instance is a FlowDocument. The comparison
    /// uses ==, so the path must match the stored one exactly, including case.
    /// </summary>
    public Task<McpToolResponse> OpenFlowDocumentInIDE(string flowDocumentPath)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(flowDocumentPath))
            {
                return Task.FromResult(BuildErrorResponse("Flow document path cannot be empty"));
            }

            if (!File.Exists(flowDocumentPath))
            {
                return Task.FromResult(BuildErrorResponse($"Flow document file not found at path: {flowDocumentPath}"));
            }

            // Open the file in the IDE
            IdeManager.Instance.ProjectController.OpenFile(flowDocumentPath);

            // Verify that the document was opened successfully
            var flowDocument = IdeManager.Instance.GetDocuments()
                .OfType<DocumentWindowDiagramWpf>()
                .FirstOrDefault(d => d.FilePath == flowDocumentPath)?.CurrentInstance as FlowDocument;

            if (flowDocument == null)
            {
                return Task.FromResult(BuildErrorResponse("Failed to load and open flow document"));
            }

            var fileName = Path.GetFileNameWithoutExtension(flowDocumentPath);
            // documentType reports the runtime class name of the loaded document, which tells the
            // caller which kind of flow was opened.
            var flowDocumentType = flowDocument.GetType().Name;

            return Task.FromResult(BuildSuccessResponse(new 
            { 
                filePath = flowDocumentPath,
                documentName = fileName,
                documentType = flowDocumentType,
                message = $"Flow document '{fileName}' ({flowDocumentType}) loaded and opened successfully in the IDE from {flowDocumentPath}",
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Returns the layout tree that ItemDataDescriptors builds from the action's ItemData. The
    /// action is matched by name ignoring case. A missing action is reported here as an error
    /// response rather than through GetAction's exception.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> GetActionLayoutStructure(string actionName, string flowFilePath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }

            var document = GetDocument(flowFilePath);
            
            var targetAction = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
            
            if (targetAction == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} not found in the flow document."));
            }

            var layoutTreeNode = ItemDataDescriptors.GetLayoutStructure(targetAction.ItemData);
            return Task.FromResult(BuildSuccessResponse(new { actionName, layoutTreeNode }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Lists the readable public properties and the public fields of the action's ItemData,
    /// skipping members marked XmlIgnore, Browsable(false) or System.Text.Json's JsonIgnore. Each
    /// entry carries the current value as text, a read-only flag, the Description attribute text
    /// and every other attribute. Values that cannot be read are reported with a placeholder, so
    /// the listing itself does not fail.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> GetActionItemDataProperties(string actionName, string workflowPath = null)
    {
        try
        {
            var document = GetDocument(workflowPath);
            var action = GetAction(document, actionName);

            if (action.ItemData == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action '{actionName}' has no ItemData"));
            }

            var itemDataType = action.ItemData.GetType();
            
            var properties = itemDataType.GetProperties()
                .Where(p => p.CanRead && !IsIgnoredProperty(p))
                .Select(p => new
                {
                    name = p.Name,
                    type = p.PropertyType.Name,
                    currentValue = GetPropertyValue(p, action.ItemData),
                    isReadOnly = !p.CanWrite,
                    description = GetPropertyDescription(p),
                    attributes = GetPropertyAttributes(p)
                })
                .ToList();

            // For fields, read-only means declared readonly (IsInitOnly), which is also the
            // condition under which the set tool refuses to write a field.
            var fields = itemDataType.GetFields()
                .Where(f => f.IsPublic && !IsIgnoredField(f))
                .Select(f => new
                {
                    name = f.Name,
                    type = f.FieldType.Name,
                    currentValue = GetFieldValue(f, action.ItemData),
                    isReadOnly = f.IsInitOnly,
                    description = GetFieldDescription(f),
                    attributes = GetFieldAttributes(f)
                })
                .ToList();

            return Task.FromResult(BuildSuccessResponse(new
            {
                actionName,
                actionTemplateName = action.ActionTemplateName,
                itemDataTypeName = itemDataType.Name,
                properties,
                fields,
                message = $"Successfully retrieved {properties.Count} properties and {fields.Count} fields for action '{actionName}'"
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// A property is hidden from the listing, and refused by the set tool, when any of the three
    /// attributes applies. Only System.Text.Json's JsonIgnore is checked, as the fully qualified
    /// name shows.
    /// </summary>
    private bool IsIgnoredProperty(PropertyInfo prop)
    {
        // Check for [XmlIgnore] attribute
        if (prop.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), true).Any())
            return true;
            
        // Check for [Browsable(false)] attribute
        var browsableAttr = prop.GetCustomAttributes(typeof(BrowsableAttribute), true)
            .FirstOrDefault() as BrowsableAttribute;
        if (browsableAttr != null && !browsableAttr.Browsable)
            return true;
            
        // Check for [JsonIgnore] attribute
        if (prop.GetCustomAttributes(typeof(System.Text.Json.Serialization.JsonIgnoreAttribute), true).Any())
            return true;
            
        // Don't filter out mutable properties - users should be able to see all properties that might be useful for debugging/configuration
        return false;
    }

    /// <summary>
    /// Field counterpart of IsIgnoredProperty with the same three-attribute rule. The set tool also
    /// consults it before writing a field.
    /// </summary>
    private bool IsIgnoredField(FieldInfo field)
    {
        if (field.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), true).Any())
            return true;
            
        var browsableAttr = field.GetCustomAttributes(typeof(BrowsableAttribute), true)
            .FirstOrDefault() as BrowsableAttribute;
        if (browsableAttr != null && !browsableAttr.Browsable)
            return true;
            
        if (field.GetCustomAttributes(typeof(System.Text.Json.Serialization.JsonIgnoreAttribute), true).Any())
            return true;
            
        // Don't filter out mutable fields - users should be able to see all fields that might be useful for debugging/configuration
        return false;
    }

    /// <summary>
    /// Each name/value pair is handled independently. A property is looked up first and a public
    /// field second. Properties need a setter, fields must not be readonly, and neither may be
    /// ignored. Values are converted by ConvertValue and written directly by reflection. Failures
    /// collect in errors while the response stays a success. For example,
    /// [("Timeout","30"),("Missing","x")] on an int Timeout sets one value and yields the message
    /// "Set 1 properties/fields with 1 errors".
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> SetActionItemDataProperties(string actionName, (string propertyName, string newValue)[] propertyValues, string workflowPath = null)
    {
        try
        {
            var document = GetDocument(workflowPath);
            var action = GetAction(document, actionName);

            if (action.ItemData == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action '{actionName}' has no ItemData"));
            }

            var itemDataType = action.ItemData.GetType();
            var results = new List<object>();
            var errors = new List<string>();

            // The writes below do not go through the transaction. It only labels the single
            // notification sent after the loop.
            var transaction = new FlowDocumentTransaction
            {
                Description = $"Set properties for {actionName}"
            };

            foreach (var (propertyName, newValue) in propertyValues)
            {
                try
                {
                    // GetProperty without flags matches public members by exact, case-sensitive
                    // name. An ambiguous name throws AmbiguousMatchException, which is caught for
                    // this pair alone.
                    var property = itemDataType.GetProperty(propertyName);
                    if (property == null)
                    {
                        var field = itemDataType.GetField(propertyName);
                        if (field == null)
                        {
                            errors.Add($"Property or field '{propertyName}' not found on {itemDataType.Name}");
                            continue;
                        }

                        if (!field.IsPublic || field.IsInitOnly || IsIgnoredField(field))
                        {
                            errors.Add($"Field '{propertyName}' is not writable or is marked as ignored");
                            continue;
                        }

                        // A conversion failure throws before SetValue, so a bad value leaves the
                        // field unchanged and is recorded as an error for this pair.
                        var convertedValue = ConvertValue(newValue, field.FieldType);
                        field.SetValue(action.ItemData, convertedValue);
                        results.Add(new { property = propertyName, newValue = convertedValue?.ToString() ?? "null", type = "Field" });
                    }
                    else
                    {
                        if (!property.CanWrite || IsIgnoredProperty(property))
                        {
                            errors.Add($"Property '{propertyName}' is read-only or is marked as ignored");
                            continue;
                        }

                        var convertedValue = ConvertValue(newValue, property.PropertyType);
                        property.SetValue(action.ItemData, convertedValue);
                        results.Add(new { property = propertyName, newValue = convertedValue?.ToString() ?? "null", type = "Property" });
                    }
                }
                catch (Exception ex)
                {
                    errors.Add($"Failed to set {propertyName}: {ex.Message}");
                }
            }

            // Observers are notified once, and only when at least one value was written. An empty
            // or entirely failed batch sends no notification.
            if (results.Any())
            {
                document.NotifyObservers(transaction);
            }

            return Task.FromResult(BuildSuccessResponse(new
            {
                actionName,
                actionTemplateName = action.ActionTemplateName,
                itemDataTypeName = itemDataType.Name,
                updatedValues = results,
                errors,
                message = $"Set {results.Count} properties/fields" + (errors.Any() ? $" with {errors.Count} errors" : "")
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Turns user text into a value of targetType. An empty string or "null" in any case gives
    /// null. A Nullable type is unwrapped first, so int? is parsed as int. Known simple types are
    /// parsed directly. Other types try, in order: a string constructor, JSON when the text starts
    /// with "{" or "[", a new instance with a writable Text or Value property, then
    /// Convert.ChangeType. Parse errors from the simple branches propagate unchanged; only the
    /// later branches rewrap as ArgumentException.
    /// </summary>
    private object ConvertValue(string value, Type targetType)
    {
        if (string.IsNullOrEmpty(value) || value.Equals("null", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        targetType = Nullable.GetUnderlyingType(targetType) ?? targetType;

        // Try primitive types first
        if (targetType == typeof(string))
            return value;
        
        // Parsing ignores case, so "red" gives Red. Enum.Parse also accepts numeric strings and
        // comma-separated flag names.
        if (targetType.IsEnum)
            return Enum.Parse(targetType, value, true);
        
        // bool.Parse accepts "true" and "False" in any case, with surrounding whitespace, but not
        // "1" or "yes".
        if (targetType == typeof(bool))
            return bool.Parse(value);
        
        // int.Parse uses the current culture. Out-of-range text such as "3000000000" throws
        // OverflowException, which the caller records as an error for that pair.
        if (targetType == typeof(int))
            return int.Parse(value);
        
        if (targetType == typeof(long))
            return long.Parse(value);
        
        // double and decimal are read with a dot as the decimal mark first, then with the current
        // culture. DateTime is parsed with the current culture.
        if (targetType == typeof(double))
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var doubleValue) ? doubleValue : double.Parse(value);
        
        // For example, "2,5" fails the invariant attempt because NumberStyles.Float allows no
        // group separator. It then goes to decimal.Parse with the current culture and gives 2.5
        // under a culture whose decimal mark is a comma.
        if (targetType == typeof(decimal))
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var decimalValue) ? decimalValue : decimal.Parse(value);
        
        if (targetType == typeof(DateTime))
            return DateTime.Parse(value);
        
        if (targetType == typeof(Guid))
            return Guid.Parse(value);

        if (targetType == typeof(FilePath))
            return new FilePath(value, true);

        // TimeSpan.Parse reads the d.hh:mm:ss form: "00:30:00" is thirty minutes and "1.02:00:00"
        // is one day and two hours.
        if (targetType == typeof(TimeSpan))
            return TimeSpan.Parse(value);

        // The remaining primitives, such as byte, short, float and char, go through ChangeType
        // with the invariant culture, so "1.5" becomes the float 1.5 whatever the current culture.
        if (targetType.IsPrimitive)
            return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);

        try
        {
            // Try to find a constructor that takes a string
            var stringConstructor = targetType.GetConstructor(new[] { typeof(string) });
            if (stringConstructor != null)
            {
                // A string constructor wins before the JSON check, so such a type receives text
                // starting with "{" as a literal string argument.
                return stringConstructor.Invoke(new object[] { value });
            }

            // Try to deserialize from JSON if the value looks like JSON
            if (value.StartsWith("{") || value.StartsWith("["))
            {
                // JSON is matched to members ignoring case, and enums may be written by name
                // through JsonStringEnumConverter.
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                    Converters = { new JsonStringEnumConverter() }
                };
                return System.Text.Json.JsonSerializer.Deserialize(value, targetType, options);
            }
            else
            {
                // if the class has a simple property/constructor parameter that can be set from a string, try that 
                var instance = Activator.CreateInstance(targetType);
                if (instance != null)
                {
                    // Text is preferred over Value. If neither is writable, the new default
                    // instance is returned and the input text is dropped. A Text or Value property
                    // that is not a string makes SetValue throw, and the exception is rewrapped
                    // below.
                    var textProperty = targetType.GetProperty("Text") ?? targetType.GetProperty("Value");
                    if (textProperty != null && textProperty.CanWrite)
                    {
                        textProperty.SetValue(instance, value);
                    }
                    return instance;
                }
                                        
                // Fall back to Convert.ChangeType for other IConvertible types
                return Convert.ChangeType(value, targetType);
            }
        }
        catch (System.Text.Json.JsonException ex)
        {
            // Every failure inside this try leaves as ArgumentException naming the target type.
            // The original exception is not attached as the inner exception; only its message is
            // copied.
            throw new ArgumentException($"Failed to convert value to type {targetType.Name}. Error: {ex.Message}");
        }
        catch (InvalidCastException)
        {
            throw new ArgumentException($"Cannot convert value to type {targetType.Name}. The value format is not recognized.");
        }
        catch (Exception ex)
        {
            throw new ArgumentException($"Failed to convert value to type {targetType.Name}. Error: {ex.Message}");
        }
    

    }

    /// <summary>
    /// Resolves the named member the same way the set tool does, property first and then public
    /// field. It then describes that member's declared type through GenerateTypeSchema.
    /// </summary>
    [McpTool(true, true)]
    public Task<McpToolResponse> GetPropertySchema(string actionName, string propertyName, string workflowPath = null)
    {
        try
        {
            var document = GetDocument(workflowPath);
            var action = GetAction(document, actionName);

            if (action.ItemData == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action '{actionName}' has no ItemData"));
            }

            var itemDataType = action.ItemData.GetType();
            var property = itemDataType.GetProperty(propertyName);

            if (property == null)
            {
                var field = itemDataType.GetField(propertyName);
                if (field == null)
                {
                    return Task.FromResult(BuildErrorResponse($"Property or field '{propertyName}' not found on {itemDataType.Name}"));
                }
                return Task.FromResult(BuildSuccessResponse(GenerateTypeSchema(field.FieldType)));
            }
            else
            {
                return Task.FromResult(BuildSuccessResponse(GenerateTypeSchema(property.PropertyType)));
            }
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Describes a type one level deep. Primitives, string, DateTime and Guid are reported as
    /// editable scalars. Enums list their names, so an enum with Red and Green gives type "Enum"
    /// and values ["Red","Green"]. Any other type, including decimal, TimeSpan and Nullable types,
    /// lists its readable properties and public fields without recursing. Each member is flagged
    /// editable only when its own type is one of the scalar kinds.
    /// </summary>
    private object GenerateTypeSchema(Type type)
    {
        if (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(Guid))
        {
            return new { type = type.Name, isEditable = true };
        }
        
        if (type.IsEnum)
        {
            return new { type = "Enum", values = Enum.GetNames(type) };
        }

        var properties = type.GetProperties()
            .Where(p => p.CanRead)
            .Select(p => new
            {
                name = p.Name,
                type = p.PropertyType.Name,
                isEditable = p.PropertyType.IsPrimitive || p.PropertyType == typeof(string) || p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(Guid),
                isEnum = p.PropertyType.IsEnum,
                isReadOnly = !p.CanWrite,
                description = GetPropertyDescription(p)
            });

        var fields = type.GetFields()
            .Where(f => f.IsPublic)
            .Select(f => new
            {
                name = f.Name,
                type = f.FieldType.Name,
                isEditable = f.FieldType.IsPrimitive || f.FieldType == typeof(string) || f.FieldType == typeof(DateTime) || f.FieldType == typeof(Guid),
                isEnum = f.FieldType.IsEnum,
                isReadOnly = f.IsInitOnly,
                description = GetFieldDescription(f)
            });

        return new
        {
            type = type.Name,
            isComplex = false,
            properties,
            fields
        };
    }

    /// <summary>
    /// Any exception from the getter, such as the parameter-count error of an indexer read without
    /// an index, becomes "Unable to read value", so one bad member does not abort the listing.
    /// </summary>
    private string GetPropertyValue(PropertyInfo prop, IFlowItemData itemData)
    {
        try
        {
            return prop.GetValue(itemData)?.ToString() ?? "null";
        }
        catch
        {
            return "Unable to read value";
        }
    }

    /// <summary>
    /// Field counterpart of GetPropertyValue: ToString text, "null" for a null value, or the same
    /// placeholder when the read throws.
    /// </summary>
    private string GetFieldValue(FieldInfo field, IFlowItemData itemData)
    {
        try
        {
            return field.GetValue(itemData)?.ToString() ?? "null";
        }
        catch
        {
            return "Unable to read value";
        }
    }

    /// <summary>
    /// Returns the first DescriptionAttribute's text, or an empty string, so every listed member
    /// has a description value.
    /// </summary>
    private string GetPropertyDescription(PropertyInfo prop)
    {
        var descAttr = prop.GetCustomAttributes(typeof(DescriptionAttribute), true)
            .FirstOrDefault() as DescriptionAttribute;
        return descAttr?.Description ?? string.Empty;
    }

    private string GetFieldDescription(FieldInfo field)
    {
        var descAttr = field.GetCustomAttributes(typeof(DescriptionAttribute), true)
            .FirstOrDefault() as DescriptionAttribute;
        return descAttr?.Description ?? string.Empty;
    }

    /// <summary>
    /// Lists the attributes other than Description by type name. Replace strips every occurrence of
    /// "Attribute", so XmlAttributeAttribute is shown as "Xml". Each value comes from
    /// GetAttributeValue.
    /// </summary>
    private object GetPropertyAttributes(PropertyInfo prop)
    {
        return prop.GetCustomAttributes(true)
            .Where(attr => !(attr is DescriptionAttribute))
            .Select(attr => new
            {
                type = attr.GetType().Name.Replace("Attribute", ""),
                value = GetAttributeValue((Attribute)attr)
            })
            .ToList();
    }

    /// <summary>
    /// Field counterpart of GetPropertyAttributes, with the same naming rule and value extraction.
    /// </summary>
    private object GetFieldAttributes(FieldInfo field)
    {
        return field.GetCustomAttributes(true)
            .Where(attr => !(attr is DescriptionAttribute))
            .Select(attr => new
            {
                type = attr.GetType().Name.Replace("Attribute", ""),
                value = GetAttributeValue((Attribute)attr)
            })
            .ToList();
    }

    /// <summary>
    /// Maps each readable property of the attribute, except the TypeId every attribute carries, to
    /// its text. For example, [Category("Input")] yields Category: Input. An attribute with no
    /// other properties is reported simply as "Present".
    /// </summary>
    private object GetAttributeValue(Attribute attr)
    {
        // Try to extract meaningful values from common attributes
        var properties = attr.GetType().GetProperties()
            .Where(p => p.CanRead && p.Name != "TypeId")
            .ToDictionary(p => p.Name, p => {
                try
                {
                    return p.GetValue(attr)?.ToString() ?? "null";
                }
                catch
                {
                    return "Unable to read value";
                }
            });

        return properties.Any() ? properties : "Present";
    }
}
