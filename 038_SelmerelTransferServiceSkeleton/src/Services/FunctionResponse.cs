/*
 * Wraps a function's return value for JSON responses.
 */
using System.Text.Json.Serialization;

namespace Selmerel.TransferServiceSkeleton.Services;

public class FunctionResponse
{
    /// <summary>
    /// The JSON name is fixed as "Value", whatever naming policy the serializer uses.
    /// </summary>
    [JsonPropertyName("Value")]
    public object? Value { get; set; }
}
