/*
 * Merges records from several partition readers into one stream. Open asks the subclass for the
 * readers and starts each one on its own long-running task, and every task pushes its records into
 * one bounded queue that ReadNextRecord takes from. When the last reader finishes, a null record
 * is queued, and a consumer that takes it gets null as the end of data. Closing cancels the linked
 * token, so producers blocked on a full queue and a consumer blocked on an empty one both stop
 * waiting.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    internal abstract class BasePartitionedReader<TReader,TLayout> : BaseReader where TReader : BaseReader where TLayout:BaseLayout
    {
        /// <summary>
        /// Capacity 1000: a producer's Add blocks while the queue is full, so fast readers wait for
        /// the consumer instead of buffering the whole input.
        /// </summary>
        private readonly BlockingCollection<RecordObject> PendingRecords = new BlockingCollection<RecordObject>(1000);
        private readonly CancellationTokenSource Cancellation;
        private bool _Closing;
        protected int PartitionCount;
        private bool[] ReaderDone;
        private TReader[] Readers;

        protected abstract TReader[] CreateAndInitializeReaders();

        private readonly object _Locker = new object();

        protected TLayout FileLayout => (TLayout)Layout;
        public BasePartitionedReader(TLayout layout, IFlowRuntimeContext context, int partitionCount)
        {
            Layout = layout;
            // Clamped to the range 2 to MaxPartitions, with the lower bound applied last, so a
            // request of 1 becomes 2.
            PartitionCount = Math.Min(partitionCount, MaxPartitions);
            PartitionCount = Math.Max(PartitionCount, 2);
            Context = context;
            // Linked to the context token, so either a context cancel or the Cancel in OnClose
            // ends waits on the queue.
            Cancellation = CancellationTokenSource.CreateLinkedTokenSource(Context.CancellationToken);
            Name = layout.Name;
        }

        public override void Open()
        {
            try
            {
                Context?.AddTrace(string.Format(Messages.InitializingPartitionedReaderWithP0Partitions.Text, PartitionCount));
                Readers = CreateAndInitializeReaders();
                ReaderDone = new bool[Readers.Length];
                StartReaders();
            }
            catch (Exception e)
            {
                throw new TransferException(e, Name);
            }
        }

        private void StartReaders()
        {
            for (var i = 0; i < Readers.Length; i++)
            {
                var reader = Readers[i];
                // Copied on each iteration because every lambda shares the for-loop variable;
                // without the copy, a task could see a later value of i.
                var index = i;
                Task.Factory.StartNew(() => { StartReading(reader, index); }, Context.CancellationToken,
                    TaskCreationOptions.LongRunning, TaskScheduler.Default);
            }
        }

        private void StartReading(TReader reader, int index)
        {
            try
            {
                foreach (var record in reader)
                {
                    if (_Closing || _Terminating) break;

                    PendingRecords.Add(record, Cancellation.Token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
            finally
            {
                // Runs after success, error or cancel. Under the lock, only the task that sets the
                // last flag sees every flag true, so that task queues the null end marker.
                lock (_Locker)
                {
                    ReaderDone[index] = true;
                    if (ReaderDone.AreAllEqual(true)) AddNullRecord();
                }
            }
        }

        private void AddNullRecord()
        {
            try
            {
                PendingRecords.Add(null, Cancellation.Token);
            }
            catch (OperationCanceledException)
            {
            }
        }

        protected override void OnClose()
        {
            _Closing = true;
            // Cancel comes before the readers are closed, so producers blocked in Add throw
            // OperationCanceledException and leave their loops.
            Cancellation.Cancel();
            if (Readers == null) return;
            foreach (var reader in Readers) reader?.Close();

            base.OnClose();
        }

        protected override void OnTerminate()
        {
            if (Readers == null) return;
            foreach (var reader in Readers) reader?.Terminate();
            base.OnTerminate();
        }

        protected override RecordObject ReadNextRecord()
        {
            try
            {
                while (!_Terminating && !_Closing && !PendingRecords.IsCompleted)
                {
                    return PendingRecords.Take(Cancellation.Token);
                }
            }
            catch (OperationCanceledException)
            {
            }

            return null;
        }
    }
}
