/*
 * Creates a server process for an endpoint by passing the host and the endpoint's current job to
 * the endpoint manager. The runtime info must already carry a job, which the runtime info builder
 * sets.
 */
using Selmerel.Core;
using System.Collections.Concurrent;

namespace Selmerel.Transfer.Server;

internal class EndpointProcessBuilder : DisposableBase
{
    private readonly ServerComponentApiEndpointManagerBase EndpointManager;
    private IServerComponentHost Host { get; }

    public EndpointProcessBuilder(IServerComponentHost host,
        ServerComponentApiEndpointManagerBase endpointManager)
    {
        Host = host;
        EndpointManager = endpointManager;
    }

    public EndpointServerProcess CreateProcess(EndpointRuntimeInfo epInfo)
    {
        var job = epInfo.CurrentJob;
        return EndpointManager.CreateNewProcess(Host,job);
    }
}
