/*
 * Inference request pairing a prompt with settings copied from an existing LLMInferenceProperties.
 */
using System.Text.Json.Serialization;

namespace Selmerel.DataContracts;

[Serializable]
public class LLMResponseRequest:LLMInferenceProperties
{
    public LLMResponseRequest(string prompt, LLMInferenceProperties properties)
    {
        Input = prompt;
        // The base constructor has already set Name and Model_Path for the default type. This
        // assignment goes through the setter and recomputes both for the copied type. Prompter,
        // Endpoint, Inputs and the other uncopied members keep their base defaults.
        LLMType = properties.LLMType;
        Top_P = properties.Top_P;
        Top_K = properties.Top_K;
        Temperature = properties.Temperature;
        Max_New_Tokens = properties.Max_New_Tokens;
        Repetition_Penalty=properties.Repetition_Penalty;
        DestinationDirectory = properties.DestinationDirectory;
        WeightsFilePath = properties.WeightsFilePath;
    }

    [JsonPropertyName("input")]
    public string? Input { get; set; } 
}
