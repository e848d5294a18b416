/*
 * Builds the request that the factory uses for both HTML and Markdown conversion, copying the
 * local input path, output path and connection string from the parameters.
 */
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataTransfer;

namespace Selmerel.DataTransfer;

public class DefaultHTMLToTextRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(
        TextConverterRequestParameters parameters)
    {
        var request = new DefaultHTMLToTextRequest
        {
            SourceFilePath = parameters.InputFilePath,
            OutputFilePath = parameters.OutputFilePath,
            ConnectionString = parameters.ConnectionString
        };

        return request;
    }

}
