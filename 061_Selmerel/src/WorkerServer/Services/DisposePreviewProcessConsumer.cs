/*
 * Disposes a preview process on the named tenant's TransferServer host, passing the message Value,
 * then writes the input queue address to the console.
 */
using Selmerel.Transfer.Server;
using Selmerel.Core;
using Selmerel.DataContracts;
using MassTransit;

namespace Selmerel.WorkerServer.Services;

public class DisposePreviewProcessConsumer(IProvidesHost tenantService) : IConsumer<PreviewJobDisposeMessage>
{
    public Task Consume(ConsumeContext<PreviewJobDisposeMessage> context)
    {
        var host = tenantService.GetHost(context.Message.TenantName);
        ((TransferServer)host).DisposePreviewProcess(context.Message.Value);

        Console.WriteLine($"Dispose preview Message received on: {context.ReceiveContext.InputAddress}");
        return Task.CompletedTask;
    }
}
