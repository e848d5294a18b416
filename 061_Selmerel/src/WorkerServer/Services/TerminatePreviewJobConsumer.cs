/*
 * Stops a preview process for a tenant. The message's value identifies the process, and
 * termination runs as the current user on the host, which must be a TransferServer for the cast to
 * succeed.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using MassTransit;

namespace Selmerel.WorkerServer.Services;

public class TerminatePreviewJobConsumer : IConsumer<TerminatePreviewQueueMessage>
{
    private readonly IProvidesHost _tenantService;

    public TerminatePreviewJobConsumer(
        IProvidesHost tenantService
    )
    {
        _tenantService = tenantService;
    }

    public Task Consume(ConsumeContext<TerminatePreviewQueueMessage> context)
    {
        var queue = context.ReceiveContext.InputAddress;

        Console.WriteLine("Terminate preview received on: " + queue);
        var host =  _tenantService.GetHost(context.Message.TenantName);
        ((TransferServer)host).TerminatePreviewProcess(context.Message.Value, UserInfo.CurrentUser);
        return Task.CompletedTask;
    }
}
