/*
 * Queue of publishing log items: enqueue, dequeue all as a list, count.
 */
namespace Selmerel.Transfer.Server;

public interface IPublishingLogsQueue
{
    void EnqueueLogs(PublishingLogItem item);
    PublishingLogItemList DequeueAllLogs();
    long Count();
}
