/*
 * Event arguments for an endpoint request that finished asynchronously; the async result is stored
 * and the base response is left null.
 */
using Selmerel.DataContracts.Rest_Api;
using Selmerel.Transfer.REST;

public class EndpointAgentCompletionArgs : EndpointRequestCompletionArgs
{
    public EndpointAgentCompletionArgs(EndpointRequest request, AsyncEndpointResult result) : base(request, null)
    {
        AsyncResult = result;
    }

    public AsyncEndpointResult AsyncResult { get; }
}
