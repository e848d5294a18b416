using Selmerel.Core;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using OpenAI.GPT3.ObjectModels.RequestModels;

namespace Selmerel.Transfer.AiAgent;

public class LayoutSchema
{
    [JsonProperty("fields")]
    [JsonPropertyName("fields")]
    public Schema Fields { get; set; } = new Schema();

    /// <summary>
    /// Describes an array of objects each requiring name, value and description, matching
    /// FieldResponseFormat.
    /// </summary>
    public LayoutSchema()
    {
        Fields.Type = "array";
        Fields.Items = new Schema
        {
            Type = "object",
            Properties = new FieldSchema(),
            Required = new List<string> { "name", "value", "description" }
        };
    }
}
