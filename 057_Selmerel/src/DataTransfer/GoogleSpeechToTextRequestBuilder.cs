/*
 * Maps text-converter parameters to a GoogleSpeechToTextRequest with the language fixed to
 * "en-US", taking the bucket, credentials file and temp directory from the item's speech options.
 */
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.DataTransfer;

public class GoogleSpeechToTextRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(TextConverterRequestParameters parameters)
    {
        // GoogleCredentialsFile is dereferenced for its UncPath, so it must be set or building
        // throws NullReferenceException.
        var request = new GoogleSpeechToTextRequest
        {
            SourceFilePath = parameters.InputFilePath,
            OutputFilePath = parameters.OutputFilePath,
            Language = "en-US",
            BucketName = parameters.ItemData.SpeechConverterOptions.BucketName,
            GoogleCredentials = parameters.ItemData.SpeechConverterOptions.GoogleCredentialsFile.UncPath,
            TempDirectory = parameters.ItemData.SpeechConverterOptions.TempDirectory,
            ConnectionString = parameters.ConnectionString
        };

        return request;
    }
}
