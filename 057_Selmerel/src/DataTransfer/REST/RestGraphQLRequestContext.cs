/*
 * Gives the shared REST API request flow a GraphQL request builder: GetBuilder passes the
 * context's host, item data, input, resolved resource and trace writer to a
 * RestApiGraphQLRequestBuilder.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;

namespace Selmerel.DataTransfer.REST
{
    internal class RestGraphQLRequestContext : RestApiContext
    {
        public RestGraphQLRequestContext(IServerComponentHost host, DataflowItemDataRestOpenApi itemData) : base(host, itemData)
        {
        }

        protected override RestApiRequestBuilder GetBuilder(RestInvokerTraceWriter traceHandler)
        {
            return new RestApiGraphQLRequestBuilder(Host, ItemData, Input, ResolvedResource, traceHandler);
        }
    }
}
