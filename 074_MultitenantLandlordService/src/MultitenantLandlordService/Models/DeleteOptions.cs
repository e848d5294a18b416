/*
 * A record whose JSON property names are fixed by attributes, so the C# names don't set the wire
 * names.
 */
using System.Text.Json.Serialization;

namespace MultitenantLandlordService.Models;

public record DeleteOptions
{
    [JsonPropertyName("kind")]
    public string Kind { get; set; }

    [JsonPropertyName("apiVersion")]
    public string ApiVersion { get; set; }

    /// <summary>
    /// This is a non-nullable int, so an unset value is 0 rather than absent.
    /// </summary>
    [JsonPropertyName("gracePeriodSeconds")]
    public int GracePeriodSeconds { get; set; }

    [JsonPropertyName("propagationPolicy")]
    public string PropagationPolicy { get; set; }
}
