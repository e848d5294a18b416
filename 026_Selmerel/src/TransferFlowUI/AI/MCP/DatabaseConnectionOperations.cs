/*
 * Exposes MCP tools that let a language model create and inspect shared database connections in
 * the currently opened project. Creation shows a modal WPF connection form, hands the chosen
 * connection to the project controller and reports a name back. Listing reads the project's shared
 * connections and returns either names or folder-relative paths. Table lookup resolves a
 * connection by file name and asks its provider for the tables. Every tool catches exceptions and
 * converts them through BuildErrorResponse, and project data is read from JaldaLinContext rather
 * than held in fields.
 */
using System.IO;
using System.Windows;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.UserInterface.Factory;
using Selmerel.WindowsControls;
using Selmerel.Persistence;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.TransferFlowUI.AI.MCP
{
    public class DatabaseConnectionOperations : McpServiceBase, IDatabaseConnectionOperations
    {
        public Guid ClientId { get; set; }

        public override string ServiceName => "Database Connection Operations";

        public override string Category => "Database";

        /// <summary>
        /// Create and add to the currently opened project a shared database connection.
        /// </summary>
        [McpTool(SupportsLargeLanguageModels: true)]
        public async Task<McpToolResponse> CreateSharedDatabaseConnection(string? connectionName = null)
        {
            try
            {
                // A new form is built on every call, so no field values carry over from a previous
                // dialog.
                var formConnectionUIWPF = GetDbConnectionUI();

                // ShowDialog returns a nullable bool; GetValueOrDefault turns a null result into
                // false, so that case is reported the same way as a cancel.
                if (!formConnectionUIWPF.ShowDialog().GetValueOrDefault())
                {
                    return new McpToolResponse { Success = false, Result = "User cancelled the database connection form." };
                }

                // The connection details are read from the DataSource instance that
                // GetDbConnectionUI placed on the form before it was shown.
                var dbInfo = formConnectionUIWPF.CurrentInstance.DatabaseInfo;

                if (dbInfo == null)
                {
                    return new McpToolResponse { Success = false, Result = "No database information was provided." };
                }

                // Add the shared connection to the project
                var addSharedAction = new SharedConnectionOptions
                {
                    AddConnection = true,
                    DbInfo = dbInfo,
                    FileName = connectionName
                };

                // A null connectionName is passed through unchanged as FileName.
                JaldaLinContext.Client.ProjectController.AddSharedAction(addSharedAction);

                var sharedConnectionName = dbInfo.SharedConnectionName;
                // The reported name falls back to a lookup only when the returned DbInfo has no
                // SharedConnectionName.
                if (string.IsNullOrEmpty(sharedConnectionName))
                {
                    // Matches shared connections whose UncPath contains the provider, server and
                    // database text, and takes the path that sorts highest; for paths ending in
                    // "Conn" and "Conn_2", "Conn_2" wins.
                    var sharedItem = (await JaldaLinContext.Client.ProjectController.GetAllSharedDbConnectionsAsync())
                        .Where(sc => sc.UncPath.Contains(dbInfo.DataProvider.ToString())
                                     && sc.UncPath.Contains(dbInfo.Server)
                                     && sc.UncPath.Contains(dbInfo.Database))
                        .OrderByDescending(sc => sc.UncPath)
                        .FirstOrDefault();

                    // If nothing matched, a name is composed for the message only; provider P,
                    // server "srv" and database "sales" give "P_srv_sales".
                    sharedConnectionName = sharedItem != null
                        ? Path.GetFileNameWithoutExtension(sharedItem.UncPath)
                        : $"{dbInfo.DataProvider}_{dbInfo.Server}_{dbInfo.Database}";
                }

                return new McpToolResponse
                {
                    Success = true,
                    Result = $"Shared database connection '{sharedConnectionName}' created successfully in the project."
                };
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// List all shared database connections in the currently opened project.
        /// </summary>
        [McpTool(SupportsLargeLanguageModels: true)]
        public async Task<McpToolResponse> ListSharedDatabaseConnections()
        {
            try
            {
                // This is the same list that CreateSharedDatabaseConnection searches when it has
                // to infer a name.
                var sharedConnections = await JaldaLinContext.Client.ProjectController.GetAllSharedDbConnectionsAsync();

                // An empty project is a successful call with count 0 and an explanatory message,
                // not an error.
                if (!sharedConnections.Any())
                {
                    return new McpToolResponse
                    {
                        Success = true,
                        Result = new
                        {
                            count = 0,
                            connections = new List<object>(),
                            message = "No shared database connections found in the current project."
                        }
                    };
                }

                // Each name is the file name of UncPath without its extension, so a path ending in
                // "\Shared\Sales.abc" yields "Sales".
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

        /// <summary>
        /// List all shared database connections in the currently opened project with their relative paths.
        /// </summary>
        [McpTool(SupportsLargeLanguageModels: true)]
        public async Task<McpToolResponse> ListSharedDatabaseConnectionPaths()
        {
            try
            {
                var sharedConnections = await JaldaLinContext.Client.ProjectController.GetAllSharedDbConnectionsAsync();

                // The empty case returns the same shape as in ListSharedDatabaseConnections.
                if (!sharedConnections.Any())
                {
                    return new McpToolResponse
                    {
                        Success = true,
                        Result = new
                        {
                            count = 0,
                            connections = new List<object>(),
                            message = "No shared database connections found in the current project."
                        }
                    };
                }

                var connectionList = sharedConnections.Select(sc => new
                {
                    connectionPath = sc.RelativePath?.Replace("\\", "/") ?? $"{Path.GetDirectoryName(sc.UncPath)?.Split(Path.DirectorySeparatorChar).LastOrDefault()}/{Path.GetFileName(sc.UncPath)}"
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

        /// <summary>
        /// Get table names and schema from a shared database connection by name.
        /// </summary>
        [McpTool(SupportsLargeLanguageModels: true)]
        public async Task<McpToolResponse> GetTableNamesFromSharedConnection(string sharedConnectionName, string? schemaFilter = null)
        {
            try
            {
                // Empty or whitespace-only names are rejected before any project access.
                if (string.IsNullOrWhiteSpace(sharedConnectionName))
                {
                    return new McpToolResponse { Success = false, Result = "SharedConnectionName is required." };
                }

                // The "as" cast yields null both when no project is open and when the provider is
                // not a SharedItemsManager; the next check covers both.
                var sharedItemsManager = JaldaLinContext.ProjectController?.GetArchive().GetSharedItemsProvider() as SharedItemsManager;
                if (sharedItemsManager == null)
                {
                    return new McpToolResponse { Success = false, Result = "Unable to access shared items provider. Ensure a project is open." };
                }

                // Find the shared connection by name
                var sharedConnection = sharedItemsManager.GetSharedConnectionsExceptCloudConnections()
                    .FirstOrDefault(c => string.Equals(Path.GetFileNameWithoutExtension(c.FileName), sharedConnectionName, StringComparison.OrdinalIgnoreCase));

                // A connection that exists but carries no DbInfo is reported as not found.
                if (sharedConnection?.DbInfo == null)
                {
                    return new McpToolResponse { Success = false, Result = $"Shared connection '{sharedConnectionName}' not found in the project." };
                }

                var dbInfo = sharedConnection.DbInfo;
                var dbProvider = dbInfo.GetProvider();

                if (dbProvider == null)
                {
                    return new McpToolResponse { Success = false, Result = $"Unable to get database provider for connection '{sharedConnectionName}'." };
                }

                // Get tables from the database
                var tables = dbProvider.GetTables(dbInfo, TableObjectTypes.All);

                // A null and an empty table list are both reported as a successful result with
                // count 0.
                if (tables == null || !tables.Any())
                {
                    return new McpToolResponse
                    {
                        Success = true,
                        Result = new
                        {
                            count = 0,
                            tables = new List<object>(),
                            message = "No tables found in this connection."
                        }
                    };
                }

                var tableList = tables.AsEnumerable();

                // Apply schema filter if provided
                if (!string.IsNullOrWhiteSpace(schemaFilter))
                {
                    tableList = tableList.Where(t => string.Equals(t.Schema, schemaFilter, StringComparison.OrdinalIgnoreCase));
                }

                // A null schema is shown as "(default)" and the bare name is kept, while "dbo"
                // with "Orders" gives "dbo.Orders". An empty or whitespace schema is kept as is in
                // Schema but left out of FullTableName. Rows are sorted by schema text, then by
                // full name.
                var result = tableList.Select(t => new
                {
                    Schema = t.Schema ?? "(default)",
                    FullTableName = string.IsNullOrWhiteSpace(t.Schema) ? t.Name : t.Schema + "." + t.Name
                })
                .OrderBy(t => t.Schema)
                .ThenBy(t => t.FullTableName)
                .ToList();

                // schemaFilter is echoed back, and it is null when the caller gave none.
                return new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        count = result.Count,
                        tables = result,
                        schemaFilter
                    }
                };
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        #region Private Methods
        /// <summary>
        /// Builds the connection dialog offered only destination-capable providers. It asks for a
        /// database name and shows the schema, and it is seeded with an empty DataSource that the
        /// caller reads after the dialog closes. As a WPF window it has to be created and shown on
        /// an STA thread.
        /// </summary>
        private FormConnectionCollWPF GetDbConnectionUI()
        {
            var destinationDbProviders = JaldaLinContext.Client.DbProviders.GetDestinationDbProviders().ToList();

            var formConnectionUIWPF = new FormConnectionCollWPF
            {
                DataProviderTypeFilter = destinationDbProviders,
                MruTag = DefaultManager.ConnectionMru,
                AskForDatabaseName = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                CurrentInstance = new DataSource(),
                ShowSchema = true
            };

            return formConnectionUIWPF;
        }
        #endregion
    }
}
