/*
 * Maps text-converter parameters to an AssemblyAiRequest with the language fixed to "en".
 */
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.DataTransfer;

public class AssemblyAiRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(TextConverterRequestParameters parameters)
    {
        // The API key comes from the cloud action of the shared audio connection, and a missing
        // action, authentication info or key gives an empty string; ItemData and
        // SpeechConverterOptions must still be non-null.
        var request = new AssemblyAiRequest
        {
            SourceFilePath = parameters.InputFilePath,
            OutputFilePath = parameters.OutputFilePath,
            Language = "en",
            ApiKey = CloudActionExtractor.GetCloudAction(parameters.Context, parameters.ItemData.SpeechConverterOptions.SharedConnectionAudio)?
                         .AuthenticationInfo?.ApiKeyValue?.Value ?? string.Empty,
            IdentifySpeakers = parameters.ItemData.SpeechConverterOptions.IdentifySpeakers,
            ConnectionString = parameters.ConnectionString
        };

        return request;
    }
}
