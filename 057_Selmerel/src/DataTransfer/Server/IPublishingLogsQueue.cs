/*
 * Queue contract for publishing log items: enqueue one, dequeue all, count.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server;

public interface IPublishingLogsQueue
{
    void EnqueueLogs(PublishingLogItem item);

    PublishingLogItemList DequeueAllLogs();

    long Count();
}
