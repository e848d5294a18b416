/*
 * Every CreateQueue call returns the same lazily created queue, so the code that enqueues logs and
 * every writer share one process-wide store.
 */
namespace Selmerel.DataTransfer.Server
{
    public class PublishingLogsFactory
    {
        private static PublishingLogsQueue _InMemoryRestLogsQueue;

        private static PublishingLogsQueue InMemoryRestLogsQueue
        {
            get { return _InMemoryRestLogsQueue ?? (_InMemoryRestLogsQueue = new PublishingLogsQueue()); }
        }

        public static IPublishingLogsQueue CreateQueue()
        {
            return InMemoryRestLogsQueue;
        }
    }
}
