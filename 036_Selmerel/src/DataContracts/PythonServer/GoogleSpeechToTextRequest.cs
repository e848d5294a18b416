using Selmerel.Transfer;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

/// <summary>
/// Request for speech-to-text through Google; the audio goes through the bucket, and the
/// credentials file must be readable by the conversion server.
/// </summary>
public class GoogleSpeechToTextRequest : ModelConverterRequestBase
{
    [JsonProperty("converter_type")]
    public override string ConverterType => SpeechToTextModels.GoogleSpeechToText.ToString();

    [JsonProperty("language")]
    public string Language { get; set; } = "en-US";

    [JsonProperty("bucket_name")]
    public string BucketName { get; set; }

    [JsonProperty("google_credentials")]
    public string GoogleCredentials { get; set; }
}
