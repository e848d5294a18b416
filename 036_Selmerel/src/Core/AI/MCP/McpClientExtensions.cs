using System.Text.Json;
using Selmerel.Core.AI.Tools;

namespace Selmerel.Core.AI.MCP;

/// <summary>
/// Options for configuring the MCP client.
/// </summary>
public class McpClientOptions
{
    /// <summary>
    /// Timeout for requests to the MCP server in milliseconds.
    /// </summary>
    public int? RequestTimeout { get; set; } = 30000; // 30 seconds default
    
    /// <summary>
    /// Whether to automatically reconnect if the connection is closed.
    /// </summary>
    public bool AutoReconnect { get; set; } = true;
    
    /// <summary>
    /// Maximum number of retry attempts for failed requests.
    /// </summary>
    public int MaxRetryAttempts { get; set; } = 3;
    
    /// <summary>
    /// Authentication token for secure communication.
    /// </summary>
    public string AuthToken { get; set; }
    
    /// <summary>
    /// Optional headers to include in the initial connection.
    /// </summary>
    public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
}

/// <summary>
/// Represents the capabilities of an MCP server.
/// </summary>
public class McpServerCapabilities
{
    public string ServerName { get; set; }
    
    public string Version { get; set; }
    
    public FunctionDefinition[] AvailableTools { get; set; }
}

/// <summary>
/// Event args for connection state change events.
/// </summary>
public class McpConnectionStateEventArgs : EventArgs
{
    public McpConnectionState State { get; }
    
    public string Message { get; }
    
    public McpConnectionStateEventArgs(McpConnectionState state, string message = null)
    {
        State = state;
        Message = message;
    }
}

/// <summary>
/// Represents a tool definition from an MCP server.
/// </summary>
public class McpToolDefinition
{
    public string Name { get; set; }

    public string Description { get; set; }

    public McpParameterDefinition[] Parameters { get; set; }

    public string ReturnType { get; set; }
}

/// <summary>
/// Represents a parameter definition for an MCP tool.
/// </summary>
public class McpParameterDefinition
{
    public string Name { get; set; }

    public string Type { get; set; }

    public string Description { get; set; }

    public bool IsRequired { get; set; }
}

/// <summary>
/// Represents a request to execute a tool on the MCP server.
/// </summary>
public class McpToolRequest
{
    public string ToolName { get; set; }
    public Dictionary<string, JsonElement> Parameters { get; set; }
}

/// <summary>
/// Represents the response from an MCP tool execution.
/// </summary>
public class McpToolResponse
{
    public bool Success { get; set; }

    public object Result { get; set; }

    public string ErrorMessage { get; set; }
}

/// <summary>
/// Represents the context information provided by an MCP server.
/// </summary>
public class McpContext
{
    public string ContextId { get; set; }
    
    public Dictionary<string, object> ContextData { get; set; }
}
