using Selmerel.Core;
using Selmerel.Transfer;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer
{
    /// <summary>
    /// Speech-to-text settings of a text conversion: the model, the shared connection holding its
    /// key, and the Google bucket and credentials that the Google model needs.
    /// </summary>
    public class AudioModelConversionBase : ModelConverterRequestBase
    {
        [Parameterize(Description = "Select a model to convert speech to text.")]
        public SpeechToTextModels SpeechToTextModel { get; set; } = SpeechToTextModels.DefaultSpeechToText;

        [Parameterize(ValueType = ParameterValueType.WebServiceConnectionName, ParameterLabel = "Shared Connection", Description = "Select a shared connection that includes a connection to the chosen speech-to-text model.")]
        public string SharedConnectionAudio { get; set; } = string.Empty;

        [Parameterize(Description = "Select this option to tell the speakers apart in the transcript.")]
        public bool IdentifySpeakers { get; set; }

        [Parameterize(Description = "Specify the Google Cloud Storage bucket used for the audio file.")]
        public string BucketName { get; set; } = string.Empty;

        [Parameterize(Description = "Select the Google credentials file.")]
        [JsonIgnore]
        public FilePath GoogleCredentialsFile { get; set; } = new FilePath();
    }
}
