/*
 * Sends the text through the "DelimiterDetector" prompt and deserializes the model's JSON reply
 * into a DelimiterDetectionModel holding the field delimiter, record delimiter and text qualifier.
 */
using Selmerel.Core.CommonAIModels;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class AiDelimiterDetector : OpenAiProcessor
{
    public AiDelimiterDetector(AiPromptManager manager)
        : base(manager)
    {
    }

    protected override string PromptName => "DelimiterDetector";

    public async Task<DelimiterDetectionModel> Detect(string fileText)
    {
        var result = await GetResult(PromptManager.Get(PromptName, fileText));

        // A reply that is not valid JSON makes JsonConvert throw; a literal JSON null yields null.
        var delimiterDetectionResult = JsonConvert.DeserializeObject<DelimiterDetectionModel>(result);

        return delimiterDetectionResult;
    }
}
