/*
 * Makes raw-content REST calls through the base MakeCall flow. Only the request builder differs,
 * and unlike the base builder it also receives the trace writer.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer;
using RestSharp;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Represents the context for making raw content REST api calls.
    /// </summary>
    internal class RestRawRequestContext : RestApiContext
    {
        public RestRawRequestContext(IServerComponentHost host, DataflowItemDataRestOpenApi itemData)
            : base(host, itemData) { }

        protected override RestApiRequestBuilder GetBuilder(RestInvokerTraceWriter traceHandler)
        {
            return new RestApiRawRequestBuilder(Host, ItemData, Input, ResolvedResource, traceHandler);
        }
    }
}
