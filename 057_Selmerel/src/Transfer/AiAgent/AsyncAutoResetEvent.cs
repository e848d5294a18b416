/*
 * Keeps a FIFO list of pending waiters and one signaled flag, both guarded by locking the list.
 * WaitAsync either uses up the flag or queues a new waiter. Set releases the oldest waiter or,
 * when none is queued, raises the flag. Signals do not add up: Set twice with nobody waiting, then
 * WaitAsync twice, and the first wait returns at once while the second waits.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Enables coordination between asynchronous tasks.
    /// This allows one task to signal and reset an event, ensuring that only one waiting task resumes at a time.
    /// </summary>
    internal class AsyncAutoResetEvent
    {
        /// <summary>
        /// Oldest waiter first. Each entry leaves the list before it is completed, so no waiter is
        /// completed twice.
        /// </summary>
        private readonly LinkedList<TaskCompletionSource<bool>> _waiters = [];
        private bool _isSignaled;

        public AsyncAutoResetEvent(bool initialState, CancellationToken cancellationToken)
        {
            _isSignaled = initialState;
            CancellationToken = cancellationToken;
        }

        private CancellationToken CancellationToken { get; set; }

        public Task WaitAsync()
        {
            lock (_waiters)
            {
                if (_isSignaled)
                {
                    _isSignaled = false;
                    return Task.CompletedTask;
                }

                // RunContinuationsAsynchronously keeps the awaiting code from running inline
                // inside Set or inside the cancel callback.
                var waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                var node = _waiters.AddLast(waiter);
                // If the token is already cancelled, Register runs the callback at once on this
                // thread. The lock is reentrant, so the waiter is removed and cancelled before its
                // task is returned.
                CancellationToken.Register(() =>
                {
                    lock (_waiters)
                    {
                        // A waiter already taken by Set is no longer in the list, so a later
                        // cancellation cannot touch a task that was released.
                        if (_waiters.Contains(waiter))
                        {
                            _waiters.Remove(node);
                            waiter.SetCanceled(CancellationToken);
                        }
                    }
                });

                return waiter.Task;
            }
        }

        public void Set()
        {
            TaskCompletionSource<bool>? toRelease = null;
            lock (_waiters)
            {
                if (_waiters.Count > 0)
                {
                    toRelease = _waiters.First!.Value;
                    _waiters.RemoveFirst();
                }
                else if (!_isSignaled)
                {
                    _isSignaled = true;
                }
            }

            // Completed after the lock is released, so no other code runs while the list is held.
            toRelease?.SetResult(true);
        }
    }
}
