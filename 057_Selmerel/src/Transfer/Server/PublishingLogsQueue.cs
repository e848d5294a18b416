/*
 * An in-memory FIFO of publishing log items backed by a ConcurrentQueue, behind an abstract base
 * that declares count, enqueue and drain-all operations.
 */
using System.Collections.Concurrent;

namespace Selmerel.Transfer.Server
{
    public class PublishingLogsQueue : PublishingLogsQueueBase
    {
        private readonly ConcurrentQueue<PublishingLogItem> _LogsQueue;

        public PublishingLogsQueue()
        {
            _LogsQueue = new ConcurrentQueue<PublishingLogItem>();
        }

        public override long Count()
        {
            return _LogsQueue.Count;
        }

        /// <summary>
        /// Keeps dequeuing until the count reads zero, so items that other threads enqueue during
        /// the drain are included. A failed TryDequeue yields null, which is skipped and does not
        /// end the loop.
        /// </summary>
        public override PublishingLogItemList DequeueAllLogs()
        {
            PublishingLogItemList dequedLogs = new PublishingLogItemList();
            while (Count() != 0)
            {
                var item = SafeDeqeue();
                if (item != null)
                    dequedLogs.Add(item);
            }

            return dequedLogs;
        }

        private PublishingLogItem SafeDeqeue()
        {
            bool b = _LogsQueue.TryDequeue(out PublishingLogItem item);
            if (!b)
                return null;
            return item;
        }

        public override void EnqueueLogs(PublishingLogItem item)
        {
            _LogsQueue.Enqueue(item);
        }
    }

    public abstract class PublishingLogsQueueBase : IPublishingLogsQueue
    {
        public abstract long Count();

        public abstract PublishingLogItemList DequeueAllLogs();

        public abstract void EnqueueLogs(PublishingLogItem item);
     
    }
}
