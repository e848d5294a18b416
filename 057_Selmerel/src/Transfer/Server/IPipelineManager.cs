/*
 * Internal store of cached endpoint pipelines: retrieve or deposit by endpoint request, report
 * status, and dispose by resource and REST method.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

internal interface IPipelineManager
{
    CachedProcessEndpoint Retrieve(EndpointRequest info);

    void Deposit(CachedProcessEndpoint pipeline, EndpointRequest info);
    ServerComponentStatusInfo GetStatusInfo();
    void DisposePipeline(string resource, RestMethod restMethod);
}
