/*
 * Exposes MCP tools for shared REST API connections in the open project. One tool shows a modal
 * editor seeded with the requested name, validates what the user enters and stores it through the
 * project controller. The other lists the existing shared API connections by file name. Outcomes
 * are reported as McpToolResponse values, and exceptions are converted by BuildErrorResponse.
 */
using System.IO;
using System.Windows;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;

namespace Selmerel.TransferFlowUI.AI.MCP
{
    public class RestApiConnectionOperations : McpServiceBase, IRestApiConnectionOperations
    {
        public Guid ClientId { get; set; }

        public override string ServiceName => "REST API Connection Operations";

        public override string Category => "API";

        /// <summary>
        /// Create and add to the currently opened project a shared REST API connection via the connection editor UI.
        /// </summary>
        [McpTool(SupportsLargeLanguageModels: true)]
        public async Task<McpToolResponse> CreateSharedRestApiConnection(string connectionName)
        {
            try
            {
                // The editor opens with the requested name, or an empty one when null, and an
                // empty BaseUrl that the user is expected to fill in.
                var formConnectionEditorWPF = new FormRestApiConnectionEditorWPF
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    CurrentInstance = new RestApiConnectInfo
                    {
                        Name = connectionName ?? string.Empty,
                        BaseUrl = string.Empty
                    }
                };

                // A null dialog result counts as a cancel, the same as false.
                if (!formConnectionEditorWPF.ShowDialog().GetValueOrDefault())
                {
                    return new McpToolResponse { Success = false, Result = "User cancelled the REST API connection form." };
                }

                var connectInfo = formConnectionEditorWPF.CurrentInstance;

                if (connectInfo == null)
                {
                    return new McpToolResponse { Success = false, Result = "No REST API connection information was provided." };
                }

                // Validation runs before anything is stored, and its message is passed on to the
                // caller unchanged.
                var (isValid, validationMessage) = connectInfo.Validate();

                if (!isValid)
                {
                    return new McpToolResponse { Success = false, Result = $"Invalid REST API connection: {validationMessage}" };
                }

                if (string.IsNullOrWhiteSpace(connectInfo.Name))
                {
                    // Used only when the user left the name blank. A non-null connectionName, even
                    // an empty one, is taken as is; otherwise a local-time stamp in yyyyMMddHHmmss
                    // form gives a name such as "RestApi_" followed by 14 digits.
                    connectInfo.Name = connectionName ?? $"RestApi_{DateTime.Now:yyyyMMddHHmmss}";
                }

                var result = JaldaLinContext.Client.ProjectController.AddUpdateRestApiSharedConnection(connectInfo, null);

                // A null or empty return string from the controller is the only failure signal
                // checked here.
                if (string.IsNullOrEmpty(result))
                {
                    return new McpToolResponse { Success = false, Result = "Failed to add REST API connection to the project." };
                }

                // The reported name comes from the edited connection info, not from the string the
                // controller returned.
                var sharedName = connectInfo.Name;

                return new McpToolResponse
                {
                    Success = true,
                    Result = $"Shared REST API connection '{sharedName}' created successfully in the project."
                };
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// List all shared REST API connections in the currently opened project.
        /// </summary>
        [McpTool(SupportsLargeLanguageModels: true)]
        public async Task<McpToolResponse> ListSharedRestApiConnections()
        {
            try
            {
                var projectController = JaldaLinContext.Client.ProjectController;

                // A null controller is reported as a failed call instead of letting a null
                // dereference reach the catch block.
                if (projectController == null)
                {
                    return new McpToolResponse { Success = false, Result = "Unable to access project controller. Ensure a project is open." };
                }

                // This list is read synchronously, unlike the database connection listing.
                var sharedConnections = projectController.GetAllSharedApiConnections();

                if (!sharedConnections.Any())
                {
                    return new McpToolResponse
                    {
                        Success = true,
                        Result = new
                        {
                            count = 0,
                            connections = new List<object>(),
                            message = "No shared REST API connections found in the current project."
                        }
                    };
                }

                // Each entry is the UncPath file name without its extension, the same format used
                // for shared database connections.
                var connectionList = sharedConnections.Select(sc => new
                {
                    name = Path.GetFileNameWithoutExtension(sc.UncPath)
                }).ToList();

                return new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        count = connectionList.Count,
                        connections = connectionList
                    }
                };
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }
    }
}
