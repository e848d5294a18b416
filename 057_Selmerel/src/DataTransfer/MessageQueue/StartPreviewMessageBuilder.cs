/*
 * Builds a preview-job start message for a host, taking the auth token and user from the current
 * tenant context and attaching the job through SetObject.
 */
using Selmerel.Core;
using Selmerel.Oql.MessageQueue;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.MessageQueue;

public class StartPreviewMessageBuilder
{
    public static StartPreviewJobQueueMessage BuildStartPreviewQueueMessage(Job job, IServerComponentHost host)
    {
        var message = new StartPreviewJobQueueMessage(host.Name, TenantContext.AuthToken, TenantContext.User)
        {
            TenantName = host.Name
        };

        message.SetObject(host,job);

        return message;
    }
}
