using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer;

/// <summary>
/// Body of an Anthropic messages API response.
/// </summary>
public class AnthropicApiResponse
{
    public string Id { get; set; }
    public string Type { get; set; }
    public string Role { get; set; }
    public string Model { get; set; }
    public List<AnthropicContentBlock> Content { get; set; } = new();

    [JsonPropertyName("stop_reason")]
    public string StopReason { get; set; }

    public AnthropicUsage Usage { get; set; } = new();
}
