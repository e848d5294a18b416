/*
 * Describes a response as a "fields" array whose items are objects with name, value and
 * description, all three required. The constructor builds the item schema from a fresh
 * FieldSchema, whose three property definitions get no type set here.
 */
using Selmerel.Core;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Schema = Betalgo.Ranul.OpenAI.ObjectModels.SharedModels.PropertyDefinition;

namespace Selmerel.Transfer.AiAgent;

public class LayoutSchema
{
    [JsonProperty("fields")]
    [JsonPropertyName("fields")]
    public Schema Fields { get; set; } = new Schema();

    public LayoutSchema()
    {
        var fieldSchema = new FieldSchema();
        Fields.Type = "array";
        Fields.Items = new Schema
        {
            Type = "object",
            Properties = new Dictionary<string, Schema>
            {
                ["name"] = fieldSchema.Name,
                ["value"] = fieldSchema.Value,
                ["description"] = fieldSchema.Description
            },
            Required = new List<string> { "name", "value", "description" }
        };
    }
}
