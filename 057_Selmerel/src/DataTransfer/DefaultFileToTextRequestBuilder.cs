/*
 * Builds a default file-to-text request from converter parameters, taking the source from the
 * cloud file path instead of the local input path.
 */
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.DataTransfer;

public class DefaultFileToTextRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(
        TextConverterRequestParameters parameters)
    {
        var request = new DefaultFileToTextRequest()
        {
            SourceFilePath = parameters.CloudFilePath, OutputFilePath = parameters.OutputFilePath,
            ConnectionString = parameters.ConnectionString
        };
        return request;
    }
}
