/*
 * Declares both sides of an MCP tool exchange. Client and server both expose capabilities, run a
 * tool from a FunctionDefinition and return context. Only the client connects to a server URL,
 * disconnects and raises ConnectionStateChanged, while the server also derives from IProcessor and
 * IDisposable. McpConnectionState lists five states.
 */
namespace Selmerel.Core.AI.MCP;

public interface IMcpClient
{
    Task ConnectAsync(string serverUrl, McpClientOptions? options = null);
    Task DisconnectAsync();
    Task<McpServerCapabilities> GetCapabilitiesAsync();
    Task<McpToolResponse> ExecuteToolAsync(Selmerel.Core.AI.Tools.FunctionDefinition function);
    Task<McpContext> GetContextAsync();
    event EventHandler<McpConnectionStateEventArgs> ConnectionStateChanged;
}

public interface IMcpServer : IProcessor, IDisposable
{
    Task<McpServerCapabilities> GetCapabilitiesAsync();
    Task<McpToolResponse> ExecuteToolAsync(Selmerel.Core.AI.Tools.FunctionDefinition function);
    Task<McpContext> GetContextAsync();
}

public enum McpConnectionState
{
    Disconnected, Connecting, Connected, Disconnecting, Error
}
