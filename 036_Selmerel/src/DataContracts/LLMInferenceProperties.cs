/*
 * Inference settings for a Hugging Face model, serialized to snake_case JSON names. Choosing
 * LLMType rewrites Name and Model_Path through SetNameAndPath. The constructor runs that same
 * step, so a new instance already names the model for the enum's default value. Sampling defaults
 * are top_p 0.9, top_k 50, 100 new tokens and repetition penalty 1.0; Temperature has no
 * initializer and starts at 0.
 */
using System.Text.Json.Serialization;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[Serializable]
public class LLMInferenceProperties: IHasLLMWeights
{
    private HuggingFaceLLM _llmType;

    public LLMInferenceProperties()
    {
        SetNameAndPath();
    }

    [JsonPropertyName("top_p")]
    public double Top_P { get; set; } = 0.9;

    [Parameterize(39)]
    [JsonPropertyName("top_k")]
    public double Top_K { get; set; } = 50;

    /// <summary>
    /// Temperature has no initializer, so it is 0 unless set.
    /// </summary>
    [JsonPropertyName("max_new_tokens")] public int Max_New_Tokens { get; set; } = 100;

    [JsonPropertyName("repetition_penalty")]
    public double Repetition_Penalty { get; set; } = 1.0;

    public LLMPrompter Prompter { get; set; } = LLMPrompter.alpaca;
    public AdditionalLLMConfiguration AdditionalLLMConfiguration { get; set; } = new AdditionalLLMConfiguration();

    public bool DecoderInputDetails { get; set; } = true;
    public bool Details { get; set; } = true;

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public HuggingFaceLLM LLMType
    {
        get => _llmType;

        // Each assignment overwrites Name and Model_Path. A Name or Model_Path assigned before
        // LLMType, including earlier in deserialized JSON, is replaced.
        set
        {
            _llmType = value;
            SetNameAndPath();
        }
    }

    [JsonPropertyName("name")]
    public string? Name { get; set; } 

    [JsonPropertyName("base_model")]
    public string? Model_Path { get; set; } 

    /// <summary>
    /// Serialized as "output_dir". LLMPropertiesBase uses that same JSON name for
    /// DestinationDirectory instead.
    /// </summary>
    [JsonPropertyName("output_dir")]
    public string? WeightsFilePath { get; set; } 

    [JsonPropertyName("temperature")]
    public double Temperature { get; set; } 

    [JsonPropertyName("destinationDirectory")]
    public string? DestinationDirectory { get; set; } 

    public string? Inputs { get; set; }
    public string? Endpoint { get; set; }
    public bool IsServerless { get; set; }

    private void SetNameAndPath()
    {
        switch (LLMType)
        {
            case HuggingFaceLLM.Falcon7B:
                Name = "falcon";
                Model_Path = "tiiuae/falcon-7b";
                break;
            case HuggingFaceLLM.Pythia12B:
                Name = "pythia-12b";
                Model_Path = "EleutherAI/pythia-12b-deduped";
                break;
            case HuggingFaceLLM.Llama7B:
                Name = "llama-2";
                Model_Path = "NousResearch/Llama-2-7b-hf";
                break;
            case HuggingFaceLLM.GPTJ:
                Name = "gptj";
                Model_Path = "philschmid/gpt-j-6B-fp16-sharded";
                break;
            // Any LLMType without its own case falls back to the Falcon name and path.
            default:
                Name = "falcon";
                Model_Path = "tiiuae/falcon-7b";
                break;
        }
    }
}
