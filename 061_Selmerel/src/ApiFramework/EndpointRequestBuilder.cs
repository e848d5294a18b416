/*
 * Builds the EndpointRequest for the rest of the chain from the preprocessor context, the
 * serialized HTTP context and the user found by its user name. It stores the request on the
 * preprocessor context and returns the default result.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.ApiFramework.Services;
using Selmerel.Oql.MessageQueue;

namespace Selmerel.ApiFramework
{
    class EndpointRequestBuilder : EndpointRequestPreprocessorBase
    {
        public override async Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage,
            PreprocessorContext info)
        {
            EndpointResult result = new();

            var user = Auth.GetUser(httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host).UserName);

            var epRequest = new EndpointRequest(info, httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host), user);

            info.SetEndpointRequest(epRequest);

            return await Task.FromResult(result);
        }

        public EndpointRequestBuilder(IServerComponentHost host) : base(host)
        {
        }
    }
}
