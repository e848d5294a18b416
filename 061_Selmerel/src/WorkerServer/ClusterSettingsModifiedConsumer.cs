/*
 * Applies cluster settings received from the message queue to the host of the tenant named in the
 * message, and saves them as the current user.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Server_Entities;
using MassTransit;

namespace Selmerel.WorkerServer;

public class ClusterSettingsModifiedConsumer : IConsumer<ClusterSettingsQueueMessage>
{
    private IProvidesHost _tenantService;

    public ClusterSettingsModifiedConsumer(IProvidesHost tenantServices)
    {
        _tenantService = tenantServices;
    }

    public Task Consume(ConsumeContext<ClusterSettingsQueueMessage> context)
    {
        var tenantName = context.Message.TenantName;
        // The host is looked up again for each message, so one consumer instance can serve several
        // tenants.
        var host = _tenantService.GetHost(tenantName);
        host.Admin.SaveClusterSettings(context.Message.ClusterSettings, UserInfo.CurrentUser);

        return Task.CompletedTask;
    }
}
