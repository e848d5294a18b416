using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer;

/// <summary>
/// Token counts of an Anthropic messages API response.
/// </summary>
public class AnthropicUsage
{
    [JsonPropertyName("input_tokens")]
    public int InputTokens { get; set; }

    [JsonPropertyName("output_tokens")]
    public int OutputTokens { get; set; }
}
