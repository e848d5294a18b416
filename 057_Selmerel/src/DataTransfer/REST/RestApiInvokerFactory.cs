/*
 * Chooses the invoker for an item: the plain RestApiInvoker when ETags are off, and otherwise a
 * retrieval or update ETag invoker depending on IsRetrieving.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public static class RestApiInvokerFactory
{
    public static RestApiInvoker GetInstance(IServerComponentHost host, DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context = null)
    {
        if (!itemData.EnableEtags)
        {
            return new RestApiInvoker(itemData, context);
        }

        return GetEtagsRequestInvoker(host, itemData, context);
    }

    private static RestApiInvoker GetEtagsRequestInvoker(IServerComponentHost host, DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context)
    {
        if (itemData.IsRetrieving)
        {
            return new ReterivalEtagApiInvoker(itemData, context);
        }

        // Only the update invoker receives the host.
        return new UpdateEtagsApiInvoker(host, itemData, context);
    }
}
