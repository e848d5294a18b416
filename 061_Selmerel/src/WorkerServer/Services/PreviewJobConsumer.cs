/*
 * Starts a preview job as a request/response exchange. The message is turned into a job for the
 * tenant's host, the host, cast to TransferServer, starts the preview, and the result is sent back
 * as a reply together with QueueName.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Oql;
using Selmerel.Oql.MessageQueue;
using Selmerel.Transfer.Server;
using MassTransit;
using Selmerel.DataTransfer.MessageQueue;

namespace Selmerel.WorkerServer.Services;

public class PreviewJobConsumer : IConsumer<StartPreviewJobQueueMessage>
{
    /// <summary>
    /// Static and shared by every instance; it must be set before messages arrive, or replies carry
    /// null.
    /// </summary>
    public static string QueueName { get; set; }
    private readonly IProvidesHost _tenantService;

    public PreviewJobConsumer(IProvidesHost tenantService)
    {
        _tenantService = tenantService;
    }

    public Task Consume(ConsumeContext<StartPreviewJobQueueMessage> context)
    {
        var msg = context.Message;

        var tenant = msg.TenantName;

        var host = _tenantService.GetHost(tenant);

        var job = msg.GetObject(host);

        var queue = context.ReceiveContext.InputAddress;

        Console.WriteLine($"Preview Start Message received on: {queue}");

        var response = ((TransferServer)host).StartPreviewJob(job, job.UserInfo);

        context.Respond(new PreviewJobResponseMessage(QueueName, response.Result, tenant));

        return Task.CompletedTask;
    }
}
