using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
    /// <summary>
    /// Items added from any thread are handed, in order and one at a time, to the handler given to
    /// Start, on a worker task of their own. Stop ends the worker; items still queued are dropped.
    /// </summary>
    public class StringProcessingQueue<T>
    {
        private BlockingCollection<T> _queue;
        private CancellationTokenSource _cts;

        public void Start(Action<T> handler)
        {
            Stop();

            var queue = new BlockingCollection<T>();
            var cts = new CancellationTokenSource();
            _queue = queue;
            _cts = cts;

            Task.Run(() =>
            {
                try
                {
                    foreach (var item in queue.GetConsumingEnumerable(cts.Token))
                    {
                        try
                        {
                            handler(item);
                        }
                        catch (Exception e)
                        {
                            Logger.Warn(nameof(StringProcessingQueue<T>), e);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
            });
        }

        public void Add(T item)
        {
            var queue = _queue;
            if (queue == null || queue.IsAddingCompleted)
                return;

            queue.Add(item);
        }

        public void Stop()
        {
            _cts?.Cancel();
            _queue?.CompleteAdding();
            _cts = null;
            _queue = null;
        }
    }
}
