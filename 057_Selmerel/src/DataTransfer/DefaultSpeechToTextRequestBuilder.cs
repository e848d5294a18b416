/*
 * Maps text-converter parameters to a DefaultSpeechToTextRequest, carrying the input and output
 * paths, the connection string and the temp directory from the item's speech options; it sets no
 * language or credentials.
 */
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.DataTransfer;

public class DefaultSpeechToTextRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(TextConverterRequestParameters parameters)
    {
        var request = new DefaultSpeechToTextRequest
        {
            SourceFilePath = parameters.InputFilePath,
            OutputFilePath = parameters.OutputFilePath,
            TempDirectory = parameters.ItemData.SpeechConverterOptions.TempDirectory,
            ConnectionString = parameters.ConnectionString
        };

        return request;
    }
}
