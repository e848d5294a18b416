using Selmerel.DataContracts.Rest_Api;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Carries an asynchronous agent's result for a request; the base response is null, so readers use
/// AsyncResult.
/// </summary>
public class EndpointAgentCompletionArgs : EndpointRequestCompletionArgs
{
    public EndpointAgentCompletionArgs(EndpointRequest request, AsyncEndpointResult result)
        : base(request, null) => AsyncResult = result;

    public AsyncEndpointResult AsyncResult { get; }
}
