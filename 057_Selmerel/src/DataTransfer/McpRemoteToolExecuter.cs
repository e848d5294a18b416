/*
 * Runs AI function calls as MCP tool calls on remote servers whose connection details are stored
 * as McpTool artifacts in the host's AI resource catalog. McpRemoteToolExecuter owns a
 * McpConnectionManager, and each reload drops every client, reads the catalog, loads each
 * artifact's flow document to get its connection info, and reconnects. Execute and
 * GetToolDefinitions both reload first and then ask every connected server for its tool list. The
 * first server that lists the requested name receives the call. McpToolExecuterFactory builds
 * executers from a McpToolExecuterConfig, which carries the remote or local choice.
 */
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Microsoft.Extensions.Logging;
using ModelContextProtocol.Client;
using Polly;
using System.Text.Json;
using McpClientOptions = Selmerel.Core.AI.MCP.McpClientOptions;

namespace Selmerel.DataTransfer
{
    public class McpRemoteToolExecuter
    {
        protected readonly IServerComponentHost Host;
        private readonly McpConnectionManager _connectionManager;
        private readonly ILogger<McpRemoteToolExecuter>? _logger;
        /// <summary>
        /// Set only after a reload finishes without throwing. InitializeAsync uses it to skip work,
        /// but Execute, GetToolDefinitions and FindServerForFunction reload regardless of it.
        /// </summary>
        private bool _isInitialized;

        private readonly Dictionary<string, object> _toolInstances = new();

        public McpRemoteToolExecuter(IServerComponentHost host, ILogger<McpRemoteToolExecuter>? logger = null)
        {
            Host = host;
            _logger = logger;

            // Each executer builds its own manager, so connected clients are not shared between
            // executer instances.
            _connectionManager = new McpConnectionManager(host);
        }

        public virtual async Task InitializeAsync()
        {
            if (_isInitialized)
            {
                return;
            }

            await ReloadConnections();
        }

        private async Task ReloadConnections()
        {
            try
            {

                // Disconnect from any existing connections
                await _connectionManager.DisconnectAllAsync();

                // The Select is lazy, so the catalog query and document loads run once in the loop
                // and again when Count() is logged below.
                var connections = GetAvailableConnections();

                foreach (var connection in connections)
                {
                    // Null entries come from the null-conditional chain in GetAvailableConnections
                    // when the archive, document or item data is missing.
                    if (connection is null)
                    {
                        continue;
                    }

                    string? serverUrl = connection.FullUri.ToString();

                    // ConnectAsync returns early for a URL that is already connected. It reports
                    // its own failures through the host error event instead of throwing, so one
                    // unreachable server does not stop the remaining connections.
                    await _connectionManager.ConnectAsync(connection);
                }

                _isInitialized = true;
                _logger?.LogInformation("Initialized McpRemoteToolExecuter with {Count} connections", connections.Count());
                return;
            }
            catch (Exception ex)
            {
                // Failures from DisconnectAllAsync or the catalog reach here; they are logged and
                // rethrown, leaving _isInitialized unchanged.
                _logger?.LogError(ex, "Failed to initialize McpRemoteToolExecuter");
                throw;
            }
        }

        /// <summary>
        /// Gets available MCP server connections
        /// </summary>
        private IEnumerable<McpConnectInfo?> GetAvailableConnections()
        {
            if (Host is null)
            {
                return Enumerable.Empty<McpConnectInfo>();
            }
            
            var catalog = Host.ResourceCatalogAi;
            var artifacts = catalog.GetArtifacts(filter: new CatalogArtifactFilter
                {
                    ArtifactType = CatalogArtifactType.McpTool,
                }
            );

            return artifacts.Select(a =>
            {
                var archive = Host.GetArchive(a.DeploymentId);
                // Null-conditional casts let a missing archive or document yield a null connection
                // instead of an exception.
                var document = (SharedAction?)archive?.LoadFlowDocument(a.FilePath.Path);

                var mcpTool = (DataflowItemDataSharedMcpConnection?)document?.ItemData;

                return mcpTool?.McpConnectInfo;
            });
        }

