using ModelContextProtocol;
using ModelContextProtocol.Client;
using ModelContextProtocol.Protocol;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Core.AI.Tools;
using System.Text;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using IMcpClient = ModelContextProtocol.Client.IMcpClient;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Manages connections to MCP servers and their available tools
    /// </summary>
    public class McpConnectionManager
    {
        private readonly Dictionary<string, IMcpClient> _mcpClients = new Dictionary<string, IMcpClient>();
        private readonly IServerComponentHost _host;

        readonly TraceWriter _traceWriter = TraceWriter.Null;

        public McpConnectionManager(IServerComponentHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Gets available MCP server connections
        /// </summary>
        public IEnumerable<McpConnectInfo> GetAvailableConnections()
        {
            var catalog =_host.ResourceCatalogAi;
            var artifacts = catalog.GetArtifacts(filter: new CatalogArtifactFilter
                {
                    ArtifactType = CatalogArtifactType.McpTool,
                }
            );

            // The projection is lazy, so archives are loaded again on every enumeration of the
            // result.
            return artifacts.Select(a =>
            {
                // Each catalog artifact is expected to hold a SharedAction whose item data is an
                // MCP connection; any other shape makes these casts throw when the sequence is
                // enumerated.
                var archive = _host.GetArchive(a.DeploymentId);
                var document = (SharedAction)archive.LoadCatalogDocument(a.Name);

                var mcpTool = (DataflowItemDataSharedMcpConnection)document.ItemData;

                return mcpTool.McpConnectInfo;
            });
        }

        /// <summary>
        /// Connects to an MCP server
        /// </summary>
        public async Task ConnectAsync(McpConnectInfo mcpConnectInfo)
        {
            string? serverUrl = mcpConnectInfo.FullUri.ToString();

            try
            {
                // Connections are keyed by the full URI text, so a second connect to the same URI
                // is a no-op even if its credentials differ.
                if (_mcpClients.ContainsKey(serverUrl))
                {
                    return;
                }

                var transportOptions = CreateTransportOptionsWithAuthentication(mcpConnectInfo.AuthenticationInfo);
                var transport = new SseClientTransport(new SseClientTransportOptions
                {
                    Name = "MCP Server " + mcpConnectInfo.HostName,
                    Endpoint = new Uri(serverUrl),
                    ConnectionTimeout = TimeSpan.FromSeconds(int.Parse(transportOptions["connectionTimeout"])),
                    AdditionalHeaders = transportOptions
                        .Where(option => option.Key.StartsWith("header.", StringComparison.Ordinal))
                        .ToDictionary(option => option.Key.Substring("header.".Length), option => option.Value)
                });

                var client = await McpClientFactory.CreateAsync(transport);

                // The client is stored only after creation succeeds; a failed connect leaves no
                // entry for that URL.
                _mcpClients[serverUrl] = client;
            }
            catch (Exception connectionException)
            {
                // Connection failures are reported to the host but never rethrown, so callers
                // continue with whichever servers did connect.
                _host.RaiseErrorEvent(new ErrorInfo(connectionException));
            }
        }

        /// <summary>
        /// Creates transport options dictionary with authentication headers from the provided auth info
        /// </summary>
        private Dictionary<string, string> CreateTransportOptionsWithAuthentication(Selmerel.Core.RestApi.OAuthTokenParam authInfo)
        {
            // Values are strings because the transport options are a string map: a 5 second
            // connect timeout, one reconnect attempt and a 1 second delay between attempts.
            var transportOptions = new Dictionary<string, string>
            {
                ["connectionTimeout"] = "5",
                ["maxReconnectAttempts"] = "1",
                ["reconnectDelay"] = "1"
            };

            // Check if authentication info is available
            if (authInfo == null || authInfo.ApiSecuritySchemeType == ApiSecuritySchemeType.NoAuth)
            {
                return transportOptions;
            }

            // Add authentication headers based on the authentication type
            switch (authInfo.ApiSecuritySchemeType)
            {
                // OAuth2 and Token both send the access token as a Bearer header; without a token
                // no Authorization header is added.
                case ApiSecuritySchemeType.OAuth2:
                    // Add OAuth bearer token
                    if (authInfo.Token?.AccessToken != null)
                    {
                        var accessToken = authInfo.Token.AccessToken.Value;
                        transportOptions["header.Authorization"] = $"Bearer {accessToken}";
                    }
                    break;

                case ApiSecuritySchemeType.Http:
                    // Add Basic Authentication header
                    var credentials = $"{authInfo.Username}:{authInfo.Password?.Value ?? string.Empty}";
                    var encodedCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
                    transportOptions["header.Authorization"] = $"Basic {encodedCredentials}";
                    break;

                case ApiSecuritySchemeType.ApiKey:
                    // Add API key as a header or query parameter based on where it needs to be sent
                    if (!string.IsNullOrEmpty(authInfo.Key) && authInfo.ApiKeyValue != null)
                    {
                        if (authInfo.ApiKeyLocation == ApiKeyLocationType.Header)
                        {
                            // Add API key as a header using the specified key name
                            transportOptions[$"header.{authInfo.Key}"] = authInfo.ApiKeyValue.Value;
                        }
                        else // ApiKeyLocationType.QueryString
                        {
                            // Query parameter keys are passed as a marked header
                            transportOptions[$"header.X-QueryParam-{authInfo.Key}"] = authInfo.ApiKeyValue.Value;
                        }
                    }
                    break;

                case ApiSecuritySchemeType.BearerToken:
                    // Add generic token authentication header
                    if (authInfo.Token?.AccessToken != null)
                    {
                        var accessToken = authInfo.Token.AccessToken.Value;
                        transportOptions["header.Authorization"] = $"Bearer {accessToken}";
                    }
                    break;
            }

            return transportOptions;
        }

        /// <summary>
        /// Disconnects from an MCP server
        /// </summary>
        public async Task DisconnectAsync(string serverUrl)
        {
            try
            {
                if (_mcpClients.TryGetValue(serverUrl, out IMcpClient? client))
                {
                    // The entry is removed only after disposal succeeds; if disposal throws, the
                    // client stays registered and the exception is rethrown.
                    await client.DisposeAsync();
                    _mcpClients.Remove(serverUrl);
                }
                else
                {
                    // An unknown URL is reported as an error but does not throw.
                    _host.RaiseErrorEvent(new ErrorInfo($"No connection found for server {serverUrl}"));
                }
            }
            catch (Exception connectionException)
            {
                _host.RaiseErrorEvent(new ErrorInfo(connectionException));

                throw;
            }
        }

        /// <summary>
        /// Disconnects from all MCP servers
        /// </summary>
        public async Task DisconnectAllAsync()
        {
            // Keys are copied first because DisconnectAsync removes entries from the dictionary
            // during the loop.
            foreach (var serverUrl in _mcpClients.Keys.ToList())
            {
                await DisconnectAsync(serverUrl);
            }
        }

        /// <summary>
        /// Gets a tool client instance for the specified server URL
        /// </summary>
        /// <param name="serverUrl">The URL of the server</param>
        /// <returns>The tool client for the specified server, or null if it is not connected</returns>
        public IMcpClient? GetClient(string serverUrl)
        {
            _mcpClients.TryGetValue(serverUrl, out IMcpClient? result);
            return result;
        }

        /// <summary>
        /// Discovers available methods (functions) from a connected MCP server
        /// </summary>
        /// <param name="serverUrl">The URL of the server to discover methods from</param>
        /// <returns>List of available functions with their definitions</returns>
        public async IAsyncEnumerable<FunctionDefinition?> DiscoverAvailableMethodsAsync(string serverUrl)
        {
            // The check runs on first enumeration, not when the method is called, since this is an
            // async iterator.
            if (!_mcpClients.TryGetValue(serverUrl, out var client))
            {
                throw new Exception($"No connection found for server {serverUrl}");
            }

            await foreach (var tool in client.EnumerateToolsAsync())
            {
                // Convert MCP tool to function definition
                var function = FunctionDefinition.FromMcpTool(tool.ProtocolTool);

                //Each function invocation will include an extra parameter to explain why the function was called.
                function.Parameters.Add(FunctionParameter.GetReasonParameter());

                yield return function;
            }
        }

        /// <summary>
        /// Discovers all available methods from all connected MCP servers
        /// </summary>
        /// <returns>Dictionary mapping server URLs to their available functions</returns>
        public Dictionary<string, FunctionDefinition[]> DiscoverAllAvailableMethods()
        {
            var result = new Dictionary<string, FunctionDefinition[]>();

            foreach (var serverUrl in _mcpClients.Keys)
            {
                try
                {
                    var listTask = DiscoverAvailableMethodsAsync(serverUrl).ToListAsync();

                    // Blocks the calling thread until all tools of this server are listed.
                    var functions = listTask.GetAwaiter().GetResult();
                    // A server that fails to list tools still gets an entry, with an empty array,
                    // so every connected URL appears in the result.
                    result[serverUrl] = functions.ToArray()!;
                }
                catch (Exception ex)
                {
                    _host.RaiseErrorEvent(new ErrorInfo($"Failed to discover methods for server {serverUrl}: {ex.Message}"));
                    result[serverUrl] = Array.Empty<FunctionDefinition>();
                }
            }

            return result;
        }
    }
}
