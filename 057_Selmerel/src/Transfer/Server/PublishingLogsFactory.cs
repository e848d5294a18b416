/*
 * Returns one lazily created static queue from CreateQueue, so log producers and writers that use
 * this factory share the same items.
 */
namespace Selmerel.Transfer.Server
{
    public class PublishingLogsFactory
    {
        private static PublishingLogsQueue _InMemoryRestLogsQueue;
        private static PublishingLogsQueue InMemoryRestLogsQueue => _InMemoryRestLogsQueue ??= new PublishingLogsQueue();

        public static IPublishingLogsQueue CreateQueue()
        {
            return InMemoryRestLogsQueue;
        }
    }
}
