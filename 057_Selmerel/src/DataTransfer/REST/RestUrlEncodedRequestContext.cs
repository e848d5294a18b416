/*
 * A request context for URL-encoded calls that supplies a URL-encoded request builder, which also
 * receives the trace writer.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST;

internal class RestUrlEncodedRequestContext : RestApiContext
{
    public RestUrlEncodedRequestContext(IServerComponentHost host, DataflowItemDataRestOpenApi itemData) : base(host,
        itemData)
    {
    }

    protected override RestApiRequestBuilder GetBuilder(RestInvokerTraceWriter traceHandler) =>
        new RestApiUrlEncodedRequestBuilder(Host, ItemData, Input, ResolvedResource, traceHandler);
}
