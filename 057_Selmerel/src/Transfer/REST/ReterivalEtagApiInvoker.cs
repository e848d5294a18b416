/*
 * Handles REST responses for an ETag-based retrieval. A not-modified response is traced and then
 * dropped, while any other response goes to the base invoker's processing.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using DataflowItemDataRestOpenApi = Selmerel.Transfer.Dataflow.DataflowItemDataRestOpenApi;

namespace Selmerel.Transfer.Rest
{
    public class ReterivalEtagApiInvoker : RestApiInvoker
    {
        public ReterivalEtagApiInvoker(DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context)
            : base(itemData, context)
        {
        }


        protected override void ProcessResponse(RestApiContext requestContext)
        {
            // Returning early keeps a not-modified reply out of the base processing, and
            // IsEtagResponse applies the same test.
            if (requestContext.IsNotModifiedResponse())
            {
                TraceHandler.WriteNotModified();
                return;
            }

            base.ProcessResponse(requestContext);
        }


        public override bool IsEtagResponse(RestApiContext context)
        {
            return context.IsNotModifiedResponse();
        }
    }
}
