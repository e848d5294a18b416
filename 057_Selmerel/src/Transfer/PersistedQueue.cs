using System;
using System.Collections;
using System.Collections.Generic;
using Selmerel.Core;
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
    public class PersistedQueue<TValue> : ProcessorBase, IEnumerable<TValue>, ICollection
    {
        #region Private fields

        /// <summary>
        /// The value given to the constructor replaces this default and is passed on when
        /// OnInitialize creates the inner queue.
        /// </summary>
        private readonly int CommitCount = 1000;

        protected PersistedQueueImp<TValue> QueueImp;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistedQueue{TValue}"/> class.
        /// </summary>
        public PersistedQueue(IFlowRuntimeContext context, int commitCount = 1000)
        {
            Context = context;
            CommitCount = commitCount;
        }
        #endregion

        /// <summary>
        /// This count is kept separately from the inner queue and goes up only when a value has been
        /// handed to the inner queue.
        /// </summary>
        public int Count { get; private set; }

        #region ICollection members
        public object SyncRoot => this;

        public bool IsSynchronized => false;

        public void CopyTo(Array array, int index)
        {
            var position = index;
            foreach (var item in this)
            {
                array.SetValue(item, position++);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns an enumenator that can be used for enumerating the queue.
        /// </summary>
        /// <returns>
        /// The enumerator to be used.
        /// </returns>
        public virtual IEnumerator<TValue> GetEnumerator()
        {
            // Enumerating flushes the inner queue's buffer and returns the items not yet dequeued,
            // in key order.
            foreach (var item in QueueImp)
            {
                yield return item.Value;
            }
        }

        /// <summary>
        /// Returns an enumenator that can be used for enumerating the queue.
        /// </summary>
        /// <returns>
        /// The enumerator to be used.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator yields key/value pairs instead of the plain values that
            // the generic enumerator returns.
            return QueueImp.GetEnumerator();
        }

        /// <summary>
        /// Puts the specified value in the queue.
        /// </summary>
        /// <param name="value">The value to be queued</param>
        public virtual void Enqueue(TValue value)
        {
            if (QueueImp == null)
            {
                throw new InvalidOperationException(Messages.QueueIsNotInitialized.Text);
            }

            QueueImp.Enqueue(value);
            Count++;
        }

        /// <summary>
        /// Dequeues (gets and removes) the item from the queue.
        /// </summary>
        /// <returns>Item dequeued.</returns>
        /// <exception cref="InvalidOperationException">The queue is empty.</exception>
        public virtual TValue Dequeue()
        {
            // The empty check comes before the initialization check, so an uninitialized empty
            // queue reports that it is empty.
            if (Count == 0)
            {
                throw new InvalidOperationException(Messages.QueueIsEmpty.Text);
            }

            if (QueueImp == null)
            {
                throw new InvalidCastException(Messages.QueueIsNotInitialized.Text);
            }

            // The count is decremented before the inner dequeue runs, so if that call throws the
            // count has already been lowered.
            Count--;
            return QueueImp.Dequeue();
        }
        #endregion

        #region ProcessorBase overrides

        /// <summary>
        /// Called when this instance is first initialized.
        /// </summary>
        protected override void OnInitialize()
        {
            // The inner queue uses the parameterless-path constructor, so no file path is given
            // here, and its keys are not case sensitive.
            QueueImp = new PersistedQueueImp<TValue>(CommitCount);
            // Subscribed before Initialize, so errors raised during initialization already reach
            // this instance's listeners.
            QueueImp.UnhandledException += QueueImp_UnhandledException;
            QueueImp.Initialize();
            base.OnInitialize();
        }

        private void QueueImp_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        /// <summary>
        /// Called when this instance is closed.
        /// </summary>
        protected override void OnClose()
        {
            QueueImp?.Close();
            base.OnClose();
        }

        /// <summary>
        /// Called when this instance is about to be terminated.
        /// </summary>
        protected override void OnTerminate()
        {
            QueueImp?.Terminate();
            base.OnTerminate();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Runtime.ConstrainedExecution.CriticalFinalizerObject"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">If true, the method has been called directly or indirectly by a user's code to dispose the instance.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                QueueImp?.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
