/*
 * Consumes item change messages by finding the host for the message's tenant and passing the
 * message to that host's ItemChanged method on a thread pool task, which the consumer awaits.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using MassTransit;

namespace Selmerel.ApiFramework.Services;

public class PersistableItemChangedConsumerService : IConsumer<PersistableItemChangeMessage>
{
    private readonly IProvidesHost tenantService;

    public PersistableItemChangedConsumerService(IProvidesHost tenantService)
    {
        this.tenantService = tenantService;
    }

    public async Task Consume(ConsumeContext<PersistableItemChangeMessage> context)
    {
        var tenantName = context.Message.TenantName;
        var host = tenantService
                             .GetHost(tenantName);

        await Task.Run(() => host.ItemChanged(context.Message));
    }
}
