/*
 * Request-side description of a structured response format: a format type plus an optional named
 * JSON schema, with a strictness flag.
 */
using System.Text.Json.Nodes;

namespace Selmerel.DataContracts;

public class AiResponseFormat
{
    public string? Type { get; set; }
    public AiJsonSchema? JsonSchema { get; set; }
}

public class AiJsonSchema
{
    public bool? Strict { get; set; }
    public string? Name { get; set; }
    public JsonObject? Schema { get; set; }
}
