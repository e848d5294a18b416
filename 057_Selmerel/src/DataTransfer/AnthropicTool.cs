using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer;

/// <summary>
/// A tool as the Anthropic messages API takes it: name, description and the JSON schema of its
/// input.
/// </summary>
public record AnthropicTool(
    string Name,
    string Description,
    [property: JsonPropertyName("input_schema")] JsonElement InputSchema);
