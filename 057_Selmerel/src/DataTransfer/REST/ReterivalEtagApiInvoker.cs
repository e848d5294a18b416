/*
 * An invoker for ETag retrieval. A not-modified response skips normal processing and writes only a
 * not-modified trace, and that same check marks the response as an ETag response.
 */
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public class ReterivalEtagApiInvoker : RestApiInvoker
{
    public ReterivalEtagApiInvoker(DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context) : base(itemData, context)
    {
        
    }

    protected override void ProcessResponse(RestApiContext requestContext)
    {
        if (!requestContext.IsNotModifiedResponse())
        {
            base.ProcessResponse(requestContext);
        }
        else
        {
            TraceHandler.WriteNotModified();
        }
    }

    public override bool IsEtagResponse(RestApiContext context)
    {
        return context.IsNotModifiedResponse();
    }
}
