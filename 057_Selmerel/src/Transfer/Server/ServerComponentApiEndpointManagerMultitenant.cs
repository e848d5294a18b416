/*
 * An endpoint manager for the multitenant setup that reuses the base constructor and resource
 * catalog, reports its own component type, and disables pulsing: ShouldPulse is false and Pulse
 * does nothing, so no job polling happens there.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

class ServerComponentApiEndpointManagerMultitenant : ServerComponentApiEndpointManager
{
    public ServerComponentApiEndpointManagerMultitenant(IServerComponentHost host,
        IServerComponentResourceCatalog serverComponentResourceCatalogFirewall) : base(host, serverComponentResourceCatalogFirewall)
    {
    }
    protected override bool ShouldPulse => false;

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.EndpointManagerMultitenant;
    protected override void Pulse()
    {
        //noop      
    }
}
