using System.Text.Json.Nodes;

namespace Selmerel.Core.AI.MCP.Models;

/// <summary>
/// Represents a request in the MCP (Model Context Protocol).
/// </summary>
public class McpProtocolRequest
{
    /// <summary>
    /// Gets or sets the type of the request.
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Gets or sets the data associated with the request.
    /// </summary>
    public JsonNode? Data { get; set; }
}