        /// <summary>
        /// Executes a tool function call
        /// </summary>
        public virtual async Task<string> Execute(FunctionDefinition function, string nodeName)
        {
            try
            {
                // FindServerForFunction reloads again, so one call disconnects and reconnects all
                // servers twice before the tool runs.
                await ReloadConnections();

                string? serverUrl = FindServerForFunction(function.Name);
                if (serverUrl is null)
                {
                    // Thrown for any function name that no connected server lists; the catch below
                    // reports it to the host and rethrows it.
                    throw new ServerException($"No MCP server found that supports function {function.Name}. Attempting to execute locally.");
                }

                // Get the client for the server
                var client = _connectionManager.GetClient(serverUrl);
                if (client is null)
                {
                    throw new ServerException($"Failed to get client for server {serverUrl}");
                }

                // Execute the tool
                var result = await client.CallToolAsync(
                                function.Name,
                                function.Parameters.ToDictionary(v => v.Name, v => v.Value)
                                );

                // Text parts of the result are joined with newlines. A tool-side error is returned
                // as text prefixed with "Error: ", not thrown. For example, parts "a" and "b"
                // become "a\nb" or "Error: a\nb".
                return !result.IsError
                    ? result.Content.Select(c => c.Text).ToDelimitedPath("\n")
                    : $"Error: {result.Content.Select(c => c.Text).ToDelimitedPath("\n")}";
            }
            catch (Exception ex)
            {
                // Every failure, including the two ServerExceptions above, is both raised as a
                // host error event and rethrown to the caller.
                Host.RaiseErrorEvent(new ErrorInfo(ex));

                throw;
            }
        }

        /// <summary>
        /// Gets all function definitions available for selection
        /// </summary>
        public virtual IEnumerable<FunctionDefinition> GetToolDefinitions()
        {
            // Force reload for now
            ReloadConnections().GetAwaiter().GetResult();

            // A server whose discovery fails maps to an empty array, so it adds no tools rather
            // than failing the whole list. Each returned definition carries the extra reason
            // parameter the manager appends.
            var methodsDictionary = _connectionManager.DiscoverAllAvailableMethods();

            return methodsDictionary.SelectMany(kvp => kvp.Value);
        }

        /// <summary>
        /// Finds which server supports the specified function
        /// </summary>
        private string? FindServerForFunction(string functionName)
        {
            // Force reload for now
            ReloadConnections().GetAwaiter().GetResult();

            // Get all available methods from all connected servers
            var methodsDictionary = _connectionManager.DiscoverAllAvailableMethods();

            // The first server in the dictionary's enumeration order that lists the name wins, so
            // a name offered by two servers goes to whichever comes first.
            foreach (var (serverUrl, methods) in methodsDictionary)
            {
                if (methods.Any(m => m.Name == functionName))
                {
                    return serverUrl;
                }
            }

            return null;
        }
    }

    public partial class McpToolExecuterFactory
    {
        private readonly ILoggerFactory? _loggerFactory;
        private readonly IServerComponentHost _host;

        public McpToolExecuterFactory(IServerComponentHost host, ILoggerFactory? loggerFactory = null)
        {
            _host = host ?? throw new ArgumentNullException(nameof(host));
            _loggerFactory = loggerFactory;
        }

        public async Task<McpRemoteToolExecuter> CreateRemoteExecuterAsync(
            string serverUrl,
            McpClientOptions? options = null)
        {
            var logger = _loggerFactory?.CreateLogger<McpRemoteToolExecuter>();

            var executer = new McpRemoteToolExecuter(_host, logger);
            // The returned executer is already connected to every MCP connection in the host
            // catalog.
            await executer.InitializeAsync();

            return executer;
        }

        /// <summary>
        /// Creates an executer that runs the tools in this process, on a session built for the host
        /// without a job of its own.
        /// </summary>
        public object CreateLocalExecuter()
        {
            // The session comes from AiAgentSession.BuildDummySession for the host, and the result
            // is returned as object.
            return new McpToolExecuter(AiAgentSession.BuildDummySession(_host));
        }

        /// <summary>
        /// Creates and enabled a tool executer based on the provided configuration
        /// </summary>
        public async Task<McpRemoteToolExecuter> CreateExecuterAsync(McpToolExecuterConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            // Only the remote branch checks ServerUrl; an empty URL there raises ArgumentException
            // before any connection is attempted.
            if (config.UseRemoteServer)
            {
                if (string.IsNullOrEmpty(config.ServerUrl))
                {
                    throw new ArgumentException("ServerUrl is required when UseRemoteServer is true", nameof(config));
                }

                return await CreateRemoteExecuterAsync(config.ServerUrl, config.Options);
            }

            return (McpRemoteToolExecuter)CreateLocalExecuter();
        }
    }

    public class McpToolExecuterConfig
    {
        /// <summary>
        /// By default a config asks for the local executer, with no URL and no client options.
        /// </summary>
        public bool UseRemoteServer { get; set; } = false;
        public string? ServerUrl { get; set; } = null;
        public McpClientOptions? Options { get; set; } = null;

        /// <summary>
        /// Creates a default configuration for local server development
        /// </summary>
        public static McpToolExecuterConfig GetDefaultConfig()
        {
            // Selects remote mode with a local SSE endpoint and a RequestTimeout of 10000, with no
            // extra headers.
            return new McpToolExecuterConfig
            {
                UseRemoteServer = true,
                ServerUrl = "http://localhost:3001/sse",
                Options = new McpClientOptions
                {
                    RequestTimeout = 10000, // 10 second timeout for local development
                    Headers = null // No custom headers by default
                }
            };
        }
    }
}
