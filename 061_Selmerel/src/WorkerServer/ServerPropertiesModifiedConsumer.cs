/*
 * Saves the server connection properties from a queue message on the named tenant's host, passing
 * that host's admin file path.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using MassTransit;

namespace Selmerel.WorkerServer;

public class ServerPropertiesModifiedConsumer : IConsumer<ServerConnectPropertiesQueueMessage>
{
    private IProvidesHost _tenantService;

    public ServerPropertiesModifiedConsumer(IProvidesHost tenantServices)
    {
        _tenantService = tenantServices;
    }

    public Task Consume(ConsumeContext<ServerConnectPropertiesQueueMessage> context)
    {
        var tenantName = context.Message.TenantName;
        var host = _tenantService.GetHost(tenantName);
        // The host is cast to TransferServer to reach AdminFilePath, so any other host type throws
        // InvalidCastException.
        host.Admin.SaveServerConnectProperties(((TransferServer)host).AdminFilePath, context.Message.ServerConnectProperties);

        return Task.CompletedTask;
    }
}
