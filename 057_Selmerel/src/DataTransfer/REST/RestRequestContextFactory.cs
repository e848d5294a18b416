using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Factory class for instantiating the correct Request Context for a RestApiCall.
/// </summary>
class RestRequestContextFactory
{
    /// <summary>
    /// Obtains the Request Context for a RestApiCall based on the InputContentType and OutputContentType.
    /// Note: ContentType refers to the format in which the data is sent, rather than the resulting content type of the response.
    /// </summary>
    /// <param name="host">The ServerComponentHost associated with the call</param>
    /// <param name="itemData">The related ItemData for the call</param>
    /// <param name="input">The RecordObject associated with the input</param>
    /// <param name="resource">The RESTful resource, including any path parameters</param>
    /// <param name="client">The RestSharp RestClient</param>
    public static RestApiContext GetRestRequestContext(
        IServerComponentHost host,
        DataflowItemDataRestOpenApi itemData,
        RecordObject input,
        string resource,
        RestSharp.RestClient client)
    {
        // Multipart is checked on both input and output, so a multipart response takes precedence
        // over GraphQL, raw, URL-encoded or SOAP input.
        if (ApiContentTypeChecker.IsMultipartContentType(itemData.InputContentType) ||
            ApiContentTypeChecker.IsMultipartContentType(itemData.OutputContentType))
        {
            return new RestMultipartRequestContext(host, itemData)
            {
                Input = input, ResolvedResource = resource, RestClient = client
            };
        }

        if (ApiContentTypeChecker.IsGraphQLContentType(itemData.InputContentType))
        {
            return new RestGraphQLRequestContext(host, itemData)
            {
                Input = input, ResolvedResource = resource, RestClient = client
            };
        }

        if (ApiContentTypeChecker.IsRawContentType(itemData.InputContentType))
        {
            return new RestRawRequestContext(host, itemData)
            {
                Input = input, ResolvedResource = resource, RestClient = client
            };
        }

        if (ApiContentTypeChecker.IsUrlEncodedType(itemData.InputContentType))
        {
            return new RestUrlEncodedRequestContext(host, itemData)
            {
                Input = input, ResolvedResource = resource, RestClient = client
            };
        }

        if (ApiContentTypeChecker.IsSOAPXmlContentType(itemData.InputContentType))
        {
            return new RestSoapXmlRequestContext(host, itemData)
            {
                Input = input, ResolvedResource = resource, RestClient = client
            };
        }

        // Any other input content type falls back to the plain JSON-style context.
        return new RestApiContext(host, itemData)
        {
            Input = input,
            ResolvedResource = resource,
            RestClient = client
        };
    }
}
