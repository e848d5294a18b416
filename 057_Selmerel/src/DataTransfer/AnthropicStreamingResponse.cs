using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer;

/// <summary>
/// One server-sent event of a streamed Anthropic response; Delta holds the content added by the
/// event, StopReason is set on the last one.
/// </summary>
public class AnthropicStreamingResponse
{
    public string Type { get; set; }
    public string Model { get; set; }
    public AnthropicApiResponse Delta { get; set; }

    [JsonPropertyName("stop_reason")]
    public string StopReason { get; set; }

    public AnthropicUsage Usage { get; set; }
}
