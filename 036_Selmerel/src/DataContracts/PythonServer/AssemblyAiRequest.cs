using Selmerel.Transfer;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

/// <summary>
/// Request for speech-to-text through AssemblyAI; speakers are told apart when IdentifySpeakers is
/// set.
/// </summary>
public class AssemblyAiRequest : ModelConverterRequestBase
{
    [JsonProperty("converter_type")]
    public override string ConverterType => SpeechToTextModels.AssemblyAi.ToString();

    [JsonProperty("language")]
    public string Language { get; set; } = "en";

    [JsonProperty("api_key")]
    public string ApiKey { get; set; } = string.Empty;

    [JsonProperty("identify_speakers")]
    public bool IdentifySpeakers { get; set; }
}
