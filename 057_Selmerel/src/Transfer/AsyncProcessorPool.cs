/*
 * Runs queued items with at most the constructor's limit in flight, using a semaphore as the slot
 * counter. AddItem enqueues an item and starts a background attempt. Each attempt takes a slot
 * without waiting, dequeues one item and registers a completion source for it. It then runs the
 * before, process and after steps. On success or failure the attempt frees the slot and schedules
 * another attempt, so the queue drains one item per finished item. WaitForAll awaits the
 * registered completion sources, and OnTerminate hands every active and pending item to
 * OnItemTerminate and refills the semaphore.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal abstract class AsyncProcessorPool<TItem> : Processor where TItem : IAiParallelProcessorItem
    {
        private readonly ConcurrentQueue<TItem> _pendingItems;
        private readonly ConcurrentDictionary<TItem, TaskCompletionSource> _activeItems;
        private readonly SemaphoreSlim _poolSemaphore;
        private readonly int _maxConcurrent;

        protected abstract void OnItemTerminate(TItem item);

        protected AsyncProcessorPool(int maxConcurrent)
        {
            _maxConcurrent = maxConcurrent;
            _pendingItems = new ConcurrentQueue<TItem>();
            _activeItems = new ConcurrentDictionary<TItem, TaskCompletionSource>();
            _poolSemaphore = new SemaphoreSlim(maxConcurrent);
        }

        protected void AddItem(TItem item)
        {
            if (IsTerminating) return;

            _pendingItems.Enqueue(item);

            _ = Task.Run(TryProcessNext);
        }

        private async Task TryProcessNext()
        {
            // A zero timeout makes this return at once; with the limit at 2 and two items running,
            // a third attempt gets false and exits, and its item stays queued until a running item
            // finishes and schedules another attempt.
            var acquired = await _poolSemaphore.WaitAsync(0);
            if (!acquired)
                return;

            // Another attempt may already have taken the queued item, so the slot is handed back
            // to keep the count matching the registered items.
            if (!_pendingItems.TryDequeue(out var item))
            {
                _poolSemaphore.Release();
                return;
            }
		
            var tcs = new TaskCompletionSource();
            // The item is registered before any processing so that WaitForAll and OnTerminate can
            // see it while it runs.
            _activeItems[item] = tcs;

            try
            {
                await OnBeforeProcessItem(item);
                await item.Process();
                await OnAfterProcessItem(item);

                // Completion starts the next pending item; the failure path does the same.
                CompleteItem(item);
            }
            catch (Exception ex)
            {
                // This mirrors CompleteItem: it unregisters the item, frees the slot, faults the
                // completion source and starts the next attempt before the exception is raised.
                _activeItems.TryRemove(item, out _);
                _poolSemaphore.Release();
                tcs.TrySetException(ex);

                _ = Task.Run(TryProcessNext);

                RaiseUnhandledException(ex);
            }
        }

        protected virtual Task OnBeforeProcessItem(TItem item) => Task.CompletedTask;
        protected virtual Task OnAfterProcessItem(TItem item) => Task.CompletedTask;

        private void CompleteItem(TItem item)
        {
            // The slot is released and the next attempt scheduled only if the item was still
            // registered, so a second call for the same item does nothing.
            if (_activeItems.TryRemove(item, out var tcs))
            {
                _poolSemaphore.Release();
                tcs.TrySetResult();

                _ = Task.Run(TryProcessNext);
            }
        }

        /// <summary>
        /// A held slot also counts, which covers the moment after an attempt takes a slot and
        /// before it registers its item.
        /// </summary>
        public bool IsProcessing => _activeItems.Count > 0 || !_pendingItems.IsEmpty || _poolSemaphore.CurrentCount < _maxConcurrent;
        public int ActiveCount => _activeItems.Count;
        public int PendingCount => _pendingItems.Count;

        public async Task WaitForAll()
        {
            while (IsProcessing)
            {
                // This takes a snapshot of the sources, and the loop checks again because items
                // can start after it. A faulted or canceled source makes the await throw, which
                // ends the wait.
                var tasks = _activeItems.Values.Select(tcs => tcs.Task).ToArray();
                
                if (tasks.Length > 0)
                {
                    await Task.WhenAll(tasks);
                }
                else
                {
                    await Task.Yield();
                }
            }
        }

        protected override void OnTerminate()
        {
            foreach (var (item, tcs) in _activeItems)
            {
                OnItemTerminate(item);
                tcs.TrySetCanceled();
            }

            while (_pendingItems.TryDequeue(out var pendingItem))
            {
                OnItemTerminate(pendingItem);
            }

            // The semaphore is released back up to the limit so that the slot check in
            // IsProcessing no longer reports work.
            while (_poolSemaphore.CurrentCount < _maxConcurrent)
            {
                _poolSemaphore.Release();
            }

            base.OnTerminate();
        }
    }
}
