/*
 * Exposes AI flow editing to MCP clients as tool methods. The tools list and search action
 * templates, add and delete actions and links, configure switches, conditions, loops, template
 * text, Python code, tools and layouts, and create, open, describe and verify flows. Most editing
 * tools reach the flow through GetDocument, which opens the file in the IDE and returns that
 * window's live document, then find the action by case-insensitive name with GetAction. Adding or
 * deleting actions and links records the change in a FlowDocumentTransaction and publishes it once
 * with NotifyObservers. Editing tools reply through the path overload of BuildSuccessResponse,
 * which lays out the diagram and attaches verifier messages. Sample descriptors and
 * GetActionLayout instead read the saved file from disk through the persister.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP;
using Selmerel.Localization;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.AiAgent.Utils;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Newtonsoft.Json;
using System.Text.Json.Nodes;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.TransferControls;
using JsonSerializer = System.Text.Json.JsonSerializer;
using ValidationResult = Selmerel.Transfer.AiAgent.ValidationResult;

namespace Selmerel.TransferFlowUI.AI.MCP.AiFlow
{
    /// <summary>
    /// The public methods marked McpTool are the callable tools, and each one wraps its work in
    /// try/catch so that a thrown exception comes back as an error response. GetActionLayout is
    /// public but has no McpTool attribute. It serves as the helper that GetActionProperties uses
    /// for an action's Schema.
    /// </summary>
    public class McpAiFlowActionOperations : AiClientContext, IMcpAiFlowAction
    {
        /// <summary>
        /// One vector database service per operations object, shared by the search and
        /// documentation tools. Each call also passes the dbInfo that was just loaded through
        /// Proxy.
        /// </summary>
        private readonly ServerManager.VectorDb.IVectorDbService _vectorDbService =
            new ServerManager.VectorDb.VectorDbService();

        /// <summary>
        /// Identity members this class overrides from its AiClientContext base.
        /// </summary>
        public override string ServiceName => "AiFlowActionOperations";
        public override string Category => "AiFlow";
        public override string Icon => Localizable.Images.AiFlowToolIcon;

        /// <summary>
        /// Calls OpenFile first so that a window exists, then returns the live AiFlowDocument of
        /// the window whose FileName equals filePath exactly. The diagram shows edits made to this
        /// object. When no AI flow window matches, it throws InvalidOperationException, and each
        /// tool's catch block turns that into an error response.
        /// </summary>
        private AiFlowDocument GetDocument(string filePath)
        {
            IdeManager.Instance.ProjectController.OpenFile(filePath);

            var document = IdeManager.Instance
                .GetDocuments()
                .OfType<DocumentWindowAiFlowWpf>()
                .FirstOrDefault(d => d.FileName == filePath)?.AiFlowDocument;

            if (document == null)
            {
                throw new InvalidOperationException("No active ai flow document found.");
            }

            return document;
        }

        /// <summary>
        /// Loads the flow straight from disk through AiFlowPersister without involving the IDE. The
        /// result reflects the saved file, not an open window's unsaved state, and changes made to
        /// it reach no window.
        /// </summary>
        private AiFlowDocument GetAiFlowDocument(string filePath)
        {
            ObjectPersister<AiFlowDocument> persister = new AiFlowPersister();
            return persister.LoadXmlFromFile(filePath);
        }

        /// <summary>
        /// Keeps only templates with ShowInToolbox set. When searchString is non-empty, it also
        /// requires Name or Description to contain it, ignoring case: 'start' matches a template
        /// named 'AiStart'. The query is lazy, so callers materialize it with ToList.
        /// </summary>
        private IEnumerable<ActionTemplateDescriptor> GetActionDescriptors(
            IEnumerable<IFlowActionTemplate> templates,
            string searchString = null)
        {
            return templates
                .Where(template => template.ShowInToolbox)
                .Where(template =>
                    string.IsNullOrEmpty(searchString) ||
                    template.Name.Contains(searchString, StringComparison.OrdinalIgnoreCase) ||
                    template.Description.Contains(searchString, StringComparison.OrdinalIgnoreCase))
                .Select(template => new ActionTemplateDescriptor()
                {
                    TemplateName = template.Name, TemplateDescription = template.Description,
                    Category = template.Category, TemplateType = template.TemplateType.ToString(),
                });
        }

        /// <summary>
        /// Returns the first action whose Name equals actionName, ignoring case. Otherwise it
        /// throws ArgumentException, which AddMultipleLinks and DeleteMultipleActions catch per
        /// item and the other tools leave to their outer catch.
        /// </summary>
        private FlowDocumentItemAction GetAction(AiFlowDocument document, string actionName)
        {
            var action = document.Actions
                .FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

            if (action == null)
            {
                throw new ArgumentException($"Action {actionName} not found in the ai flow");
            }

            return action;
        }

        /// <summary>
        /// Splits at the first dot only. 'Switch1.Yes' gives ('Switch1', 'Yes'), 'Switch1' gives
        /// ('Switch1', null) and 'A.b.c' gives ('A', 'b.c'). A null port tells callers that the
        /// spec names no particular port.
        /// </summary>
        private (string actionName, string portName) ParseActionAndPort(string actionSpec)
        {
            // Null or blank specs come back unchanged with no port instead of being split.
            if (string.IsNullOrWhiteSpace(actionSpec))
                return (actionSpec, null);

            var parts = actionSpec.Split('.', 2);

            if (parts.Length == 1)
                return (parts[0], null);

            return (parts[0], parts[1]);
        }

        /// <summary>
        /// Lists the toolbox-visible templates that the loader returns for a new AiFlowDocument,
        /// optionally filtered by searchString. AddActionsToAiFlow makes the same GetTasks call to
        /// decide which template names may be added.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> GetAvailableAiFlowActions(string searchString = null)
        {
            try
            {
                var templates = FlowTemplateLoader.Instance.GetTasks(new AiFlowDocument());
                var actions = GetActionDescriptors(templates, searchString).ToList();
                return Task.FromResult(BuildSuccessResponse(actions));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Semantic search over AI flow templates. It needs non-blank query text, loaded database
        /// info and a configured vector database, and each missing piece gives its own error
        /// response. It then asks the service for similar templates in the 'AiFlow' category,
        /// passing count (default 5). Hits are mapped to the same descriptor shape that
        /// GetAvailableAiFlowActions returns.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public async Task<McpToolResponse> SearchAiFlowActionsAsync(string queryText, int count = 5)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(queryText))
                {
                    return BuildErrorResponse("Query text cannot be empty");
                }

                var dbInfo = await Proxy?.LoadVectorDatabaseInfoAsync();
                // There is no fallback to keyword search. A missing configuration is reported to
                // the caller with the command to run instead.
                if (dbInfo == null)
                {
                    return BuildErrorResponse("Unable to load vector database configuration");
                }

                var isConfigured = dbInfo != null && await Proxy.IsVectorDbConfiguredAsync();
                if (!isConfigured)
                {
                    return BuildErrorResponse(
                        "Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
                }

                // Searches the 'AiFlow' category, the same category name
                // GetAiFlowActionTemplateDocumentation passes. The null argument is handed to the
                // service as is.
                var results = await _vectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "AiFlow",
                    null, count);

                // The description comes from each hit's stored ShortDescription, and TemplateType
                // already arrives as a string.
                var descriptors = results.Select(t => new ActionTemplateDescriptor()
                {
                    TemplateName = t.TemplateName, TemplateDescription = t.ShortDescription, Category = t.Category,
                    TemplateType = t.TemplateType
                });

                return BuildSuccessResponse(descriptors);
            }
            catch (Exception e)
            {
                return BuildErrorResponse(e);
            }
        }

        /// <summary>
        /// Looks the template up by name through FlowTemplateLoader.Get and returns the whole
        /// template object. A null result is reported as not found.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> GetAiFlowActionDetails(string actionTemplateName)
        {
            try
            {
                var template = FlowTemplateLoader.Instance.Get(actionTemplateName);

                if (template == null)
                {
                    return Task.FromResult(BuildErrorResponse($"Action template {actionTemplateName} not found"));
                }

                return Task.FromResult(BuildSuccessResponse(template));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Describes a template's configurable properties by creating a fresh instance of its
        /// ItemDataType and asking the static ItemDataDescriptors for that instance's property
        /// descriptions. When the vector database is configured, it also fetches ActionTemplateInfo
        /// and absorbs any failure. That info only sets source to 'VectorDbService'; the property
        /// list itself always comes from the static descriptors.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public async Task<McpToolResponse> GetAiFlowActionTemplateDocumentation(string actionTemplateName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(actionTemplateName))
                {
                    return BuildErrorResponse("Action template name cannot be empty");
                }

                var template = FlowTemplateLoader.Instance.Get(actionTemplateName);
                if (template == null)
                {
                    return BuildErrorResponse($"Action template {actionTemplateName} not found");
                }

                var itemDataType = template.ItemDataType;
                // Activator.CreateInstance needs a public parameterless constructor on
                // ItemDataType, and the cast needs that type to implement IFlowItemData. Either
                // failure throws to the outer catch.
                var itemData = (IFlowItemData)Activator.CreateInstance(itemDataType);

                var dbInfo = await Proxy?.LoadVectorDatabaseInfoAsync();
                // Unlike the search tool, a missing or unconfigured database is not an error here.
                // It only skips the vector lookup.
                var isConfigured = dbInfo != null && await Proxy.IsVectorDbConfiguredAsync();

                ActionTemplateInfo templateInfo = null;
                Dictionary<string, ServerManager.VectorDb.ParameterObject> propertyDocumentation = null;

                if (isConfigured)
                {
                    try
                    {
                        templateInfo = await _vectorDbService.GetActionTemplateInfoAsync(dbInfo, actionTemplateName,
                            "AiFlow");
                    }
                    catch (Exception)
                    {
                        // Absorb the exception and fall back to static data
                    }
                }

                if (propertyDocumentation == null || propertyDocumentation.Count == 0)
                {
                    propertyDocumentation =
                        Selmerel.Transfer.Descriptions.ItemDataDescriptors.GetPropertyDescriptions(itemData);
                }

                // source names VectorDbService only when the lookup above actually returned info;
                // a swallowed failure reports StaticDescriptions.
                var response = new
                {
                    actionName = template.Name,
                    actionDescription = template.Description,
                    category = template.Category,
                    templateType = template.TemplateType.ToString(),
                    properties = propertyDocumentation,
                    source = isConfigured && templateInfo != null ? "VectorDbService" : "StaticDescriptions"
                };

                return BuildSuccessResponse(response);
            }
            catch (Exception e)
            {
                return BuildErrorResponse(e);
            }
        }

        /// <summary>
        /// Parses a JSON list of ParameterObject entries into a dictionary keyed by Name. Blank
        /// input, a null result and any exception all give an empty dictionary.
        /// </summary>
        private Dictionary<string, ServerManager.VectorDb.ParameterObject> DeserializeParameters(string json)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(json))
                {
                    return new Dictionary<string, ServerManager.VectorDb.ParameterObject>();
                }

                // Ensure JSON is valid by wrapping if needed
                if (!json.StartsWith("[") && !json.EndsWith("]"))
                {
                    json = "[" + json + "]";
                }

                // MissingMemberHandling.Error turns unknown JSON members into errors. The Error
                // callback marks every error as handled, so Json.NET skips the faulty part and
                // keeps reading the rest.
                var settings = new JsonSerializerSettings()
                {
                    MissingMemberHandling = MissingMemberHandling.Error, Error = (sender, args) =>
                    {
                        // just ignore the error and continue processing
                        args.ErrorContext.Handled = true;
                    }
                };

                var parameters =
                    JsonConvert.DeserializeObject<List<ServerManager.VectorDb.ParameterObject>>(json, settings);

                // ToDictionary throws on two entries with the same Name or on a null Name. The
                // catch below turns that into an empty dictionary, so every entry is lost.
                return parameters?.ToDictionary(p => p.Name, p => p) ??
                       new Dictionary<string, ServerManager.VectorDb.ParameterObject>();
            }
            catch (Exception)
            {
                // Return an empty dictionary if deserialization fails
                return new Dictionary<string, ServerManager.VectorDb.ParameterObject>();
            }
        }

        /// <summary>
        /// Adds one new action per template name in a single transaction. Each name is checked on
        /// its own, and failed names are appended to the success message as 'Skipped actions'
        /// instead of failing the call.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> AddActionsToAiFlow(string[] actionTemplateNames, string aiFlowPath)
        {
            try
            {
                var document = GetDocument(aiFlowPath);

                var transaction = new FlowDocumentTransaction() { Description = "Add Actions" };
                var actionsToAdd = new List<FlowDocumentItemAction>();
                var errors = new List<string>();

                // Get allowed templates from ai flow toolbox
                var allowedTemplates = FlowTemplateLoader.Instance.GetTasks(new AiFlowDocument());

                // Each name has its own try. An unknown name either throws inside Get or leaves
                // template null so that template.Name throws; both cases land in errors as
                // '(error: ...)'.
                foreach (var templateName in actionTemplateNames)
                {
                    try
                    {
                        var template = FlowTemplateLoader.Instance.Get(templateName);

                        // Check if template is allowed for ai flow
                        var isAllowed = allowedTemplates.Any(allowedTemplate => allowedTemplate.Name == template.Name);
                        // A template is allowed when its Name appears among the AI flow toolbox
                        // templates, compared with ordinal case.
                        if (!isAllowed)
                        {
                            errors.Add($"{templateName} (not allowed)");
                            continue;
                        }

                        // Check if single-instance template already exists
                        var isSingleTemplate = templateName switch
                        {
                            "AiStart" or "AiEnd" or "AiAgentState" => true,
                            _ => false
                        };

                        // AiStart, AiEnd and AiAgentState may exist only once per flow. The
                        // requested name is compared exactly against the ActionTemplateName of
                        // actions already in the document.
                        if (isSingleTemplate && document.Actions.Any(action =>
                                action.ActionTemplateName == templateName))
                        {
                            errors.Add($"{templateName} (already exists)");
                            continue;
                        }

                        // Name starts as the template's NamePrefix, or empty, and the action keeps
                        // a reference to the template instance.
                        var action = new FlowDocumentItemAction()
                        {
                            ActionTemplateName = template.Name, Name = template.NamePrefix ?? "",
                            ActionTemplate = template
                        };
                        actionsToAdd.Add(action);
                    }
                    catch (Exception e)
                    {
                        errors.Add($"{templateName} (error: {e.Message})");
                    }
                }

                // When every name failed, nothing is added or announced. Otherwise AddActions
                // receives the transaction and NotifyObservers publishes it once for the whole
                // batch.
                if (actionsToAdd.Any())
                {
                    document.AddActions(actionsToAdd, transaction);
                    document.NotifyObservers(transaction);
                }

                // Built after AddActions has run, from each action's current Name.
                var successMessage =
                    $"Actions {actionsToAdd.Select(a => a.Name).ToDelimitedPath(" ")} have been added to the ai flow successfully.";
                if (errors.Any())
                {
                    successMessage += $" Skipped actions: {string.Join(", ", errors)}";
                }

                // Returns through the path overload, so the diagram is laid out and the
                // verification result travels with the message.
                return Task.FromResult(BuildSuccessResponse(aiFlowPath, successMessage));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Success builder for tools that change a flow. It runs AutoLayoutAiFlowDiagram and
        /// VerifyAiFlow for the path before building the response, and neither helper's error
        /// response stops it. The layout outcome is dropped, while the verification response's
        /// Result is embedded as is. Both helpers look the flow up again, so every editing call
        /// pays for a layout and a full verification.
        /// </summary>
        protected McpToolResponse BuildSuccessResponse(string aiFlowPath, object message)
        {
            // Always auto-layout the diagram after successful operations
            AutoLayoutAiFlowDiagram(aiFlowPath);

            // Verify the AI flow and get the verification response
            var verificationResponse = VerifyAiFlow(aiFlowPath);

            return new McpToolResponse()
            {
                Success = true,
                Result = new
                {
                    message = message,
                    verification = verificationResponse.Result
                }
            };
        }

        /// <summary>
        /// Creates links from 'action' or 'action.port' specs. Each link is validated on its own,
        /// and failures go into the errors list of a response that still succeeds. A source port
        /// becomes the link's Condition and a target port becomes its IncomingLink.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> AddMultipleLinks(Link[] links, string aiFlowPath)
        {
            try
            {
                var document = GetDocument(aiFlowPath);

                var transaction = new FlowDocumentTransaction() { Description = "Add multiple links" };
                var linksAdded = new List<object>();
                var errors = new List<string>();

                // Example: SourcePortName 'Switch1.Yes' with TargetPortName 'Summarize' gives
                // Start 'Switch1', Condition 'Yes', End 'Summarize' and no IncomingLink, provided
                // Switch1's OutgoingLinks contain 'Yes'.
                foreach (var link in links)
                {
                    FlowDocumentItemAction startAction = null;
                    FlowDocumentItemAction endAction = null;

                    // Parse action.port format
                    var (startActionName, startPortName) = ParseActionAndPort(link.SourcePortName);
                    var (endActionName, endPortName) = ParseActionAndPort(link.TargetPortName);

                    // A missing action on either side skips only this link. Exceptions other than
                    // ArgumentException go to the outer catch and end the whole call.
                    try
                    {
                        startAction = GetAction(document, startActionName);
                        endAction = GetAction(document, endActionName);
                    }
                    catch (ArgumentException ex)
                    {
                        errors.Add($"Link between {link.SourcePortName} and {link.TargetPortName} cannot be created: {ex.Message}");
                        continue;
                    }

                    // Check if actions support links
                    bool startSupportsLinks = (startAction.ItemData as AiFlowItemData)?.AllowOutboundLinks == true;
                    bool endSupportsLinks = (endAction.ItemData as AiFlowItemData)?.AllowInboundLinks == true;

                    // Item data that is not AiFlowItemData counts as false on both checks, so such
                    // actions cannot be linked here. The message names whichever side refuses, or
                    // both.
                    if (!startSupportsLinks || !endSupportsLinks)
                    {
                        if (!startSupportsLinks && !endSupportsLinks)
                        {
                            errors.Add($"Link between {startAction.Name} and {endAction.Name} cannot be created. {startAction.Name} cannot have outbound links and {endAction.Name} cannot have inbound links.");
                        }
                        else if (!startSupportsLinks)
                        {
                            errors.Add($"Link between {startAction.Name} and {endAction.Name} cannot be created. {startAction.Name} cannot have outbound links.");
                        }
                        else
                        {
                            errors.Add($"Link between {startAction.Name} and {endAction.Name} cannot be created. {endAction.Name} cannot have inbound links.");
                        }
                        continue;
                    }

                    // Start and End take the resolved actions' Name, so a spec typed in another
                    // letter case stores the document's spelling.
                    var itemLink = new FlowDocumentItemLink()
                    {
                        Start = startAction.Name,
                        End = endAction.Name
                    };

                    // Handle source port (Condition)
                    if (!string.IsNullOrEmpty(startPortName))
                    {
                        // A named source port needs IHasMultipleLinks item data and must appear in
                        // its OutgoingLinks. The error lists the non-blank ports the action does
                        // have.
                        if (startAction.ItemData is IHasMultipleLinks startItemData)
                        {
                            if (!startItemData.OutgoingLinks.Contains(startPortName))
                            {
                                errors.Add($"Output port '{startPortName}' not found on action '{startAction.Name}'. Available output ports: {string.Join(", ", startItemData.OutgoingLinks.Where(p => !string.IsNullOrWhiteSpace(p)))}");
                                continue;
                            }
                            itemLink.Condition = startPortName;
                        }
                        else
                        {
                            errors.Add($"Action '{startAction.Name}' does not support multiple output ports");
                            continue;
                        }
                    }

                    // Handle target port (IncomingLink)
                    if (!string.IsNullOrEmpty(endPortName))
                    {
                        // The same rule applies on the target side, checked against IncomingLinks.
                        if (endAction.ItemData is IHasMultipleLinks endItemData)
                        {
                            if (!endItemData.IncomingLinks.Contains(endPortName))
                            {
                                errors.Add($"Input port '{endPortName}' not found on action '{endAction.Name}'. Available input ports: {string.Join(", ", endItemData.IncomingLinks.Where(p => !string.IsNullOrWhiteSpace(p)))}");
                                continue;
                            }
                            itemLink.IncomingLink = endPortName;
                        }
                        else
                        {
                            errors.Add($"Action '{endAction.Name}' does not support multiple input ports");
                            continue;
                        }
                    }

                    // Only links that passed every check reach this point. Each one is recorded as
                    // an Add in the transaction and appended to document.Links.
                    transaction.Items.Add(itemLink, TransactionActionType.Add);
                    document.Links.Add(itemLink);
                    linksAdded.Add(new
                    {
                        from = link.SourcePortName,
                        to = link.TargetPortName,
                        isMultipleOutputs = endAction.ItemData is IHasMultipleLinks,
                        condition = itemLink.Condition,
                        incomingLink = itemLink.IncomingLink
                    });
                }

                // Observers hear about the batch once, and only when at least one link was added.
                if (linksAdded.Any())
                {
                    document.NotifyObservers(transaction);
                }

                // The count covers created links only. For example, three specs of which one names
                // an unknown action give 'Added 2 links with 1 errors'.
                var message = $"Added {linksAdded.Count} links";
                if (errors.Any())
                {
                    message += $" with {errors.Count} errors";
                }

                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new { message, links = linksAdded, errors }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Runs AiFlowDocumentVerifier over the designer context of the open document and returns
        /// its Messages. Because the lookup goes through GetDocument, verifying a flow that is not
        /// open opens it in the IDE.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> VerifyAiFlow(string aiFlowPath)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var verifier = new AiFlowDocumentVerifier(document.GetDesignerContext().DocumentContext, null, null);

                verifier.Verify();

                return Task.FromResult(BuildSuccessResponse(verifier.Messages));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Describes every flow file in the SampleFlows folder beside the executing assembly,
        /// loading each from disk with the persister so that nothing opens in the IDE. The
        /// missing-folder check runs before the try. Any load or describe failure ends the whole
        /// call with an error rather than skipping that file.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> GetSampleFlowDescriptors()
        {
            var samples = $@"AIFeatures\AiAgent\SelmerelAgentBuilder\SampleFlows";
            var folderPath = FilePath.Combine(Assembly.GetExecutingAssembly().GetDirectory(), samples);

            if (!FilePath.DirectoryExists(folderPath))
            {
                return Task.FromResult(BuildErrorResponse($"Directory {folderPath} doesnot exist"));
            }

            var descriptors = new List<object>();

            try
            {
                // Only the top folder is listed. A file counts when its lower-cased path ends with
                // the lower-cased name of FileType.Aif, which makes the extension test
                // case-insensitive.
                var sampleFlowPaths = FilePath.GetFiles(folderPath, null, System.IO.SearchOption.TopDirectoryOnly);

                foreach (var filepath in sampleFlowPaths)
                {
                    if (filepath.ToLower().EndsWith(FileType.Aif.ToString().ToLower()))
                    {
                        // Load the AI Flow document
                        var document = GetAiFlowDocument(filepath);

                        // Extract the descriptor
                        var descriptor = GetAIFlowDescriptor(document, filepath);
                        descriptors.Add(descriptor);
                    }
                }

                return Task.FromResult(BuildSuccessResponse(descriptors));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Describes a flow through GetDocument, which opens it in the IDE if needed, in the same
        /// shape the sample descriptors use.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> GetAiFlowDescriptor(string aiFlowPath)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var descriptor = GetAIFlowDescriptor(document, aiFlowPath);
                return Task.FromResult(BuildSuccessResponse(descriptor));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Builds an anonymous summary holding the document's name and description, one entry per
        /// action with its properties, and each link as fromPort/toPort strings. The port strings
        /// use the 'action.port' form that AddMultipleLinks and DeleteMultipleLinks accept. Action
        /// properties are awaited synchronously with GetAwaiter().GetResult().
        /// </summary>
        private object GetAIFlowDescriptor(AiFlowDocument document, string aiFlowPath)
        {
            // A link with Start 'Switch1', Condition 'Yes', End 'Summarize' and no IncomingLink
            // reads as fromPort 'Switch1.Yes' and toPort 'Summarize'.
            var descriptor = new
            {
                name = document.Name,
                description = document.DocumentDescription,
                type = document.GetType().Name,
                actions = document.Actions.Select(action =>
                        new
                        {
                            name = action.Name, description = action.Description,
                            properties = GetActionProperties(aiFlowPath, action).GetAwaiter().GetResult()
                        })
                    .ToList(),
                links = document.Links.Select(link => new
                {
                    fromPort = string.IsNullOrEmpty(link.Condition) ? link.Start : $"{link.Start}.{link.Condition}",
                    toPort = string.IsNullOrEmpty(link.IncomingLink) ? link.End : $"{link.End}.{link.IncomingLink}"
                }).ToList(),
                hasDynamicLayout = document.HasDynamicLayout
            };
            return descriptor;
        }

        /// <summary>
        /// Builds one action's property view. AiFlowItemData gets a JsonObject holding Python code,
        /// template text, link permissions, port names and a Schema taken from GetActionLayout. Any
        /// other item data falls back to reflection over simple readable properties. Null item data
        /// gives an empty object.
        /// </summary>
        private async Task<object> GetActionProperties(string aiFlowPath, FlowDocumentItemAction action)
        {
            if (action.ItemData == null)
            {
                return new { };
            }

            // Focus on AI-relevant properties for AI flow actions
            // These are the properties that are commonly used and configurable by LLMs
            object result = null;
            if (action.ItemData is AiFlowItemData aiItemData)
            {
                var jObject = new JsonObject();
                // Code and template text appear only for item data that implements the matching
                // interface.
                if (aiItemData is IHasPythonCode x)
                {
                    jObject["PythonCode"] = x.PythonCode;
                }

                if (aiItemData is IHasTemplateText y)
                {
                    jObject["TemplateText"] = y.Template.Text;
                }

                jObject["CanHaveIncomingLinks"] = aiItemData.AllowInboundLinks;
                jObject["CanHaveOutgoingLinks"] = aiItemData.AllowOutboundLinks;

                // Add port information based on what the action supports
                if (aiItemData is IHasMultipleLinks multipleLinksData)
                {
                    // Actions that support multiple ports - use IncomingLinks/OutgoingLinks
                    var inputPorts = multipleLinksData.IncomingLinks
                        .Where(port => !string.IsNullOrWhiteSpace(port))
                        .Select(port => $"{action.Name}.{port}")
                        .ToArray();

                    // Port lists skip blank entries and prefix each with the action name.
                    // OutgoingLinks ['Yes', '', 'No'] on Switch1 become OutputPorts
                    // ['Switch1.Yes', 'Switch1.No'], ready to pass back to AddMultipleLinks.
                    var outputPorts = multipleLinksData.OutgoingLinks
                        .Where(port => !string.IsNullOrWhiteSpace(port))
                        .Select(port => $"{action.Name}.{port}")
                        .ToArray();

                    // A side with no named ports leaves its key out of the object rather than
                    // writing an empty array.
                    if (inputPorts.Any())
                    {
                        // Serializing and reparsing turns the string array into a JsonNode that
                        // the JsonObject can hold.
                        var inputJson = JsonSerializer.Serialize(inputPorts);
                        jObject["InputPorts"] = JsonNode.Parse(inputJson);
                    }

                    if (outputPorts.Any())
                    {
                        var outputJson = JsonSerializer.Serialize(outputPorts);
                        jObject["OutputPorts"] = JsonNode.Parse(outputJson);
                    }

                }
                else
                {
                    // Single-port actions use the bare action name as their only port, listed only
                    // on the sides where links are allowed.
                    if (aiItemData.AllowInboundLinks)
                    {
                        jObject["InputPorts"] =
                            JsonNode.Parse(JsonSerializer.Serialize(new[] { action.Name }));
                    }

                    if (aiItemData.AllowOutboundLinks)
                    {
                        jObject["OutputPorts"] =
                            JsonNode.Parse(JsonSerializer.Serialize(new[] { action.Name }));
                    }

                }

                // Get layout information from GetActionLayout
                var layoutResponse = await GetActionLayout(aiFlowPath, action.Name);

                // GetActionLayout reads the layout from the file on disk. When the action has no
                // layout, the Result of that error response is stored here just the same.
                jObject["Schema"] = JsonSerializer.SerializeToNode(layoutResponse.Result);

                result = jObject;
            }
            else
            {
                // Fallback: Get basic properties using reflection for other action types
                result = action.ItemData.GetType().GetProperties()
                    .Where(p => p.CanRead && (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string) ||
                                              p.PropertyType == typeof(DateTime) || p.PropertyType.IsEnum))
                    .ToDictionary(p => p.Name,
                        p =>
                        {
                            // Only readable primitive, string, DateTime and enum properties are
                            // included, each as a string. A null value becomes 'null', and a
                            // getter that throws becomes 'Unable to read'.
                            try
                            {
                                return p.GetValue(action.ItemData)?.ToString() ?? "null";
                            }
                            catch
                            {
                                return "Unable to read";
                            }
                        });
            }

            return result;
        }

        /// <summary>
        /// Runs AutoLayout on the diagram view of the window that shows the flow. It returns errors
        /// when no matching window exists or when its DiagramView is not an AiDiagramView. Unlike
        /// GetDocument it never opens the file, and it matches FilePath ignoring case.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> AutoLayoutAiFlowDiagram(string aiFlowPath)
        {
            try
            {
                var documentWindow = GetAiFlowDocumentWindow(aiFlowPath);
                if (documentWindow == null)
                {
                    return Task.FromResult(BuildErrorResponse($"AiFlow document window not found for path: {aiFlowPath}. Please ensure the ai flow is open in the IDE."));
                }

                if (documentWindow.DiagramView is not AiDiagramView diagramView)
                {
                    return Task.FromResult(BuildErrorResponse("Unable to access diagram view for auto layout operation."));
                }

                diagramView.AutoLayout();

                return Task.FromResult(BuildSuccessResponse(new { path = aiFlowPath, message = "AiFlow diagram auto layout completed successfully" }));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Finds an open AI flow window by FilePath, ignoring case, and returns null when none
        /// matches. An empty path instead returns the selected document when that is an AI flow
        /// window.
        /// </summary>
        private DocumentWindowAiFlowWpf GetAiFlowDocumentWindow(string aiFlowPath)
        {
            try
            {
                if (string.IsNullOrEmpty(aiFlowPath))
                {
                    // Return the currently selected document if it's an AI flow
                    return IdeManager.Instance?.SelectedDocument as DocumentWindowAiFlowWpf;
                }

                var documents = IdeManager.Instance?.GetDocuments();
                if (documents == null)
                    return null;

                // Look for AI flow document with matching file path
                foreach (var doc in documents)
                {
                    if (doc is DocumentWindowAiFlowWpf aiFlowDoc &&
                        string.Equals(aiFlowDoc.FilePath, aiFlowPath, StringComparison.OrdinalIgnoreCase))
                    {
                        return aiFlowDoc;
                    }
                }

                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Creates a blank flow file, opens it in the IDE and returns a success response. The
        /// extension is always replaced with FileType.Aif's extension, so C:\Flows\Agent.txt
        /// becomes C:\Flows\Agent plus that extension. An existing file at the final path is an
        /// error, and a missing directory is created.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> CreateNewAiFlow(string aiFlowPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(aiFlowPath))
                {
                    throw new CPException("AiFlow path cannot be empty. Please provide full path where the new ai flow should be created (including filename with .ai extension)");
                }

                // In a cloud deployment, a path that is not a cloud path is redirected to the
                // default upload directory and only its file name is kept.
                var directoryName = JaldaLinContext.IsCloudDeployment && !CloudPath.IsCloudPath(aiFlowPath)
                    ? StandardCommandUpload.GetDefaultUploadDirectory()
                    : FilePath.GetDirectoryName(aiFlowPath, true);

                if (string.IsNullOrWhiteSpace(directoryName))
                {
                    throw new CPException($"Unable to determine directory name from path: {aiFlowPath}. Please ensure the path is valid and try again.");
                }

                var fileName = FilePath.GetFileNameWithoutExtension(aiFlowPath);
                var fullFilePath = FilePath.Combine(directoryName, $"{fileName}{FileType.Aif.GetExtention()}");

                // The check uses the final path after the extension swap, so 'Agent.txt' collides
                // with an existing 'Agent' flow file.
                if (FilePath.FileExists(fullFilePath))
                {
                    throw new CPException($"File already exists at path: {fullFilePath}. Please provide a different path and try again.");
                }

                if (!FilePath.DirectoryExists(directoryName))
                {
                    FilePath.CreateDirectory(directoryName);
                }

                var document = new DocumentTemplateAiFlow();
                document.CreateAndSaveBlankDocument(fullFilePath);

                // The response from OpenAiFlowInIDE, with its own layout and verification, is
                // discarded. The response below runs layout and verification again.
                OpenAiFlowInIDE(fullFilePath);

                return Task.FromResult(BuildSuccessResponse(fullFilePath, new
                {
                    path = fullFilePath, fileName = fileName,
                    message = $"Ai Flow '{fileName}' created, saved, and opened successfully at {fullFilePath}"
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Opens an existing flow in the IDE unless a window whose FileName exactly equals the path
        /// already shows it. The file must exist on disk first.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> OpenAiFlowInIDE(string aiFlowPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(aiFlowPath))
                {
                    throw new CPException("AiFlow path cannot be empty. Please provide full path where the new ai flow should be created (including filename with .ai extension)");
                }

                if (!FilePath.FileExists(aiFlowPath))
                {
                    throw new CPException($"File does not exist at path: {aiFlowPath}. Please provide a valid path and try again.");

                }

                var document = IdeManager.Instance.GetDocuments().OfType<IDocumentWindowContentControl>().FirstOrDefault(d => d.FileName == aiFlowPath);

                if (document == null)
                {
                    document =
                        IdeManager.Instance.CreateFileDocumentAndOpen(aiFlowPath);
                }

                // A null from CreateFileDocumentAndOpen is reported as an error response, not
                // thrown.
                if (document == null)
                {
                    return Task.FromResult(BuildErrorResponse("Failed to load and open ai flow document"));
                }

                var fileName = FilePath.GetFileNameWithoutExtension(aiFlowPath);

                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    path = aiFlowPath, fileName = fileName,
                    message = $"AiFlow '{fileName}' loaded and opened successfully in the IDE from {aiFlowPath}"
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Checks Python code for an item data object and returns errors, which block saving, and
        /// warnings, which do not. Errors come from blank code, compiler output from
        /// PythonCodeHelpers, or a missing 'def &lt;PythonMethodName&gt;' text. Warnings come from
        /// plain substring searches for argument names, for 'TemplateParams' when the template has
        /// parameters, and for 'return' when a return type is expected.
        /// </summary>
        private ValidationResult ValidatePythonCodeForAction(IHasPythonCode pythonItemData, string pythonCode, string templateText = null)
        {
            var errors = new List<string>();
            var warnings = new List<string>();

            // 1. Basic syntax validation using the actual Python compiler
            if (string.IsNullOrWhiteSpace(pythonCode))
            {
                // Blank code returns at once, so the compile step never sees it.
                errors.Add("Python code cannot be empty");
                return new ValidationResult(false, errors, warnings);
            }

            try
            {
                // An exception from compiling also becomes an error entry, so any compile failure,
                // thrown or reported, blocks the change.
                var compileErrors = PythonCodeHelpers.CompilePythonCode(
                    PythonRunSettings.CreateAiAgentRunSettings(pythonCode));

                if (!string.IsNullOrWhiteSpace(compileErrors))
                {
                    errors.Add($"Python syntax error: {compileErrors}");
                }
            }
            catch (Exception ex)
            {
                errors.Add($"Failed to validate Python syntax: {ex.Message}");
            }

            // 2. Validate function name and parameters match ItemData
            var expectedFunctionName = pythonItemData.PythonMethodName;
            // This is a substring test on the whole code text: method name 'run' is satisfied by
            // any occurrence of 'def run'.
            if (!pythonCode.Contains($"def {expectedFunctionName}"))
            {
                errors.Add($"Python code must contain a function named '{expectedFunctionName}'");
            }

            // 3. Check for required parameters from ItemData
            foreach (var param in pythonItemData.Arguments)
            {
                // Arguments look like 'name: type', and only the part before the first colon is
                // searched for. 'query: str' checks that 'query' appears anywhere in the code; a
                // missing name only warns.
                var paramName = param.Split(':')[0].Trim();
                if (!pythonCode.Contains(paramName))
                {
                    warnings.Add($"Expected parameter '{paramName}' not found in function signature");
                }
            }

            // 4. Check return statements based on ItemData return type
            if (pythonItemData is IHasTemplateTextAndPythonCode && !string.IsNullOrWhiteSpace(templateText) && ExtractTemplateParameters(templateText).Any())
            {
                // Applies only to combined template-and-code item data whose non-blank template
                // parses to at least one parameter. Callers that pass string.Empty or null
                // template text skip this check.
                if (!pythonCode.Contains("TemplateParams"))
                {
                    warnings.Add("Template contains parameters but Python code doesn't return TemplateParams");
                }
            }

            // 5. Check return type matches expected type
            var expectedReturnType = pythonItemData.PythonCodeReturnType;

            // DataType.Unknown means no return value is expected. For any other type, code without
            // 'return' anywhere earns only a warning.
            if (expectedReturnType != DataType.Unknown)
            {
                var expectedReturnStatement = GetExpectedReturnStatement(expectedReturnType);
                if (!pythonCode.Contains("return"))
                {
                    warnings.Add($"Function should return a value of type {expectedReturnType}");
                }
            }

            // Valid means no errors; warnings travel along either way.
            return new ValidationResult(errors.Count == 0, errors, warnings);
        }

        /// <summary>
        /// Parses the text as an AiTemplate named 'Template' and lists the names of its parameters.
        /// </summary>
        private List<string> ExtractTemplateParameters(string templateText)
        {
            var template = Selmerel.Transfer.AiAgent.AiTemplate.FromText("Template", templateText);
            return template.Parameters.Select(param => param.Name).ToList();
        }

        /// <summary>
        /// Maps a return type to a sample return line. Types without a case, including Unknown,
        /// give 'return None'.
        /// </summary>
        private string GetExpectedReturnStatement(DataType dataType)
        {
            return dataType switch
            {
                DataType.String => "return \"\"",
                DataType.Integer => "return 0",
                DataType.Boolean => "return False",
                DataType.ParameterList => "return TemplateParams()",
                DataType.AiDataResult => "return AiDataResult()",
                DataType.PythonCodeResult => "return {}",
                _ => "return None"
            };
        }

        /// <summary>
        /// Builds the default method, signature plus return statement, from the item data through
        /// PythonMethodSignature.GetCompleteMethod.
        /// </summary>
        private string GenerateDefaultPythonCode(IHasPythonCode pythonItemData, string templateText = null)
        {
            var methodSignature = new PythonMethodSignature(pythonItemData);

            // Generate complete method signature and return statement
            return methodSignature.GetCompleteMethod();
        }

        /// <summary>
        /// Blank text fails at once. Unequal counts of '{' and '}' are an error, and so is a
        /// placeholder with more than one colon. A type after the colon that is not a known Python
        /// name is only a warning.
        /// </summary>
        private ValidationResult ValidateTemplateText(string templateText)
        {
            var errors = new List<string>();
            var warnings = new List<string>();

            if (string.IsNullOrWhiteSpace(templateText))
            {
                errors.Add("Template text cannot be empty");
                return new ValidationResult(false, errors, warnings);
            }

            // Check for balanced braces
            var openBraces = templateText.Count(c => c == '{');
            var closeBraces = templateText.Count(c => c == '}');
            // Only the totals are compared. 'Hi {name}, age {age:int}' has two of each and passes.
            if (openBraces != closeBraces)
            {
                errors.Add("Template has mismatched braces - check for unclosed { or }");
            }

            // Validate parameter syntax
            var paramPattern = @"\{([^}]+)\}";
            // The pattern captures the text inside each '{...}' that contains no '}'. '{}' never
            // matches, and '{a{b}' captures 'a{b'.
            var matches = System.Text.RegularExpressions.Regex.Matches(templateText, paramPattern);

            foreach (System.Text.RegularExpressions.Match match in matches)
            {
                var paramContent = match.Groups[1].Value.Trim();
                // '{count:int}' splits into 'count' and 'int' and passes, '{a:b:c}' gives three
                // parts and an error, and '{total:integer}' warns because 'integer' is not listed.
                // '{name}' has no type and is not checked.
                var parts = paramContent.Split(':');

                if (parts.Length > 2)
                {
                    errors.Add($"Invalid parameter syntax: {{{paramContent}}} - too many colons");
                }

                // Check for known Python types
                if (parts.Length == 2)
                {
                    var paramType = parts[1].Trim();
                    if (!IsValidPythonType(paramType))
                    {
                        warnings.Add($"Unknown parameter type '{paramType}' in {{{paramContent}}}");
                    }
                }
            }

            return new ValidationResult(errors.Count == 0, errors, warnings);
        }

        /// <summary>
        /// A case-insensitive membership test, so 'STR' and 'Dict' count as valid.
        /// </summary>
        private bool IsValidPythonType(string type)
        {
            var validTypes = new[] { "str", "int", "float", "bool", "datetime", "list", "dict" };
            return validTypes.Contains(type.ToLower());
        }

        /// <summary>
        /// Sets both the template text and the Python code of an action whose item data implements
        /// IHasTemplateTextAndPythonCode. Nothing is written while any error remains. The code is
        /// checked for a 'TemplateParams' return when the new template has parameters.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> AddTemplateTextWithPythonCodeToAction(string aiFlowPath, string actionName,
            string templateText, string pythonCode)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(aiFlowPath))
                {
                    return Task.FromResult(BuildErrorResponse("AiFlow path cannot be empty"));
                }

                // File.Exists looks at the local file system, while the edits below go to the
                // document of the open window.
                if (!File.Exists(aiFlowPath))
                {
                    return Task.FromResult(BuildErrorResponse($"AiFlow file not found at path: {aiFlowPath}"));
                }

                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                // Only combined item data qualifies. The separate IHasPythonCode check below then
                // decides whether validation runs at all.
                if (action.ItemData is not IHasTemplateTextAndPythonCode itemData)
                {
                    return Task.FromResult(BuildErrorResponse((
                        $"Action '{actionName}' does not support templates and Python code")));
                }

                // 1. Comprehensive validation
                var templateValidation = ValidateTemplateText(templateText);

                var allErrors = new List<string>();
                var allWarnings = new List<string>();

                // Validate Python code if ItemData supports it
                if (action.ItemData is not IHasPythonCode pythonItemData)
                {
                    // Template errors are collected only in the else branch, so this branch
                    // reports just this one error.
                    allErrors.Add($"Action '{action.Name}' does not support Python code");
                }
                else
                {
                    var pythonValidation =
                        ValidatePythonCodeForAction(pythonItemData, pythonCode, templateText);

                    // Collect errors from template and Python validation
                    allErrors.AddRange(templateValidation.Errors);
                    allErrors.AddRange(pythonValidation.Errors);
                    allWarnings.AddRange(pythonValidation.Warnings);
                }

                // Template warnings join the message only on failure. On success, the warnings in
                // the response hold the Python warnings alone.
                if (allErrors.Any())
                {
                    var errorMessage = $"Validation failed for action '{actionName}':\n" +
                                       string.Join("\n", allErrors.Select(e => $"• {e}"));
                    allWarnings.AddRange(templateValidation.Warnings);
                    if (allWarnings.Any())
                    {
                        errorMessage += $"\n\nWarnings:\n" + string.Join("\n", allWarnings.Select(w => $"• {w}"));
                    }

                    return Task.FromResult(BuildErrorResponse(errorMessage));
                }

                // Ensure Template is not null before setting Text
                if (itemData.Template == null)
                {
                    // A missing template is replaced by an empty one first so that Text can be
                    // assigned. No transaction is recorded here; the path response below lays out
                    // and verifies.
                    itemData.Template = Selmerel.Transfer.AiAgent.AiTemplate.FromText("Template", string.Empty);
                }

                itemData.Template.Text = templateText;
                itemData.PythonCode = pythonCode;

                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    message = $"Template text and Python code have been successfully added to {actionName}",
                    templateParameters = ExtractTemplateParameters(templateText), warnings = allWarnings,
                    methodName = itemData.PythonMethodName,
                    detectedReturnType = itemData.PythonCodeReturnType.ToString()
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Works like the template-and-code tool, but for any IHasPythonCode item data. Validation
        /// runs without template text, so the TemplateParams check never applies, and PythonCode is
        /// assigned only when validation finds no errors.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> AddPythonCodeToAction(string aiFlowPath, string actionName, string pythonCode)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(aiFlowPath))
                {
                    return Task.FromResult(BuildErrorResponse("AiFlow path cannot be empty"));
                }

                if (!File.Exists(aiFlowPath))
                {
                    return Task.FromResult(BuildErrorResponse($"AiFlow file not found at path: {aiFlowPath}"));
                }

                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                // Validate ItemData supports Python code
                if (action.ItemData is not IHasPythonCode pythonItemData)
                {
                    return Task.FromResult(BuildErrorResponse((
                        $"Action '{actionName}' does not support Python code")));
                }

                // Comprehensive validation
                var validationResult = ValidatePythonCodeForAction(pythonItemData, pythonCode);

                // Warnings appear in the failure text, and on success in the response's warnings
                // list.
                if (!validationResult.IsValid)
                {
                    var errorMessage = $"Python code validation failed for action '{actionName}':\n" +
                                     string.Join("\n", validationResult.Errors.Select(e => $"• {e}"));
                    if (validationResult.Warnings.Any())
                    {
                        errorMessage += $"\n\nWarnings:\n" +
                                      string.Join("\n", validationResult.Warnings.Select(w => $"• {w}"));
                    }
                    return Task.FromResult(BuildErrorResponse(errorMessage));
                }

                pythonItemData.PythonCode = pythonCode;

                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    message = $"Python code has been successfully added to {actionName}",
                    warnings = validationResult.Warnings, methodName = pythonItemData.PythonMethodName,
                    detectedReturnType = pythonItemData.PythonCodeReturnType.ToString()
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Sets template text on any IHasTemplateText item data once ValidateTemplateText passes.
        /// Warnings about unknown placeholder types come back with the success response, along with
        /// the parameter names parsed from the new text.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> AddTemplateTextToAction(string aiFlowPath, string actionName,
            string templateText)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(aiFlowPath))
                {
                    return Task.FromResult(BuildErrorResponse("AiFlow path cannot be empty"));
                }

                if (!File.Exists(aiFlowPath))
                {
                    return Task.FromResult(BuildErrorResponse($"AiFlow file not found at path: {aiFlowPath}"));
                }

                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                if (action.ItemData is not IHasTemplateText templateItemData)
                {
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' does not support templates"));
                }

                var validationResult = ValidateTemplateText(templateText);

                if (!validationResult.IsValid)
                {
                    var errorMessage = $"Template validation failed for action '{actionName}':\n" +
                                       string.Join("\n", validationResult.Errors.Select(e => $"• {e}"));
                    if (validationResult.Warnings.Any())
                    {
                        errorMessage += $"\n\nWarnings:\n" +
                                        string.Join("\n", validationResult.Warnings.Select(w => $"• {w}"));
                    }

                    return Task.FromResult(BuildErrorResponse(errorMessage));
                }

                // Ensure Template is not null before setting Text
                if (templateItemData.Template == null)
                {
                    templateItemData.Template = AiTemplate.FromText("Template", string.Empty);
                }

                templateItemData.Template.Text = templateText;

                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    message = $"Template text has been successfully added to {actionName}",
                    templateParameters = ExtractTemplateParameters(templateText), warnings = validationResult.Warnings
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Adds client tool functions to the template of an LLM call action. The available
        /// functions come from a dummy session built for the current tenant and ClientId, filtered
        /// to the requested names while ignoring case. Requested names with no matching function
        /// are dropped without notice.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public async Task<McpToolResponse> AddToolsToAction(string aiFlowPath, string actionName, string[] tools)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(aiFlowPath))
                {
                    return BuildErrorResponse("AiFlow path cannot be empty");
                }

                if (!File.Exists(aiFlowPath))
                {
                    return BuildErrorResponse($"AiFlow file not found at path: {aiFlowPath}");
                }

                // Load the AI flow document
                var documentTemplate = new DocumentTemplateAiFlow();
                var document = GetDocument(aiFlowPath);
                
                if (document == null)
                {
                    return BuildErrorResponse("Failed to load and open ai flow document");
                }

                // Find the action by name
                var action = GetAction(document, actionName);

                // A request for 'search' matches a function named 'Search' and, if its Category is
                // 'Web', stores 'Web.Search'. The list is fetched before the action type is
                // checked.
                var functions = (await AiAgentFunctionHelper.GetAllAvailableFunctions(AiAgentSession.BuildDummySession(JaldaLinContext.GetInstance(TenantContext.TenantName), ClientId))).Where(f => tools.Contains(f.Name, StringComparer.OrdinalIgnoreCase)).ToList();

                // Check if action supports tools (AiFlowItemDataLlmCall)
                if (action.ItemData is AiFlowItemDataLlmCall llmCallData)
                {
                    // Ensure Template is not null before adding tools
                    if (llmCallData.Template == null)
                    {
                        llmCallData.Template = AiTemplate.FromText("Template", string.Empty);
                    }

                    // Add tools to the LLM call data
                    var toolsToAdd = functions.Select(function => $"{function.Category}.{function.Name}").ToList();
                    // Entries are appended to Template.Functions without checking what is already
                    // there.
                    llmCallData.Template.Functions.AddRange(toolsToAdd);
                }
                else
                {
                    return BuildErrorResponse("This action does not support tools");
                }

                return BuildSuccessResponse(aiFlowPath, new { message = $"Tools have been added to {actionName}" });
            }
            catch (Exception e)
            {
                return BuildErrorResponse(e);
            }
        }

        /// <summary>
        /// Deletes the links that match each 'action' or 'action.port' spec. Action names are
        /// compared exactly here, unlike in GetAction. A spec without a port matches links with any
        /// port on that side, so one spec can remove several links.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> DeleteMultipleLinks(Link[] links, string aiFlowPath)
        {
            try
            {
                var document = GetDocument(aiFlowPath);

                var transaction = new FlowDocumentTransaction() { Description = "Delete multiple links" };
                var deletedLinks = new List<object>();
                var failedDeletions = new List<string>();

                foreach (var link in links)
                {
                    // Parse action.port format
                    var (startActionName, startPortName) = ParseActionAndPort(link.SourcePortName);
                    var (endActionName, endPortName) = ParseActionAndPort(link.TargetPortName);

                    // Find the link directly in the document links using parsed values
                    var matchingLinks = document.Links.Where(l =>
                        l.Start == startActionName && l.End == endActionName &&
                        (startPortName == null || l.Condition == startPortName) &&
                        (endPortName == null || l.IncomingLink == endPortName)).ToList();

                    if (!matchingLinks.Any())
                    {
                        failedDeletions.Add(
                            $"No matching link found between {link.SourcePortName} and {link.TargetPortName}");
                        continue;
                    }

                    // 'Switch1' to 'Summarize' removes both Switch1.Yes->Summarize and
                    // Switch1.No->Summarize, while 'Switch1.Yes' to 'Summarize' removes only the
                    // first. ToList above copies the matches first, so removing from
                    // document.Links inside this loop does not disturb the enumeration.
                    foreach (var foundLink in matchingLinks)
                    {
                        // Create transaction for deleted link
                        transaction.Items.Add(foundLink, TransactionActionType.Remove);

                        // Remove the found link from document
                        document.Links.Remove(foundLink);

                        deletedLinks.Add(new
                        {
                            sourceActionName = foundLink.Start,
                            targetActionName = foundLink.End,
                            condition = foundLink.Condition,
                            incomingLink = foundLink.IncomingLink
                        });
                    }
                }

                // The removals are published once, and only when at least one link went.
                if (deletedLinks.Any())
                {
                    document.NotifyObservers(transaction);
                }

                var message = $"Deleted {deletedLinks.Count} links";
                if (failedDeletions.Any())
                {
                    message += $" with {failedDeletions.Count} errors";
                }

                return Task.FromResult(BuildSuccessResponse(aiFlowPath,
                    new { deletedLinks, errors = failedDeletions, message }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Deletes the named actions together with their links in one transaction. A missing name
        /// is caught and reported for that action alone. The links that FindAllForAction returns
        /// are removed before the action itself.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> DeleteMultipleActions(string[] actionNames, string aiFlowPath)
        {
            try
            {
                var document = GetDocument(aiFlowPath);

                var transaction = new FlowDocumentTransaction() { Description = "Delete multiple actions" };
                var deletedActions = new List<object>();
                var failedDeletions = new List<string>();

                foreach (var actionName in actionNames)
                {
                    try
                    {
                        var action = GetAction(document, actionName);
                        // actionName is the caller's spelling, which GetAction matched ignoring
                        // case. It is passed unchanged to FindAllForAction and echoed in the
                        // response.
                        var linked = document.Links.FindAllForAction(actionName);

                        foreach (var link in linked)
                        {
                            transaction.Items.Add(link, TransactionActionType.Remove);
                            document.Links.Remove(link);
                        }

                        transaction.Items.Add(action, TransactionActionType.Remove);
                        document.Actions.Remove(action);

                        // deletedLinks is a lazy Select over linked, so it is evaluated when the
                        // response is serialized.
                        deletedActions.Add(new
                        {
                            name = actionName,
                            deletedLinks = linked.Select(l => new
                            {
                                fromPort = string.IsNullOrEmpty(l.Condition) ? l.Start : $"{l.Start}.{l.Condition}",
                                toPort = string.IsNullOrEmpty(l.IncomingLink) ? l.End : $"{l.End}.{l.IncomingLink}"
                            })
                        });
                    }
                    catch (Exception ex)
                    {
                        failedDeletions.Add($"Failed to delete action '{actionName}': {ex.Message}");
                    }
                }

                if (deletedActions.Any())
                {
                    document.NotifyObservers(transaction);
                }

                var message = $"Deleted {deletedActions.Count} actions";
                if (failedDeletions.Any())
                {
                    message += $" with {failedDeletions.Count} errors";
                }

                return Task.FromResult(BuildSuccessResponse(aiFlowPath,
                    new { deletedActions, errors = failedDeletions, message }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Returns the layout tree of an IHasLayout action as JSON. The flow is read from disk with
        /// GetAiFlowDocument, so the result reflects the saved file rather than an open window.
        /// GetActionProperties stores its Result as an action's Schema.
        /// </summary>
        public Task<McpToolResponse> GetActionLayout(string aiFlowPath, string actionName)
        {
            try
            {
                var document = GetAiFlowDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                // Check if action has a ContainerItemData that implements IHasLayout
                var container = action.ItemData as IHasLayout;
                if (container == null)
                {
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' does not have a layout"));
                }

     
                var layout = container.Layout;

                var layoutInfo = GetLayoutNodeInfo(layout);
                return Task.FromResult(BuildSuccessResponse(new
                {
                    action = actionName,
                    schema = layoutInfo,
                    message = $"Successfully retrieved layout information for action '{actionName}'"
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Recursively turns a layout into { name, isReadOnly, fields[{name, dataType}],
        /// collections[], references[] }, with Children becoming collections and Referenced
        /// becoming references. ModifyActionLayout accepts the same shape, so a caller can fetch
        /// it, edit it and send it back.
        /// </summary>
        private JsonObject GetLayoutNodeInfo(Selmerel.Transfer.BaseLayout layout)
        {
            var layoutObj = new JsonObject
            {
                ["name"] = layout.Name,
                ["isReadOnly"] = layout.IsReadOnly
            };

            var fieldsArray = new JsonArray();
            foreach (var field in layout.Fields)
            {
                fieldsArray
                    .Add(new JsonObject { ["name"] = field.Name, ["dataType"] = field.DataType.ToString() });
            }
            layoutObj["fields"] = fieldsArray;

            var collectionsArray = new JsonArray();
            // OfType skips child entries that are not BaseLayout.
            foreach (var collection in layout.Children.OfType<Selmerel.Transfer.BaseLayout>())
            {
                collectionsArray.Add(GetLayoutNodeInfo(collection));
            }
            layoutObj["collections"] = collectionsArray;

            var referencesArray = new JsonArray();
            foreach (var reference in layout.Referenced.OfType<Selmerel.Transfer.BaseLayout>())
            {
                referencesArray.Add(GetLayoutNodeInfo(reference));
            }
            layoutObj["references"] = referencesArray;

            return layoutObj;
        }

        /// <summary>
        /// Applies a desired layout JSON to an action's layout in the open document.
        /// ApplyLayoutChanges treats each section that is present as the complete list for that
        /// level. The response lists per-item results with nested paths plus totals. Invalid JSON
        /// throws into the catch, and valid JSON that is not an object returns an error.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> ModifyActionLayout(string aiFlowPath, string actionName, string layoutJson)
        {
            try

            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                // Check if action has a ContainerItemData that implements IHasLayout
                var container = action.ItemData as IHasLayout;
                if (container == null)
                {
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' does not have a layout"));
                }

               
                var layout = container.Layout;

                // Create transaction for tracking changes
                var transaction = new FlowDocumentTransaction() { Description = "Modify action layout" };

                // Parse the JSON layout
                var jsonLayout = JsonNode.Parse(layoutJson) as JsonObject;
                if (jsonLayout == null)
                {
                    return Task.FromResult(BuildErrorResponse("Invalid JSON format for layout modification"));
                }

                // Recursively merge the layout changes
                var result = ApplyLayoutChanges(layout, jsonLayout, transaction);

                // Notify document of changes
                document.NotifyObservers(transaction);

                // The totals count fields, collections and references across all levels, because
                // nested results were merged into the top one. Two new fields plus one new
                // collection give totalAdded 3.
                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    action = actionName,
                    addedFields = result.AddedFields,
                    removedFields = result.RemovedFields,
                    skippedFields = result.SkippedFields,
                    addedCollections = result.AddedCollections,
                    removedCollections = result.RemovedCollections,
                    addedReferences = result.AddedReferences,
                    removedReferences = result.RemovedReferences,
                    errors = result.Errors,
                    summary = new
                    {
                        totalAdded = result.AddedFields.Count + result.AddedCollections.Count +
                                     result.AddedReferences.Count,
                        totalRemoved = result.RemovedFields.Count + result.RemovedCollections.Count +
                                       result.RemovedReferences.Count,
                        totalSkipped = result.SkippedFields.Count,
                        hasErrors = result.Errors.Any()
                    },
                    message =
                        $"Layout modification completed: {result.AddedFields.Count + result.AddedCollections.Count + result.AddedReferences.Count} items added, {result.RemovedFields.Count + result.RemovedCollections.Count + result.RemovedReferences.Count} items removed" +
                        (result.Errors.Any() ? $", {result.Errors.Count} errors occurred" : "")
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Merges jsonLayout into layout, recursing into named collections and references. An
        /// absent section ('fields', 'collections' or 'references') leaves that part untouched. A
        /// present section is the full list, so entries it omits are removed unless they are
        /// read-only. Existing fields are never retyped, and collections or references are matched
        /// by exact name.
        /// </summary>
        private LayoutModificationResult ApplyLayoutChanges(Selmerel.Transfer.BaseLayout layout,
            JsonObject jsonLayout, FlowDocumentTransaction transaction)
        {
            var result = new LayoutModificationResult();

            // Process fields (only for non-readonly layouts)
            if (jsonLayout["fields"] is JsonArray fieldsArray && !layout.IsReadOnly)
            {
                // Names are recorded only for complete definitions. An existing field listed
                // without a dataType is reported as an error and, since it was not recorded, is
                // then removed.
                var processedFields = new HashSet<string>();

                foreach (var fieldNode in fieldsArray)
                {
                    if (fieldNode is JsonObject fieldObj)
                    {
                        var fieldName = fieldObj["name"]?.GetValue<string>();
                        var fieldType = fieldObj["dataType"]?.GetValue<string>();

                        if (!string.IsNullOrEmpty(fieldName) && !string.IsNullOrEmpty(fieldType))
                        {
                            processedFields.Add(fieldName);

                            // Check if field already exists
                            if (layout.Fields.Contains(fieldName))
                            {
                                // A listed existing field stays as it is even when its dataType
                                // differs. With layout A(String), B and JSON [A:Integer,
                                // C:Integer], A is skipped, C is added and B is removed.
                                result.SkippedFields.Add(fieldName);
                            }
                            else
                            {
                                // Try to parse data type
                                if (Enum.TryParse<DataType>(fieldType, true, out var dataType))
                                {
                                    // Enum parsing ignores case, so 'integer' and 'Integer' both
                                    // give DataType.Integer.
                                    var newField = layout.CreateField();
                                    newField.Name = fieldName;
                                    newField.DataType = dataType;

                                    layout.Fields.Add(newField);
                                    result.AddedFields.Add(new { name = fieldName, dataType = fieldType });
                                    
                                }
                                else
                                {
                                    // Default to string for invalid data types
                                    var newField = layout.CreateField();
                                    // An unparseable type still adds the field as String and says
                                    // so in its reported dataType, for example 'String (defaulted
                                    // from invalid type: number)'.
                                    newField.Name = fieldName;
                                    newField.DataType = DataType.String;

                                    layout.Fields.Add(newField);
                                    result.AddedFields.Add(new
                                    {
                                        name = fieldName, dataType = $"String (defaulted from invalid type: {fieldType})"
                                    });
                                }
                            }
                        }
                        else
                        {
                            result.Errors.Add("Field definition missing name or dataType - field was not added");
                        }
                    }
                }

                // Remove fields not in the JSON
                var fieldsToRemove = layout.Fields.OfType<BaseField>()
                    .Where(f => !processedFields.Contains(f.Name) && !f.Layout.IsReadOnly).ToList();

                // Removal candidates are fields whose own Layout is not read-only. The outer check
                // already skips this whole block when the layout is read-only.
                foreach (var fieldToRemove in fieldsToRemove)
                {
                    layout.Fields.Remove(fieldToRemove.Name);
                   
                    result.RemovedFields.Add(fieldToRemove.Name);
                }
            }

            // Process collections (Children)
            if (jsonLayout["collections"] is JsonArray collectionsArray)
            {
                // Unlike fields, collections are processed even for a read-only layout. Existing
                // ones are still recursed into, new ones are refused with an error, and nothing is
                // removed.
                var processedCollections = new HashSet<string>();

                foreach (var collectionNode in collectionsArray)
                {
                    if (collectionNode is JsonObject collectionObj)
                    {
                        var collectionName = collectionObj["name"]?.GetValue<string>();

                        if (!string.IsNullOrEmpty(collectionName))
                        {
                            processedCollections.Add(collectionName);

                            // Check if collection exists
                            var existingCollection = layout.Children
                                .FirstOrDefault(c => c.Name == collectionName);

                            // An existing collection gets its JSON entry recursively, so an entry
                            // with only a name and no 'fields' key leaves that collection's fields
                            // alone.
                            if (existingCollection != null)
                            {
                                // Recursively apply changes to existing collection
                                var subResult =
                                    ApplyLayoutChanges(existingCollection, collectionObj, transaction);
                                result.MergeSubResult(subResult, $"collection '{collectionName}'");
                            }
                            else if (!layout.IsReadOnly)
                            {
                                // Create new collection only for non-readonly layouts
                                var newCollection = layout.CreateLayout();
                                // A new collection comes from layout.CreateLayout and is attached
                                // before recursing, so its fields fill the attached child.
                                newCollection.Name = collectionName;

                                layout.Children.Add(newCollection);
                                result.AddedCollections.Add(collectionName);
                             
                                // Recursively apply changes to new collection
                                var subResult = ApplyLayoutChanges(newCollection, collectionObj, transaction);
                                result.MergeSubResult(subResult, $"collection '{collectionName}'");
                            }
                            else
                            {
                                result.Errors.Add($"Cannot add collection '{collectionName}' to readonly layout");
                            }
                        }
                        else
                        {
                            result.Errors.Add("Collection definition missing name");
                        }
                    }
                }

                // Remove collections not in the JSON
                var collectionsToRemove = layout.Children.Where(c =>
                        !c.IsReadOnly && !processedCollections.Contains(c.Name))
                    .ToList();

                // Removal needs both this layout and the child to be writable. A read-only child
                // that the JSON omits stays.
                if (!layout.IsReadOnly)
                {
                    foreach (var collectionToRemove in collectionsToRemove)
                    {
                        layout.Children.Remove(collectionToRemove);
                        result.RemovedCollections.Add(collectionToRemove.Name);
                    }
                }
            }

            // Process references (Referenced)
            if (jsonLayout["references"] is JsonArray referencesArray)
            {
                var processedReferences = new HashSet<string>();

                // References follow the collection rules exactly, working on Referenced instead of
                // Children.
                foreach (var referenceNode in referencesArray)
                {
                    if (referenceNode is JsonObject referenceObj)
                    {
                        var referenceName = referenceObj["name"]?.GetValue<string>();

                        if (!string.IsNullOrEmpty(referenceName))
                        {
                            processedReferences.Add(referenceName);

                            // Check if reference exists
                            var existingReference = layout.Referenced
                                .FirstOrDefault(r => r.Name == referenceName);

                            if (existingReference != null)
                            {
                                // Recursively apply changes to existing reference
                                var subResult = ApplyLayoutChanges(existingReference, referenceObj, transaction);
                                result.MergeSubResult(subResult, $"reference '{referenceName}'");

                            }
                            else if (!layout.IsReadOnly)
                            {
                                // Create new reference only for non-readonly layouts
                                var newReference = layout.CreateLayout();
                                newReference.Name = referenceName;

                                layout.Referenced.Add(newReference);
                                result.AddedReferences.Add(referenceName);

                                // Recursively apply changes to new reference
                                var subResult = ApplyLayoutChanges(newReference, referenceObj, transaction);
                                result.MergeSubResult(subResult, $"reference '{referenceName}'");
                            }
                            else
                            {
                                result.Errors.Add($"Cannot add reference '{referenceName}' to readonly layout");
                            }
                        }
                        else
                        {
                            result.Errors.Add("Reference definition missing name");
                        }
                    }
                }

                // Remove references not in the JSON
                var referencesToRemove = layout.Referenced.Where(r =>
                        !r.IsReadOnly && !processedReferences.Contains(r.Name))
                    .ToList();

                if (!layout.IsReadOnly)
                {
                    foreach (var referenceToRemove in referencesToRemove)
                    {
                        layout.Referenced.Remove(referenceToRemove);
                        result.RemovedReferences.Add(referenceToRemove.Name);
                    }
                }
            }

            // Results from nested levels are already merged in with their context prefixes.
            return result;
        }

        /// <summary>
        /// Appends new switch names to an AI Switch action, skipping blank names and exact
        /// duplicates. Existing links are not touched. The diagram window is refreshed afterwards,
        /// and no transaction is recorded.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> AddMultipleSwitches(string aiFlowPath, string actionName, string[] switchNames)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                if (action.ItemData is not AiFlowItemDataAiSwitch aiSwitchData)
                {
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' is not an AI Switch action"));
                }

                var addedSwitches = new List<string>();
                var skippedSwitches = new List<string>();

                // Duplicates within the same call are skipped too, because each added name is
                // already in Switches before the next check. ['Yes', 'Yes'] adds one name and
                // skips one.
                foreach (var switchName in switchNames)
                {
                    if (string.IsNullOrWhiteSpace(switchName))
                    {
                        skippedSwitches.Add("(empty switch name)");
                        continue;
                    }

                    // Check if switch already exists
                    if (aiSwitchData.Switches.Contains(switchName))
                    {
                        skippedSwitches.Add(switchName);
                        continue;
                    }

                    // Add the switch
                    aiSwitchData.Switches.Add(switchName);
                    
                    addedSwitches.Add(switchName);
                }


                GetAiFlowDocumentWindow(aiFlowPath).RefreshDiagram();
                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    action = actionName,
                    addedSwitches = addedSwitches,
                    skippedSwitches = skippedSwitches,
                    totalSwitches = aiSwitchData.Switches.Count,
                    message = $"Added {addedSwitches.Count} switches to action '{actionName}'" +
                              (skippedSwitches.Any() ? $" ({skippedSwitches.Count} skipped - duplicates or empty)" : "")
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Renames switches in place, keeping their position, and moves this action's links whose
        /// Condition held the old name to the new one. Updates run in order against the already
        /// renamed list, so [Yes-&gt;Ok, Ok-&gt;Done] ends as Done. Renaming to a name another
        /// switch already has is refused.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> UpdateMultipleSwitches(string aiFlowPath, string actionName,
            SwitchUpdate[] switchUpdates)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                if (action.ItemData is not AiFlowItemDataAiSwitch aiSwitchData)
                {
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' is not an AI Switch action"));
                }

                var updatedSwitches = new List<object>();
                var errors = new List<string>();

                foreach (var switchUpdate in switchUpdates)
                {
                    if (string.IsNullOrWhiteSpace(switchUpdate.OldName) ||
                        string.IsNullOrWhiteSpace(switchUpdate.NewName))
                    {
                        errors.Add("Switch names cannot be empty");
                        continue;
                    }

                    // Find the switch to update
                    var switchIndex = aiSwitchData.Switches.IndexOf(switchUpdate.OldName);
                    // IndexOf finds the first exact match, so a difference in letter case counts
                    // as a different name.
                    if (switchIndex == -1)
                    {
                        errors.Add($"Switch '{switchUpdate.OldName}' not found");
                        continue;
                    }

                    // Check if new name already exists (and it's not the same as old name)
                    if (aiSwitchData.Switches.Contains(switchUpdate.NewName) &&
                        switchUpdate.NewName != switchUpdate.OldName)
                    {
                        errors.Add($"Switch '{switchUpdate.NewName}' already exists");
                        continue;
                    }

                    // Update the switch name
                    aiSwitchData.Switches[switchIndex] = switchUpdate.NewName;

                    // Update any links that reference this switch
                    var linksToUpdate = document.Links
                        .Where(l => l.Start == actionName && l.Condition == switchUpdate.OldName)
                        .ToList();

                    // Links are matched by the caller's actionName exactly, and Condition is
                    // changed directly on each link object. Two links leaving through 'Yes' give
                    // linksUpdated 2.
                    foreach (var link in linksToUpdate)
                    {
                        link.Condition = switchUpdate.NewName;
                       
                    }

                    updatedSwitches.Add(new
                    {
                        oldName = switchUpdate.OldName, newName = switchUpdate.NewName,
                        linksUpdated = linksToUpdate.Count
                    });
                }
                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    action = actionName,
                    updatedSwitches = updatedSwitches,
                    errors = errors,
                    totalSwitches = aiSwitchData.Switches.Count,
                    message =
                        $"Updated {updatedSwitches.Count} switches in action '{actionName}'" +
                        (errors.Any() ? $" with {errors.Count} errors" : "")
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Removes the named switches and every link that leaves this action through them. The link
        /// removals go into one transaction, which is published only if something was deleted.
        /// Names that are not present are listed as skipped.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> DeleteMultipleSwitches(string aiFlowPath, string actionName, string[] switchNames)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                if (action.ItemData is not AiFlowItemDataAiSwitch aiSwitchData)
                {
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' is not an AI Switch action"));
                }

                var deletedSwitches = new List<object>();
                var skippedSwitches = new List<string>();

                var transaction = new FlowDocumentTransaction() { Description = "Delete multiple switches" };

                foreach (var switchName in switchNames)
                {
                    // Check if switch exists
                    if (!aiSwitchData.Switches.Contains(switchName))
                    {
                        skippedSwitches.Add(switchName);
                        continue;
                    }

                    // Remove the switch
                    aiSwitchData.Switches.Remove(switchName);
                    // Links are found by exact action name and a Condition equal to the removed
                    // switch. Deleting 'No' with two links leaving through it gives linksDeleted
                    // 2.
                    var linked = document.Links.Where(l => l.Start == actionName && l.Condition == switchName).ToList();

                    foreach (var link in linked)
                    {
                        transaction.Items.Add(link, TransactionActionType.Remove);
                        document.Links.Remove(link);
                    }

                    deletedSwitches.Add(new { switchName = switchName, linksDeleted = linked.Count });
                }

                // The diagram is refreshed before observers are told about the link removals.
                GetAiFlowDocumentWindow(aiFlowPath).RefreshDiagram();

                if (deletedSwitches.Any())
                    document.NotifyObservers(transaction);

                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    action = actionName,
                    deletedSwitches = deletedSwitches,
                    skippedSwitches = skippedSwitches,
                    totalSwitches = aiSwitchData.Switches.Count,
                    message = $"Deleted {deletedSwitches.Count} switches from action '{actionName}'" +
                              (skippedSwitches.Any() ? $" ({skippedSwitches.Count} not found)" : "")
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Adds conditions to an AI Condition action through AddNewLink, then configures the new
        /// entry found by name. Supplied code is validated with the condition itself as the
        /// IHasPythonCode target. On errors the condition stays with its default code, and the
        /// errors are returned as validationErrors. IsElse is always copied from the input.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> AddMultipleConditions(string aiFlowPath, string actionName,
            Condition[] conditions)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                if (action.ItemData is not AiFlowItemDataCondition aiConditionData)
                {
                    return Task.FromResult(
                        BuildErrorResponse($"Action '{actionName}' is not an AI Condition action"));
                }

                var addedConditions = new List<object>();
                var skippedConditions = new List<string>();
                var validationErrors = new List<string>();

                foreach (var conditionConfig in conditions)
                {
                    if (string.IsNullOrWhiteSpace(conditionConfig.Name))
                    {
                        skippedConditions.Add("(empty condition name)");
                        continue;
                    }

                    // Check if condition already exists
                    if (aiConditionData.Conditions.Any(c => c.Name == conditionConfig.Name))
                    {
                        // Existing names are skipped, and names added earlier in the same call
                        // count as existing.
                        skippedConditions.Add(conditionConfig.Name);
                        continue;
                    }

                    // Create new condition
                    aiConditionData.AddNewLink(conditionConfig.Name);

                    // Configure the condition if config is provided
                    var newCondition = aiConditionData.Conditions.FirstOrDefault(c => c.Name == conditionConfig.Name);
                    if (newCondition != null)
                    {
                        if (!string.IsNullOrWhiteSpace(conditionConfig.PythonCode))
                        {
                            // Validate the provided condition before setting it
                            var conditionValidation = ValidatePythonCodeForAction(newCondition, conditionConfig.PythonCode, string.Empty);

                            // Template text is string.Empty, so only the blank, compile,
                            // method-name, argument and return checks apply.
                            if (conditionValidation.Errors.Count > 0)
                            {
                                // Add validation errors but continue processing
                                validationErrors.AddRange(conditionValidation.Errors.Select(e => $"Condition '{conditionConfig.Name}': {e}"));
                            }
                            else
                            {
                                newCondition.PythonCode = conditionConfig.PythonCode;
                            }
                        }

                        newCondition.IsElse = conditionConfig.IsElse;
                    }

                    // hasCustomCondition reports whether code was supplied, not whether it was
                    // accepted.
                    addedConditions.Add(new
                    {
                        name = conditionConfig.Name, hasCustomCondition = !string.IsNullOrWhiteSpace(conditionConfig.PythonCode), isElse = conditionConfig.IsElse
                    });
                }
                GetAiFlowDocumentWindow(aiFlowPath).RefreshDiagram();
                
                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    action = actionName,
                    addedConditions = addedConditions,
                    skippedConditions = skippedConditions,
                    validationErrors = validationErrors, totalConditions = aiConditionData.Conditions.Count,
                    message = $"Added {addedConditions.Count} conditions to action '{actionName}'" +
                              (skippedConditions.Any() ? $" ({skippedConditions.Count} skipped - duplicates or empty)" : "") +
                              (validationErrors.Any() ? $" with {validationErrors.Count} validation errors" : "")
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Updates the code and IsElse of existing conditions matched by exact name. Code is
        /// replaced only when it is supplied and passes validation. IsElse is assigned from every
        /// update, so a caller changing only code must resend the current IsElse. Names stay
        /// unchanged, and no refresh or transaction happens here.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> UpdateMultipleConditions(string aiFlowPath, string actionName,
            Condition[] conditionUpdates)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                if (action.ItemData is not AiFlowItemDataCondition aiConditionData)
                {
                    return Task.FromResult(
                        BuildErrorResponse($"Action '{actionName}' is not an AI Condition action"));
                }

                var updatedConditions = new List<object>();
                var errors = new List<string>();
           

                foreach (var conditionUpdate in conditionUpdates)
                {
                    if (string.IsNullOrWhiteSpace(conditionUpdate.Name))
                    {
                        errors.Add("Condition name cannot be empty");
                        continue;
                    }

                    var condition = aiConditionData.Conditions.FirstOrDefault(c => c.Name == conditionUpdate.Name);
                    if (condition == null)
                    {
                        errors.Add($"Condition '{conditionUpdate.Name}' not found");
                        continue;
                    }

                    // Update condition configuration
                    if (!string.IsNullOrWhiteSpace(conditionUpdate.PythonCode))
                    {
                        // Validate the provided condition before setting it
                        var conditionValidation = ValidatePythonCodeForAction(condition, conditionUpdate.PythonCode, string.Empty);

                        if (conditionValidation.Errors.Count > 0)
                        {
                            // Add validation errors but continue processing
                            errors.AddRange(conditionValidation.Errors.Select(e => $"Condition '{conditionUpdate.Name}' Python code: {e}"));
                        }
                        else
                        {
                            condition.PythonCode = conditionUpdate.PythonCode;
                        }
                    }

                    condition.IsElse = conditionUpdate.IsElse;

                    updatedConditions.Add(new
                    {
                        name = conditionUpdate.Name, hasCustomCondition = !string.IsNullOrWhiteSpace(conditionUpdate.PythonCode),
                        isElse = conditionUpdate.IsElse
                    });
                }
                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    action = actionName,
                    updatedConditions = updatedConditions,
                    errors = errors,
                    totalConditions = aiConditionData.Conditions.Count,
                    message = $"Updated {updatedConditions.Count} conditions in action '{actionName}'" +
                              (errors.Any() ? $" with {errors.Count} errors" : "")
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Deletes conditions and the links leaving this action through them, in the same way as
        /// DeleteMultipleSwitches but matching condition objects by Name.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> DeleteMultipleConditions(string aiFlowPath, string actionName,
            string[] conditionNames)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                if (action.ItemData is not AiFlowItemDataCondition aiConditionData)
                {
                    return Task.FromResult(
                        BuildErrorResponse($"Action '{actionName}' is not an AI Condition action"));
                }

                var deletedConditions = new List<object>();
                var skippedConditions = new List<string>();

                var transaction = new FlowDocumentTransaction() { Description = "Delete multiple conditions" };

                foreach (var conditionName in conditionNames)
                {
                    var condition = aiConditionData.Conditions.FirstOrDefault(c => c.Name == conditionName);
                    if (condition == null)
                    {
                        skippedConditions.Add(conditionName);
                        continue;
                    }

                    // Remove the condition
                    aiConditionData.Conditions.Remove(condition);

                    // Delete links that reference this condition
                    var linked = document.Links.Where(l => l.Start == actionName && l.Condition == conditionName)
                        .ToList();
                    foreach (var link in linked)
                    {
                        transaction.Items.Add(link, TransactionActionType.Remove);
                        document.Links.Remove(link);
                    }

                    deletedConditions.Add(new { name = conditionName, linksDeleted = linked.Count });
                }

                GetAiFlowDocumentWindow(aiFlowPath).RefreshDiagram();

                if (deletedConditions.Any())
                    document.NotifyObservers(transaction);

                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    action = actionName,
                    deletedConditions = deletedConditions,
                    skippedConditions = skippedConditions,
                    totalConditions = aiConditionData.Conditions.Count,
                    message = $"Deleted {deletedConditions.Count} conditions from action '{actionName}'" +
                              (skippedConditions.Any() ? $" ({skippedConditions.Count} not found)" : "")
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Points a Run Dataflow, Run Workflow or Agent Call action at a file to execute. The file
        /// type must fit the action: FileType.Transform for dataflow, FileType.Wf for workflow and
        /// FileType.Aif for agent call. The path is stored only when the item data implements
        /// IProvidesEditFile.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> ConfigureActionToExecuteExternalFile(string aiFlowPath, string actionName,
            string externalFilePath)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                // Check if this is a task execution action
                if (action.ItemData is not AiFlowItemDataAgentCall and
                    not Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes.AiFlowItemDataRunDataflow and
                    not Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes.AiFlowItemDataRunWorkflow)
                {
                    return Task.FromResult(BuildErrorResponse(
                        $"Action '{actionName}' is not a task execution action. Only Run Dataflow, Run Workflow, and Agent Call actions support external file execution."));
                }

                // Check if the action supports external file execution
                if (action.ItemData is IProvidesEditFile supportsFileExecution)
                {
                    // Each action kind accepts exactly one file type. A Run Dataflow action given
                    // a workflow file gets an error and keeps its old path.
                    if (action.ItemData is Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes.AiFlowItemDataRunDataflow &&
                        externalFilePath.GetFileType() != FileType.Transform)
                    {
                        return Task.FromResult(BuildErrorResponse(
                            $"Action '{actionName}' is a Run Dataflow action and only accepts .df extension file paths."));
                    }

                    if (action.ItemData is Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes.AiFlowItemDataRunWorkflow &&
                        externalFilePath.GetFileType() != FileType.Wf)
                    {
                        return Task.FromResult(BuildErrorResponse(
                            $"Action '{actionName}' is a Run Workflow action and only accepts .wfs extension file paths."));
                    }

                    if (action.ItemData is AiFlowItemDataAgentCall && externalFilePath.GetFileType() != FileType.Aif)
                    {
                        return Task.FromResult(BuildErrorResponse(
                            $"Action '{actionName}' is an Agent Call action and only accepts .ai extension file paths."));
                    }

                    supportsFileExecution.FilePath = externalFilePath;
                }

                // The message is a plain string, so the response's message field is that text.
                return Task.FromResult(BuildSuccessResponse(aiFlowPath,
                    $"Action '{actionName}' has been configured to execute the external file '{externalFilePath}'"));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Configures a loop action in this order: LoopSourceType, then the setting its type needs
        /// (data source name, ForEach code or While code), then IncrementBy and MaxIterations when
        /// given. Settings are applied as they pass, so an error response can follow partial
        /// changes. Type 'DataSource' without a name leaves the type set and returns an error.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> ConfigureLoopAction(string aiFlowPath, string actionName,
            LoopConfiguration configuration)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                if (action.ItemData is not AiFlowItemDataLoop loopData)
                {
                    return Task.FromResult(
                        BuildErrorResponse($"Action '{actionName}' is not a loop action"));
                }

                var updatedProperties = new List<string>();
                var errors = new List<string>();

                // Update LoopSourceType
                if (!string.IsNullOrWhiteSpace(configuration.LoopSourceType))
                {
                    // The parse ignores case. An invalid or missing type is an error, but the
                    // branches below still run against whatever type the loop already had.
                    if (Enum.TryParse<AiLoopSourceType>(configuration.LoopSourceType, true, out var sourceType))
                    {
                        loopData.LoopSourceType = sourceType;
                        updatedProperties.Add($"Loop type set to {configuration.LoopSourceType}");

                    }
                    else
                    {
                        errors.Add(
                            $"Invalid LoopSourceType '{configuration.LoopSourceType}'. Valid values are: DataSource, ForEach, Counter, While");
                    }
                }
                else
                {
                    errors.Add("LoopSourceType is required");
                }

                // Configure properties based on loop type
                if (loopData.LoopSourceType == AiLoopSourceType.DataSource)
                {
                    if (!string.IsNullOrWhiteSpace(configuration.DataSourceName))
                    {
                        loopData.DataSourceName = configuration.DataSourceName;
                        updatedProperties.Add($"Data source set to '{configuration.DataSourceName}'");
                    }
                    else
                    {
                        errors.Add("DataSourceName is required for DataSource loop type");
                    }
                }
                else if (loopData.LoopSourceType == AiLoopSourceType.ForEach)
                {
                    // Validate the provided loop data before setting it
                    var foreachValidation = ValidatePythonCodeForAction(loopData.ForEachPythonCode, configuration.ForEachPythonCode, string.Empty);

                    // ForEach and While code are validated against their own IHasPythonCode
                    // objects. Missing code fails as blank code, so these types need code
                    // supplied.
                    if (foreachValidation.Errors.Count > 0)
                    {
                        // Add validation errors
                        errors.AddRange(foreachValidation.Errors.Select(e => $"ForEach Python code: {e}"));
                    }
                    else
                    {
                        loopData.ForEachPythonCode.PythonCode = configuration.ForEachPythonCode;
                        updatedProperties.Add("ForEach Python code set");
                    }
                }
                else if (loopData.LoopSourceType == AiLoopSourceType.While)
                {
                    // Validate the provided loop data before setting it
                    var whileValidation = ValidatePythonCodeForAction(loopData.WhilePythonCode, configuration.WhilePythonCode, string.Empty);

                    if (whileValidation.Errors.Count > 0)
                    {
                        // Add validation errors
                        errors.AddRange(whileValidation.Errors.Select(e => $"While Python code: {e}"));
                    }
                    else
                    {
                        loopData.WhilePythonCode.PythonCode = configuration.WhilePythonCode;
                        updatedProperties.Add("While Python code set");
                    }
                }

                // Update IncrementBy (for Counter loops)
                if (configuration.IncrementBy.HasValue)
                {
                    // IncrementBy and MaxIterations are applied whenever present, whatever the
                    // loop type.
                    loopData.IncrementBy = configuration.IncrementBy.Value;
                    updatedProperties.Add($"Increment by set to {configuration.IncrementBy.Value}");
                }

                // Update MaxIterations
                if (configuration.MaxIterations.HasValue)
                {
                    loopData.MaxIterations = configuration.MaxIterations.Value;
                    updatedProperties.Add($"Max iterations set to {configuration.MaxIterations.Value}");
                }

                // Refresh the diagram to show updated properties
                var documentWindow = GetAiFlowDocumentWindow(aiFlowPath);
                // Unlike the switch and condition tools, a missing window is tolerated here.
                if (documentWindow != null)
                {
                    documentWindow.RefreshDiagram();
                }

                // Errors are joined with '; ' into one error response, and the settings accepted
                // above stay applied.
                if (errors.Any())
                {
                    return Task.FromResult(BuildErrorResponse(string.Join("; ", errors)));
                }

                return Task.FromResult(BuildSuccessResponse(aiFlowPath, new
                {
                    action = actionName,
                    loopSourceType = configuration.LoopSourceType,
                    updatedProperties = updatedProperties,
                    message =
                        $"Loop action '{actionName}' configured successfully: {string.Join(", ", updatedProperties)}"
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Returns the default method for an action's Python item data, together with its
        /// signature, method name, arguments and expected return type. Nothing is changed, so it
        /// uses the plain success response without layout or verification.
        /// </summary>
        [McpTool(IsClientTool: true, ExtendedHelp: true)]
        public Task<McpToolResponse> GetDefaultPythonCodeForAction(string aiFlowPath, string actionName)
        {
            try
            {
                var document = GetDocument(aiFlowPath);
                var action = GetAction(document, actionName);

                if (action.ItemData is not IHasPythonCode pythonItemData)
                {
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' does not support Python code"));
                }

                var defaultPythonCode = GenerateDefaultPythonCode(pythonItemData);

                var methodSignature = new PythonMethodSignature(pythonItemData);
                return Task.FromResult(BuildSuccessResponse(new
                {
                    pythonCode = defaultPythonCode,
                    methodSignature = methodSignature.GetSignature(),
                    methodName = pythonItemData.PythonMethodName,
                    parameters = pythonItemData.Arguments,
                    expectedReturnType = pythonItemData.PythonCodeReturnType.ToString(),
                    message = $"Default Python code template for action '{actionName}'"
                }));
            }
            catch (Exception e)
            {
                return Task.FromResult(BuildErrorResponse(e));
            }
        }

        /// <summary>
        /// Collects what one ApplyLayoutChanges level did. Nested levels merge into their parent,
        /// so the top result covers the whole tree.
        /// </summary>
        private class LayoutModificationResult
        {
            /// <summary>
            /// Each entry is an anonymous { name, dataType } at the level that added the field,
            /// wrapped as { field, context } each time it is merged upward.
            /// </summary>
            public List<object> AddedFields { get; } = new List<object>();
            public List<string> RemovedFields { get; } = new List<string>();
            public List<string> SkippedFields { get; } = new List<string>();
            public List<string> AddedCollections { get; } = new List<string>();
            public List<string> RemovedCollections { get; } = new List<string>();
            public List<string> AddedReferences { get; } = new List<string>();
            public List<string> RemovedReferences { get; } = new List<string>();
            public List<string> Errors { get; } = new List<string>();

            /// <summary>
            /// Prefixes each child entry with context so the caller can tell where it happened.
            /// Removed field 'X' in collection 'Orders' becomes "collection 'Orders'.X", and an
            /// error becomes "collection 'Orders': message". Deeper levels stack their prefixes, as
            /// in "collection 'A'.collection 'B'.X".
            /// </summary>
            public void MergeSubResult(LayoutModificationResult subResult, string context)
            {
                AddedFields.AddRange(subResult.AddedFields.Select(f => new { field = f, context = context }));
                RemovedFields.AddRange(subResult.RemovedFields.Select(f => $"{context}.{f}"));
                SkippedFields.AddRange(subResult.SkippedFields.Select(f => $"{context}.{f}"));
                AddedCollections.AddRange(subResult.AddedCollections.Select(c => $"{context}.{c}"));
                RemovedCollections.AddRange(subResult.RemovedCollections.Select(c => $"{context}.{c}"));
                AddedReferences.AddRange(subResult.AddedReferences.Select(r => $"{context}.{r}"));
                RemovedReferences.AddRange(subResult.RemovedReferences.Select(r => $"{context}.{r}"));
                Errors.AddRange(subResult.Errors.Select(e => $"{context}: {e}"));
            }
        }
    }
}
