using Selmerel.Transfer;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

/// <summary>
/// Request for speech-to-text through the Whisper service; the bearer token authorizes the call.
/// </summary>
public class WhisperRequest : ModelConverterRequestBase
{
    [JsonProperty("converter_type")]
    public override string ConverterType => SpeechToTextModels.Whisper.ToString();

    [JsonProperty("language")]
    public string Language { get; set; } = "en";

    [JsonProperty("bearer_token")]
    public string BearerToken { get; set; } = string.Empty;
}
