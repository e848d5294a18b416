/*
 * Applies tenant add and delete notifications from the message bus to the tenant manager. The
 * message's Added flag selects OnTenantAdded; otherwise OnTenantDeleted is called with the same
 * TenantInfo. The work is synchronous, so a completed task is returned.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using MassTransit;

namespace Selmerel.ApiFramework.Services;

public class TenantConsumer : IConsumer<TenantInfoQueueMessage>
{
    public Task Consume(ConsumeContext<TenantInfoQueueMessage> context)
    {
        var tenantInfoQueueMessage = context.Message;

        if (tenantInfoQueueMessage.Added)
            JaldaLinContext.TenantManager.TenantInfoReceiver.OnTenantAdded(tenantInfoQueueMessage.TenantInfo);
        else
            JaldaLinContext.TenantManager.TenantInfoReceiver.OnTenantDeleted(tenantInfoQueueMessage.TenantInfo);

        return Task.CompletedTask;
    }
}
