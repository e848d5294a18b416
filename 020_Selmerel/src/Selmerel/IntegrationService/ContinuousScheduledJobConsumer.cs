/*
 * Passes each continuous scheduled job message to the tenant server's continuous jobs scheduler
 * component. That component handles the job's completion and returns a task for the message
 * pipeline to await.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using MassTransit;
using Selmerel.DataContracts.Server.Server_Entities;

namespace Selmerel.IntegrationService;

public class ContinuousScheduledJobConsumer : IConsumer<ContinuousScheduledJobMessage>
{
    private readonly IHasMultiTenantServerComponents _tenantServer;

    public ContinuousScheduledJobConsumer(IHasMultiTenantServerComponents tenantServer)
    {
        _tenantServer = tenantServer;
    }

    public Task Consume(ConsumeContext<ContinuousScheduledJobMessage> context)
    {
        // The component is looked up again for each message, not stored when the consumer is
        // built.
        var continuousScheduler = _tenantServer.GetServerComponent<ServerComponentContinuousJobsScheduler2>();
        return continuousScheduler.HandleJobCompletion(context);
    }
}
