/*
 * Receives server profile messages and completes at once without reading them, and it does not
 * keep the injected tenant service.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using MassTransit;

namespace Selmerel.WorkerServer;

public class ServerProfileModifiedConsumer : IConsumer<ServerProfileQueueMessage>
{
    public ServerProfileModifiedConsumer(IProvidesHost tenantService)
    {
    }

    public Task Consume(ConsumeContext<ServerProfileQueueMessage> context)
    {
        return Task.CompletedTask;
    }
}
