/*
 * Splits work into two stages. Process runs the first step on the caller's thread and then queues
 * the input and its result in a bounded queue. A thread started in OnStart takes items in order
 * and runs the second step. OnClose stops new additions and waits until the consumer finishes.
 * OnTerminate cancels the token first, so waiting items are abandoned.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Selmerel.Core
{
    public class TwoStepProcessor<T, R> : Processor
    {
        private readonly CancellationTokenSource CancelTokenSource;
        private readonly BlockingCollection<PcItem<T, R>> Queue;
        private readonly Func<T, R> Step1;
        private readonly Action<T, R> Step2;

        public TwoStepProcessor(Func<T, R> step1, Action<T, R> step2, CancellationTokenSource cancellationToken, int capacity = 50)
        {
            // Add blocks the producer once capacity items (default 50) are waiting.
            Queue = new BlockingCollection<PcItem<T, R>>(capacity);
            Step1 = step1;
            Step2 = step2;
            // A null source is replaced by one from JaldaLinContext.
            CancelTokenSource = cancellationToken ?? JaldaLinContext.CreateTaskTokenSource();
        }

        protected override void OnStart()
        {
            base.OnStart();
            var consumptionThread = new Thread(StartConsuming);
            consumptionThread.Start();
        }

        private void StartConsuming()
        {
            try
            {
                foreach (var pcItem in Queue.GetConsumingEnumerable(CancelTokenSource.Token))
                {
                    PerformStep2(pcItem);
                }
            }
            catch (OperationCanceledException)
            {
                // Expected when the token is canceled; OnClose() ends the enumeration through Queue.CompleteAdding().
            }
            finally
            {
                // Set on every exit path, since OnClose polls this flag and would wait forever
                // without it.
                _IsConsumptionDone = true;
            }
        }

        /// <summary>
        /// If Step1 throws, the item is still queued with a default Step1Result. After cancellation
        /// the item is dropped even though its first step already ran. This must not be called once
        /// OnClose has started, because Add on a completed collection throws
        /// InvalidOperationException, which is not caught here.
        /// </summary>
        public void Process(T item)
        {
            var processItem = new PcItem<T, R>(item);
            PerformStep1(processItem);
            try
            {
                // the recommended method for adding items
                // additional overload will check against the cancelation token, which will save us time
                Queue.Add(processItem, CancelTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                // noop
            }
        }

        private void PerformStep1(PcItem<T, R> pcItem)
        {
            try
            {
                pcItem.Step1Result = Step1(pcItem.Input);
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
        }

        private void PerformStep2(PcItem<T, R> pcItem)
        {
            try
            {
                Step2(pcItem.Input, pcItem.Step1Result);
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
        }

        private bool _IsConsumptionDone;

        protected override void OnClose()
        {
            try
            {
                Queue.CompleteAdding();
                // Only the consumer thread sets the flag, so OnStart must have run before closing
                // or this loop never ends.
                while (!_IsConsumptionDone)
                {
                    Thread.Sleep(10);
                }
            }
            catch (OperationCanceledException)
            {
                // noop
            }
            finally
            {
                base.OnClose();
            }
        }

        protected override void OnTerminate()
        {
            try
            {
                CancelTokenSource.Cancel();
                Close(); // we must call this, because the cancel token will prevent the OnClose from ever being called.
            }
            finally
            {
                base.OnTerminate();
            }
        }
    }

    /// <summary>
    /// Carries one input and its first-step result from the producer thread to the consumer thread.
    /// </summary>
    internal class PcItem<T, R>
    {
        public readonly T Input;
        public R Step1Result;

        public PcItem(T item)
        {
            Input = item;
        }
    }
}
