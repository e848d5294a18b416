/*
 * Multi-tenant server component, registered as the queue message monitor and marked as
 * infrastructure, that on each poll sets the shared JaldaLinContext.IsMessageQueueWorking flag.
 * Poll runs SendTestMessage on the thread pool and blocks until it finishes. The flag becomes
 * false only if the try block throws.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.General;

[MultiTenantServerComponentTypeAttribute(MultiTenantServerComponentType.QueueMessageMonitor, true)]
public class ServerComponentMessageQueueMonitor : MultiTenantServerComponentBase
{
    public ServerComponentMessageQueueMonitor(ITenantServerManager tenantServerManager, ICurrentTimeProvider currentTimeProvider)
        : base(tenantServerManager, currentTimeProvider)
    {
    }

    public override bool IsInfraComponent => true;

    protected override void Poll(IReadOnlyList<DatabaseInfo> dbInfos)
    {
        // The dbInfos list is not used, so every poll does the same check whatever tenants are
        // passed.
        Task.Run(SendTestMessage).Wait();
    }

    private async Task SendTestMessage()
    {
        try
        {
            JaldaLinContext.IsMessageQueueWorking = true;
        }
        catch (Exception)
        {
            JaldaLinContext.IsMessageQueueWorking = false;
        }
    }

    private QueueTestMessage CreateMessage()
    {
        return new QueueTestMessage();
    }
}
