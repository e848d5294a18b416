/*
 * Exposes MCP tools that edit workflow flow documents: they add typed links between named actions,
 * list link types, describe a workflow, create or open workflow files, and set a RunDataflow2
 * action's dataflow file. The editing tools all follow one path. GetDocument(workflowPath)
 * resolves the document, GetAction checks the named actions, the document is changed, and
 * NotifyObservers is called with a FlowDocumentTransaction that describes the change. Exceptions
 * are caught and returned as error responses inside an already completed Task. The batch link
 * tools gather failures per pair, send one transaction for all links that were added, and then run
 * auto layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using System.Text.Json;
using Selmerel.Transfer.Workflow;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;

namespace Selmerel.TransferFlowUI.AI.MCP
{
    public class WorkflowActionOperations : FlowDocumentOperationsBase, IMcpWorkflowAction
    {
        /// <summary>
        /// Category adds ".Workflow" to the base category, so these tools are grouped under a
        /// workflow sub-category.
        /// </summary>
        public override string ServiceName => "WorkflowActionOperations";
        public override string Category => base.Category + ".Workflow";

        #region Link Operations

        /// <summary>
        /// Adds one link of a named type between two existing actions. This single-link path does
        /// not call PerformAutoLayout, unlike the batch methods.
        /// </summary>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> AddLinkBetweenActionsWithType(string startActionName, string endActionName, string workflowPath, string linkType = "Normal")
        {
            try
            {
                var document = GetDocument(workflowPath);
                // The returned actions are discarded. These calls matter only for any exception
                // they raise, which the catch below turns into an error response before the
                // document is touched.
                GetAction(document, startActionName);
                GetAction(document, endActionName);

                // The parse ignores case, so "conditionaltrue" becomes ConditionalTrue. An unknown
                // name throws, and the message lists every valid enum name for the caller.
                if (!Enum.TryParse<FlowDocumentLinkType>(linkType, true, out var linkTypeEnum))
                {
                    throw new ArgumentException($"Invalid link type '{linkType}'. Valid types are: {string.Join(", ", Enum.GetNames<FlowDocumentLinkType>())}");
                }

                var link = new FlowDocumentItemLink
                {
                    Start = startActionName,
                    End = endActionName,
                    LinkType = linkTypeEnum
                };

                var transaction = new FlowDocumentTransaction()
                {
                    Description = $"Add {linkTypeEnum} link from {startActionName} to {endActionName}"
                };

                // The link is recorded in the transaction as an Add and appended to document.Links
                // before observers are notified, so they see the link already in place.
                transaction.Items.Add(link, TransactionActionType.Add);
                document.Links.Add(link);
                document.NotifyObservers(transaction);

                // The response reports the parsed enum name, so an input of "error" is echoed back
                // as "Error".
                return Task.FromResult(BuildSuccessResponse(new { startActionName, endActionName, linkType = linkTypeEnum.ToString(), message = $"{linkTypeEnum} link created successfully between {startActionName} and {endActionName}" }));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Each tuple carries its own link type. Valid pairs go into one shared transaction.
        /// Invalid pairs are reported in the errors list instead of failing the whole call.
        /// </summary>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> AddLinksBetweenActionsWithTypes(
            (string startActionName, string endActionName, string linkType)[] actionPairs,
            string workflowPath)
        {
            try
            {
                // A null or empty array is rejected before the document is loaded.
                if (actionPairs == null || actionPairs.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No action pairs provided"));
                }

                var document = GetDocument(workflowPath);

                var transaction = new FlowDocumentTransaction
                {
                    Description = "Add Multiple Links"
                };

                var successfulLinks = new List<object>();
                var errors = new List<string>();

                // Pairs are handled on their own, so a failing pair does not undo or stop the
                // pairs before or after it.
                foreach (var pair in actionPairs)
                {
                    var (startActionName, endActionName, linkType) = pair;
                    // The link type is checked before the action names. A pair with both a bad
                    // type and a missing action reports only the type error.
                    try
                    {
                        // Validate link type
                        if (!Enum.TryParse<FlowDocumentLinkType>(linkType, true, out var linkTypeEnum))
                        {
                            errors.Add($"Invalid link type '{linkType}' for link between {startActionName} and {endActionName}. Valid types are: {string.Join(", ", Enum.GetNames<FlowDocumentLinkType>())}");
                            continue;
                        }

                        GetAction(document, startActionName);
                        GetAction(document, endActionName);

                        var link = new FlowDocumentItemLink
                        {
                            Start = startActionName,
                            End = endActionName,
                            LinkType = linkTypeEnum
                        };

                        transaction.Items.Add(link, TransactionActionType.Add);
                        document.Links.Add(link);

                        successfulLinks.Add(new
                        {
                            startActionName,
                            endActionName,
                            linkType = linkTypeEnum.ToString(),
                            message = $"{linkTypeEnum} link created successfully between {startActionName} and {endActionName}"
                        });
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from GetAction for this pair end up here, so only the
                        // exception message is kept.
                        errors.Add($"Failed to create link between {startActionName} and {endActionName}: {ex.Message}");
                    }
                }

                // Notification and auto layout happen only if at least one link was added. If
                // every pair fails, the document is left unchanged and nothing is notified.
                if (successfulLinks.Any())
                {
                    document.NotifyObservers(transaction);
                    PerformAutoLayout(workflowPath);
                }

                // The response is a success even when some or all pairs failed. For example, three
                // pairs with one bad type give "Created 2 links with 1 errors", and all failing
                // gives "Created 0 links with 3 errors".
                return Task.FromResult(BuildSuccessResponse(new
                {
                    successfulLinks,
                    errors,
                    message = $"Created {successfulLinks.Count} links" + (errors.Any() ? $" with {errors.Count} errors" : "")
                }));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Returns one entry per FlowDocumentLinkType value, pairing its name with the text from
        /// GetLinkTypeDescription.
        /// </summary>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> GetAvailableLinkTypes()
        {
            try
            {
                var linkTypes = Enum.GetValues<FlowDocumentLinkType>()
                    .Select(linkType => new
                    {
                        LinkTypeName = linkType.ToString(),
                        Description = GetLinkTypeDescription(linkType)
                    })
                    .ToList();

                return Task.FromResult(BuildSuccessResponse(linkTypes));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Shortcut that forwards to AddLinkBetweenActionsWithType with the type fixed to "Normal".
        /// </summary>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> AddLinkBetweenActions(string startActionName, string endActionName, string workflowPath)
        {
            return AddLinkBetweenActionsWithType(startActionName, endActionName, workflowPath, "Normal");
        }

        /// <summary>
        /// Prefers an EnumDescriptionAttribute placed on the enum member. Without one, it falls
        /// back to the built-in text below, and values not listed there get "Link type: X".
        /// </summary>
        private string GetLinkTypeDescription(FlowDocumentLinkType linkType)
        {
            // For a value with no named member, such as a cast number, ToString yields digits and
            // GetField returns null. The null-conditional chain then leaves attribute null and the
            // switch fallback applies.
            var field = linkType.GetType().GetField(linkType.ToString());
            var attribute = field?.GetCustomAttributes(typeof(EnumDescriptionAttribute), false)
                .FirstOrDefault() as EnumDescriptionAttribute;

            return attribute?.Description ?? linkType switch
            {
                FlowDocumentLinkType.Normal => "Normal link - Run on success",
                FlowDocumentLinkType.Error => "Error path link - Run on error",
                FlowDocumentLinkType.Loop => "Loop path link - Creates a loop in the workflow",
                FlowDocumentLinkType.ConditionalTrue => "Conditional true link - Executes when condition is true",
                FlowDocumentLinkType.ConditionalFalse => "Conditional false link - Executes when condition is false",
                FlowDocumentLinkType.Unconditional => "Run always - Run if success or failure",
                _ => $"Link type: {linkType}"
            };
        }

        /// <summary>
        /// Gets the descriptor of a workflow document with actions, maps, and links
        /// </summary>
        /// <param name="workflowPath">Path to the workflow file</param>
        /// <returns>Workflow descriptor with all components</returns>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> GetWorkflowDescriptor(string workflowPath)
        {
            try
            {
                // Builds a read-only snapshot of the document. The workflow is not changed and no
                // transaction is sent.
                var workflow = GetDocument(workflowPath);

                // Type names come from the runtime classes. An action with null ItemData reports a
                // null Type, and maps are described by their concrete class plus their start and
                // end.
                var descriptor = new
                {
                    Name = workflow.Name,
                    Description = workflow.DocumentDescription,
                    Type = workflow.GetType().Name,
                    Actions = workflow.Actions.Select(action => new
                    {
                        Name = action.Name,
                        Type = action.ItemData?.GetType().Name,
                        Description = action.Description,
                        Properties = GetActionProperties(action)
                    }).ToList(),
                    Maps = workflow.Maps.Select(map => new
                    {
                        Type = map.GetType().Name,
                        Start = map.Start,
                        End = map.End
                    }).ToList(),
                    Links = workflow.Links.Select(link => new
                    {
                        Start = link.Start,
                        End = link.End,
                        LinkType = link.LinkType.ToString()
                    }).ToList()
                };

                return Task.FromResult(BuildSuccessResponse(descriptor));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Adds an error link between two actions in a workflow
        /// </summary>
        /// <param name="startActionName">Name of the source action</param>
        /// <param name="endActionName">Name of the destination action</param>
        /// <param name="workflowPath">Path to the workflow file</param>
        /// <returns>Success confirmation with link details</returns>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> AddErrorLinkBetweenActions(string startActionName, string endActionName, string workflowPath)
        {
            // Same flow as AddLinkBetweenActionsWithType but with the type fixed to Error. Both
            // actions must resolve before the link is built.
            try
            {
                var document = GetDocument(workflowPath);
                GetAction(document, startActionName);
                GetAction(document, endActionName);

                var link = new FlowDocumentItemLink
                {
                    Start = startActionName,
                    End = endActionName,
                    LinkType = FlowDocumentLinkType.Error
                };

                var transaction = new FlowDocumentTransaction
                {
                    Description = $"Add error link from {startActionName} to {endActionName}"
                };

                transaction.Items.Add(link, TransactionActionType.Add);
                document.Links.Add(link);
                document.NotifyObservers(transaction);

                return Task.FromResult(BuildSuccessResponse(new
                {
                    startActionName,
                    endActionName,
                    linkType = "Error",
                    message = $"Error link created successfully between {startActionName} and {endActionName}"
                }));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Applies one link type to every pair by forwarding to AddLinksBetweenActionsWithTypes.
        /// </summary>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> AddLinksBetweenActions(
            (string startActionName, string endActionName)[] actionPairs,
            string workflowPath,
            string linkType = "Normal")
        {
            try
            {
                // Validate link type once for all links
                if (!Enum.TryParse<FlowDocumentLinkType>(linkType, true, out var linkTypeEnum))
                {
                    return Task.FromResult(BuildErrorResponse(
                        $"Invalid link type '{linkType}'. Valid types are: {string.Join(", ", Enum.GetNames<FlowDocumentLinkType>())}"));
                }

                // Convert to new tuple format with the same link type for all
                var actionPairsWithLinkType = actionPairs.Select(pair =>
                    (pair.startActionName, pair.endActionName, linkType)).ToArray();

                // Use the new method
                return AddLinksBetweenActionsWithTypes(actionPairsWithLinkType, workflowPath);
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        #endregion

        #region Workflow Operations

        /// <summary>
        /// Creates a new workflow file at the specified path
        /// </summary>
        /// <param name="workflowPath">Path where the new workflow will be created</param>
        /// <returns>Creation result</returns>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> CreateNewWorkflow(string workflowPath)
        {
            // Forwards to the base helper with the ".wfs" extension and the kind "workflow". The
            // callback is handed a file path and writes an empty workflow there using
            // DocumentTemplateWorkflow2.
            return CreateNewFlowDocument(workflowPath, ".wfs", "workflow", filePath =>
            {
                var template = new DocumentTemplateWorkflow2();
                template.CreateAndSaveEmptyDocument(filePath);
            });
        }

        /// <summary>
        /// Opens an existing workflow file in IDE
        /// </summary>
        /// <param name="workflowPath">Path to the workflow file to open</param>
        /// <returns>Opening result</returns>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> OpenWorkflowInIDE(string workflowPath)
        {
            // Opening is delegated entirely to the base OpenFlowDocumentInIDE.
            return OpenFlowDocumentInIDE(workflowPath);
        }

        /// <summary>
        /// Sets the dataflow path for a RunDataflow2 action in the specified workflow.
        /// </summary>
        /// <param name="actionName">Name of the RunDataflow2 action to update</param>
        /// <param name="dataflowPath">Full path to the dataflow file to assign</param>
        /// <param name="workflowPath">Path to the workflow file containing the action</param>
        /// <returns>Success confirmation with details of the dataflow path assignment</returns>
        [McpTool(metaTool: true, pureFunction: true)]
        public Task<McpToolResponse> SetDataflowPathForAction(string actionName, string dataflowPath, string workflowPath)
        {
            // The checks run in order: the action exists, its template is RunDataflow2 (case
            // ignored), the file exists, it ends in ".df", and its item data has the expected
            // type. The first check that fails returns its error directly, so a missing file with
            // a wrong extension reports "not found".
            try
            {
                var document = GetDocument(workflowPath);

                var action = GetAction(document, actionName);

                if (!action.ActionTemplateName.Equals("RunDataflow2", StringComparison.OrdinalIgnoreCase))
                {
                    return Task.FromResult(BuildErrorResponse($"Action '{actionName}' is not a RunDataflow2 action. Current action type: {action.ActionTemplateName}"));
                }

                if (!File.Exists(dataflowPath))
                {
                    return Task.FromResult(BuildErrorResponse($"Dataflow file not found at path: {dataflowPath}"));
                }

                if (!dataflowPath.EndsWith(".df", StringComparison.OrdinalIgnoreCase))
                {
                    return Task.FromResult(BuildErrorResponse($"The specified file is not a dataflow file (.df)"));
                }

                // The pattern match both checks the type and binds runDataflowData, whose FilePath
                // is set below.
                if (!(action.ItemData is WorkflowItemDataStartDataflowJob2 runDataflowData))
                {
                    return Task.FromResult(BuildErrorResponse($"Failed to cast action data to WorkflowItemDataStartDataflowJob2 for action '{actionName}'"));
                }

                // This transaction carries only a description and no items, because the change is
                // a property set on existing item data rather than an added or removed element.
                var transaction = new FlowDocumentTransaction
                {
                    Description = $"Set dataflow path for {actionName}"
                };

                // The path is assigned before NotifyObservers so observers read the new value when
                // they handle the transaction.
                runDataflowData.FilePath = dataflowPath;
                document.NotifyObservers(transaction);

                return Task.FromResult(BuildSuccessResponse(new
                {
                    actionName,
                    dataflowPath,
                    message = $"Dataflow path set successfully for action '{actionName}'"
                }));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }
        #endregion
    }
}
