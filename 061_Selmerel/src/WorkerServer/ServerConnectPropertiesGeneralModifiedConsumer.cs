/*
 * Saves the general server connection properties from a queue message on the host of the tenant
 * that the message names.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using MassTransit;

namespace Selmerel.WorkerServer;

public class ServerConnectPropertiesGeneralModifiedConsumer : IConsumer<ServerConnectPropertiesGeneralQueueMessage>
{
    private IProvidesHost _tenantService;

    public ServerConnectPropertiesGeneralModifiedConsumer(IProvidesHost tenantService)
    {
        this._tenantService = tenantService;
    }

    public Task Consume(ConsumeContext<ServerConnectPropertiesGeneralQueueMessage> context)
    {
        var tenantName = context.Message.TenantName;
        // The host is resolved for each message from its tenant name, not fixed at construction.
        var host = _tenantService.GetHost(tenantName);
        host.Admin.SaveServerConnectPropertiesGeneral(context.Message.ServerConnectPropertiesGeneral);

        return Task.CompletedTask;
    }
}
