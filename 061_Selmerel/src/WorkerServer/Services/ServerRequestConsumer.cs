/*
 * Passes a server request to the named tenant's instance; if no instance is found, the message
 * completes without doing anything.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using MassTransit;

namespace Selmerel.WorkerServer.Services;

public class ServerRequestConsumer : IConsumer<ServerRequestQueueMessage>
{
    public Task Consume(ConsumeContext<ServerRequestQueueMessage> context)
    {
        JaldaLinContext.GetInstance(context.Message.TenantName)?.ProcessServerRequest(context.Message.Request);
        return Task.CompletedTask;
    }
}
