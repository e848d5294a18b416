/*
 * Holds the three property definitions, for name, value and description, used as the schema of one
 * response field under either JSON serializer.
 */
using Selmerel.Core;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Schema = Betalgo.Ranul.OpenAI.ObjectModels.SharedModels.PropertyDefinition;

namespace Selmerel.Transfer.AiAgent;

public class FieldSchema
{
    [JsonProperty("name")]
    [JsonPropertyName("name")]
    public Schema Name { get; set; } = new Schema();

    [JsonProperty("value")]
    [JsonPropertyName("value")]
    public Schema Value { get; set; } = new Schema();

    [JsonProperty("description")]
    [JsonPropertyName("description")]
    public Schema Description { get; set; } = new Schema();
}
