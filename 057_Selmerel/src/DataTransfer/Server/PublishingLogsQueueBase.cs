/*
 * Abstract base for log queues: a count, a drain of all items, and an enqueue.
 */
namespace Selmerel.DataTransfer.Server
{
    public abstract class PublishingLogsQueueBase : IPublishingLogsQueue
    {
        public abstract long Count();

        public abstract PublishingLogItemList DequeueAllLogs();

        public abstract void EnqueueLogs(PublishingLogItem item);
    }
}
