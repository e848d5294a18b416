/*
 * A request context for SOAP XML calls that supplies a SOAP XML request builder, built from the
 * item data, input and resolved resource.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;

namespace Selmerel.DataTransfer.REST;

internal class RestSoapXmlRequestContext : RestApiContext
{
    public RestSoapXmlRequestContext(IServerComponentHost host, DataflowItemDataRestOpenApi itemData) : base(host,
        itemData)
    {
    }

    protected override RestApiRequestBuilder GetBuilder(RestInvokerTraceWriter traceHandler)
    {
        return new RestApiSoapXmlRequestBuilder(base.Host, ItemData, Input, ResolvedResource);
    }
}
