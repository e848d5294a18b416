/*
 * A queue of buckets where Add enqueues under a lock and Remove polls every 10 ms until one is
 * available, returning null once Done is set, even if buckets remain.
 */
using System.Collections.Generic;
using System.Threading;

namespace Selmerel.Core
{
    class BucketQueue : Queue<Bucket>
    {
        public bool Done;
        readonly object _Locker = new object();

        public void Add(Bucket bucket)
        {
            lock (_Locker)
            {
                Enqueue(bucket);
            }
        }

        public Bucket Remove()
        {
            while (!Done)
            {
                lock (_Locker)
                {
                    if (Count != 0)
                    {
                        return Dequeue();
                    }
                }
                // Sleeps outside the lock so Add can enqueue in the meantime.
                Thread.Sleep(10);
            }
            return null;
        }
    }
}
