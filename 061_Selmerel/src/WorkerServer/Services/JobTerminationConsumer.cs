/*
 * Terminates a running job for a tenant by looking up the job's session id from the message's
 * ProcessId and raising a Terminate job event on the tenant host. If loading the job info fails
 * with a database provider error, a critical event is raised and termination still goes ahead with
 * session id 0.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using MassTransit;

namespace Selmerel.WorkerServer.Services;

public class JobTerminationConsumer : IConsumer<JobTerminationQueueMessage>
{
    public Task Consume(ConsumeContext<JobTerminationQueueMessage> context)
    {
        var host = JaldaLinContext.GetInstance(context.Message.TenantName);
        var queue = context.ReceiveContext.InputAddress;

        JobInfo? jobInfo = null;

        var jobInfoPersister = new JobInfoPersister(host?.DbInfo);

        try
        {
            jobInfo = jobInfoPersister.Load(context.Message.ProcessId);
        }
        catch (DbProviderException ex)
        {
            JaldaLinContext.EventManager.RaiseEvent(new JobExceptionEvent(ex)
            {
                Verbosity = EventVerbosity.Critical
            });
        }

        var jobManagementEventArgs = new JobManagementEventArgs()
        {
            JobId = context.Message.ProcessId,
            SessionId = jobInfo?.SessionId ?? 0,
            Action = JobManagementAction.Terminate
        };

        host.RaiseJobEvent(jobManagementEventArgs);

        return Task.CompletedTask;
    }
}
