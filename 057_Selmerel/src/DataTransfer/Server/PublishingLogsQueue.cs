/*
 * Keeps log items in a ConcurrentQueue, in FIFO order, which lets several threads enqueue them.
 * DequeueAllLogs drains the queue into a new PublishingLogItemList, which the writers persist.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks.Dataflow;

namespace Selmerel.DataTransfer.Server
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

        public override PublishingLogItemList DequeueAllLogs()
        {
            var list = new PublishingLogItemList();
            // The loop runs until Count reads zero, so items added by other threads while it
            // drains are taken as well.
            while (Count() != 0)
            {
                var log = SafeDeqeue();
                if(log!=null)
                    list.Add(log);
            }
            return list;
        }

        private  PublishingLogItem SafeDeqeue()
        {
            // A failed TryDequeue yields null, and the caller skips it.
            return !_LogsQueue.TryDequeue(out var log) ? null : log;
        }

        public override void EnqueueLogs(PublishingLogItem item)
        {
            _LogsQueue.Enqueue(item);
        }
    }
}
