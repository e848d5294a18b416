/*
 * Starts a queued job in monolith hosting without waiting for it to finish. Consume resolves the
 * tenant host, loads the job from its queue item with the item's user info attached, and hands it
 * to the host. A missing queue item or job raises an exception, which faults the message.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.Transfer.Server;
using MassTransit;

namespace Selmerel.WorkerServer.Services;

public class MonolithJobConsumer : IConsumer<StartJobQueueMessage>
{
    private IProvidesHost _tenantService;

    public MonolithJobConsumer(IProvidesHost tenantService)
    {
        _tenantService = tenantService;
    }

    public Task Consume(ConsumeContext<StartJobQueueMessage> context)
    {
        var msg = context.Message;

        var queue = context.ReceiveContext.InputAddress;

        var host = _tenantService.GetHost(msg.TenantName);

        var job = LoadJob(context.Message.JobId, host);

        if (job is null)
        {
            throw new ArgumentNullException(nameof(job));
        }

        Console.WriteLine($"Start {job.TransferJobType} job received on: {queue}");

        job.Host = host;
        host.StartJobViaQueueMessage(job);

        return Task.CompletedTask;
    }

    private Job? LoadJob(
        long jobId,
        IServerComponentHost host
    )
    {
        var dbInfo = host.DbInfo;

        var persister = new JobQueuePersister(host);

        // The connection is used only for this load and is disposed when LoadJob returns.
        using var cn = dbInfo.CreateAndOpenConnection();
        var jobQueueItem = persister.Load(jobId, cn);

        if (jobQueueItem is null)
        {
            throw new ServerException("Job queue item not found at the consumer.");
        }

        var job = jobQueueItem.Job;

        job.UserInfo = jobQueueItem.UserInfo;

        return job;
    }
}
