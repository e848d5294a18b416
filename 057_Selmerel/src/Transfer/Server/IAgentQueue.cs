/*
 * Queue of endpoint requests: add one, get a list for a service name, and release an async
 * endpoint result.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

public interface IAgentQueue
{
    void Add(EndpointRequest item);
    EndpointRequestList Get(string serviceName);
    void ReleaseResponse(AsyncEndpointResult result);
}
