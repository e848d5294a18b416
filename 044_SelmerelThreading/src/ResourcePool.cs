/*
 * A blocking pool that hands out shared resources to threads, keeping idle items in a queue and
 * handed-out items in a linked list, both guarded by one lock object. Acquire waits on that lock
 * until an item is queued and the pool is not suspended, and Return moves the item back and wakes
 * every waiter. Close and SuspendPool block until every handed-out item has been returned. Dispose
 * runs Close, so disposing also waits for outstanding items.
 */
using System.Collections.Generic;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Threading
{
    public class ResourcePool<T> : DisposableBase
    {
        /// <summary>
        /// Items currently handed out; the closing and suspend waits finish once this list is
        /// empty.
        /// </summary>
        private readonly LinkedList<T> _CheckedOut = new LinkedList<T>();
        private readonly object _Locker = new object();
        /// <summary>
        /// Idle items in first-in, first-out order, so the longest-idle item is handed out next.
        /// </summary>
        private readonly Queue<T> _Pool = new Queue<T>();

        public ResourcePool()
        {
            ;
        }

        public ResourcePool(T firstItem)
        {
            Add(firstItem);
        }

        public int CheckedOutCount => _CheckedOut.Count;

        public IEnumerator<T> AllItems
        {
            get
            {
                lock (_Locker)
                {
                    foreach (var o in _Pool)
                    {
                        yield return o;
                    }

                    foreach (var o in _CheckedOut)
                    {
                        yield return o;
                    }
                }
            }
        }

        /// <summary>
        /// The default of 300000 milliseconds is five minutes; zero or a negative value makes
        /// Acquire wait with no limit.
        /// </summary>
        public int WaitTimeoutMilliseconds { get; set; } = 300000;

        public bool IsSuspended { get; set; }

        /// <summary>
        /// Only the disposing path calls Close, so disposal blocks until every checked-out item is
        /// back.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }

            base.Dispose(disposing);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Lists only queued items, from a copy taken under the lock.
            lock (_Locker)
            {
                return new List<T>(_Pool).GetEnumerator();
            }
        }

        public void Add(T resource)
        {
            lock (_Locker)
            {
                _Pool.Enqueue(resource);
                Monitor.PulseAll(_Locker);
            }
        }

        public T Acquire()
        {
            if (_IsClosing)
            {
                throw new ThreadingException(Localizable.Messages.PoolIsClosing_CannotAcquireResourceAtThisTime.Text);
            }

            lock (_Locker)
            {
                // The loop re-checks after each wake-up, because PulseAll wakes every waiter and
                // another thread may take the item first.
                while (_Pool.Count == 0 || IsSuspended)
                {
                    var acquired = false;
                    if (WaitTimeoutMilliseconds > 0)
                    {
                        // The lock is released while waiting; the call returns false if no pulse
                        // arrives within the timeout.
                        acquired = Monitor.Wait(_Locker, WaitTimeoutMilliseconds);
                    }
                    else
                    {
                        // An untimed wait only returns after a pulse, so it yields true and never
                        // leads to the timeout exception.
                        acquired = Monitor.Wait(_Locker);
                    }

                    if (!acquired)
                    {
                        throw new LockTimeoutException(Localizable.Messages.ResourcePoolTimedOutAcquiringAResource.Text);
                    }
                }

                var r = _Pool.Dequeue();
                // Tracking the item here lets Return remove it, and lets Close and SuspendPool
                // know what is still outstanding.
                _CheckedOut.AddLast(r);
                Monitor.PulseAll(_Locker);
                return r;
            }
        }

        private bool _IsClosing;

        public void Close()
        {
            lock (_Locker)
            {
                _IsClosing = true;
                // Monitor.Wait inside the nested lock fully releases this reentrant lock, so other
                // threads can still call Return.
                WaitForAllItemsToReturn();
            }
        }

        private void WaitForAllItemsToReturn()
        {
            lock (_Locker)
            {
                // Each Return pulses the lock, and this loop re-checks until the last outstanding
                // item has come back.
                while (_CheckedOut.Count > 0)
                {
                    Monitor.Wait(_Locker);
                }
            }
        }

        public void Return(T resource)
        {
            lock (_Locker)
            {
                _Pool.Enqueue(resource);
                // LinkedList.Remove drops only the first item equal to the resource and returns
                // false if nothing matches.
                _CheckedOut.Remove(resource);
                Monitor.PulseAll(_Locker);
            }
        }

        public void SuspendPool()
        {
            IsSuspended = true;
            // Acquire already loops while IsSuspended is true, so no new items leave the pool
            // while this waits.
            WaitForAllItemsToReturn();
        }

        public void ResumePool()
        {
            lock (_Locker)
            {
                IsSuspended = false;
                // The pulse wakes threads blocked in Acquire so they can re-check the suspended
                // flag.
                Monitor.PulseAll(_Locker);
            }
        }
    }
}
