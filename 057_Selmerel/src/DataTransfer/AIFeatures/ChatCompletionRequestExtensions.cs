using System.Text.Json;
using System.Text.Json.Nodes;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Fills a chat completion request from the AI SDK options. The token limit, temperature and
/// top_p depend on the model: reasoning models (o1, o3, o4 and the gpt-5 family) take
/// max_completion_tokens and reject temperature and top_p.
/// </summary>
public static class ChatCompletionRequestExtensions
{
    private static readonly JsonSerializerOptions SchemaJsonOptions = new()
    {
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
    };

    private static bool IsReasoningModel(string model) =>
        !string.IsNullOrWhiteSpace(model) &&
        (model.StartsWith("o1") || model.StartsWith("o3") || model.StartsWith("o4") || model.StartsWith("gpt-5"));

    public static void SetTokenLimit(this ChatCompletionCreateRequest request, int maxTokens, string model)
    {
        if (IsReasoningModel(model))
        {
            request.MaxTokens = null;
            request.MaxCompletionTokens = maxTokens;
        }
        else
        {
            request.MaxTokens = maxTokens;
        }
    }

    public static void SetTemperature(this ChatCompletionCreateRequest request, double temperature, string model)
    {
        request.Temperature = IsReasoningModel(model) ? null : (float)temperature;
    }

    public static void SetTopP(this ChatCompletionCreateRequest request, double topP, string model)
    {
        request.TopP = IsReasoningModel(model) ? null : (float)topP;
    }

    /// <summary>
    /// A null format gives null, so the request keeps the provider's default (plain text).
    /// </summary>
    public static ResponseFormat ToResponseFormat(this AiResponseFormat format)
    {
        if (format == null)
            return null;

        return new ResponseFormat
        {
            Type = format.Type == null ? null : new Betalgo.Ranul.OpenAI.Contracts.Enums.ResponseFormat(format.Type),
            JsonSchema = format.JsonSchema == null ? null : new JsonSchema
            {
                Name = format.JsonSchema.Name,
                Strict = format.JsonSchema.Strict,
                Schema = format.JsonSchema.Schema == null ? null : format.JsonSchema.Schema.Deserialize<PropertyDefinition>()
            }
        };
    }

    public static AiResponseFormat ToAiResponseFormat(this ResponseFormat format)
    {
        if (format == null)
            return null;

        return new AiResponseFormat
        {
            Type = format.Type?.Value,
            JsonSchema = format.JsonSchema == null ? null : new AiJsonSchema
            {
                Name = format.JsonSchema.Name,
                Strict = format.JsonSchema.Strict,
                Schema = format.JsonSchema.Schema == null ? null : JsonSerializer.SerializeToNode(format.JsonSchema.Schema, SchemaJsonOptions) as JsonObject
            }
        };
    }

    /// <summary>
    /// Tool specifications are built as plain JSON-shaped objects (type, function: name,
    /// description, parameters); each one's function part is sent as it is.
    /// </summary>
    public static List<ToolDefinition> ToToolDefinitions(this IEnumerable<object> tools)
    {
        return tools?.Select(t =>
        {
            if (t is ToolDefinition toolDefinition)
                return toolDefinition;

            var json = JsonSerializer.SerializeToElement(t);
            return new ToolDefinition
            {
                Type = json.GetProperty("type").GetString(),
                FunctionsAsObject = json.GetProperty("function")
            };
        }).ToList();
    }
}
