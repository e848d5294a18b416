/*
 * Chooses a request builder by the exact request content type: multipart and URL-encoded forms get
 * their own builders. Any other value, including null, gets the base RestRequestBuilder.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST
{
    public static class RestRequestBuilderFactory
    {
        public static RestRequestBuilder CreateInstance(DataflowItemDataRestRequest restInput)
        {
            return restInput.ContentType switch
            {
                "multipart/form-data" => new RestMultipartRequestBuilder(restInput),
                "application/x-www-form-urlencoded" => new RestUrlEncodedRequestBuilder(restInput),
                _ => new RestRequestBuilder(restInput)
            };
        }
    }
}
