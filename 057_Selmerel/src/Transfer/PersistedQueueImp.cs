using System;
using DataType = Selmerel.Core.DataType;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Implements a persisted queue that is materialized on the disk. Provides almost all the features of classic
    /// (in-memory) queue. However this queue can operate beyond available memory (it is not actually stored
    /// in memory completely.)
    /// </summary>
    /// <typeparam name="TValue">Type of the items in the queue to be persisted.</typeparam>
    public class PersistedQueueImp<TValue> : PersistedDictionary<int, TValue>
    {
        #region Private fields

        /// <summary>
        /// Both counters start at zero and live only in memory, so a queue reopened from an
        /// existing file starts counting keys from 1 again.
        /// </summary>
        private int NextDequeue;

        private int Nextvalue;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistedQueueImp{TValue}"/> class.
        /// </summary>
        public PersistedQueueImp(string filePath, bool isCaseSensitive = true, int commitCount = 1000, bool isExclusive = true, bool isReadOnly = false) 
            : base(filePath, isCaseSensitive, commitCount, isExclusive, isReadOnly)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistedQueueImp{TValue}"/> class.
        /// </summary>
        public PersistedQueueImp(int commitCount = 1000) : base(false, commitCount)
        {
        }

        #endregion

        /// <summary>
        /// Gets the number of items that are in queue.
        /// </summary>
        public int ItemCount => Nextvalue - NextDequeue;

        /// <summary>
        /// Gets the SELECT statement to be used to retrieve all the items from the queue.
        /// </summary>
        public override string SelectAllCommand => $"SELECT {STR_KeyColumn}, {STR_ValueColumn} FROM Dictionary " +
            $"WHERE Key > {NextDequeue} ORDER BY Key";

        #region Public methods

        /// <summary>
        /// Puts the specified value in the queue.
        /// </summary>
        /// <param name="value">The value to be queued</param>
        public virtual void Enqueue(TValue value)
        {
            // Keys start at 1 and rise by one for each item; after three enqueues the keys are 1,
            // 2 and 3.
            var index = ++Nextvalue;
            Add(index, value);
        }

        /// <summary>
        /// Dequeues (gets and removes) the item from the queue.
        /// </summary>
        /// <returns>Item dequeued.</returns>
        /// <exception cref="InvalidOperationException">The queue is empty.</exception>
        public virtual TValue Dequeue()
        {
            // ItemCount is Nextvalue minus NextDequeue; after 3 enqueues and 1 dequeue it is 3
            // minus 1, which is 2.
            if (ItemCount == 0)
            {
                throw new InvalidOperationException(Messages.QueueIsEmpty.Text);
            }

            var index = ++NextDequeue;
            // The dequeued row is read but not deleted, so it stays in the file; SelectAllCommand
            // skips it by selecting only keys greater than NextDequeue.
            var value = this[index];
            return value;
        }
        #endregion
    }
}
