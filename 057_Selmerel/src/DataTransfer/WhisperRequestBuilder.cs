/*
 * Maps parameters to a WhisperRequest with the language fixed to "en" and a bearer token taken
 * from the shared audio connection's cloud action.
 */
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.DataTransfer;

public class WhisperRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(TextConverterRequestParameters parameters)
    {
        // If any link from the cloud action to the access token value is missing, the token is an
        // empty string rather than an exception.
        var request = new WhisperRequest
        {
            SourceFilePath = parameters.InputFilePath,
            OutputFilePath = parameters.OutputFilePath,
            Language = "en", 
            BearerToken = CloudActionExtractor.GetCloudAction(parameters.Context, parameters.ItemData.SpeechConverterOptions.SharedConnectionAudio)
                              ?.AuthenticationInfo?.Token?.AccessToken?.Value ?? string.Empty,
            TempDirectory = parameters.ItemData.SpeechConverterOptions.TempDirectory,
            ConnectionString = parameters.ConnectionString
        };
        return request;
    }
}
