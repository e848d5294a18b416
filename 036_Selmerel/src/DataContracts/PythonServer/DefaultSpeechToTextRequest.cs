using Selmerel.Transfer;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

/// <summary>
/// Request for the built-in speech-to-text converter; it needs no credentials.
/// </summary>
public class DefaultSpeechToTextRequest : ModelConverterRequestBase
{
    [JsonProperty("converter_type")]
    public override string ConverterType => SpeechToTextModels.DefaultSpeechToText.ToString();
}
