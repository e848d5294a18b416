/*
 * Splits a Cassandra read across PartitionCount readers. Each reader is built with its partition
 * index and forwards its unhandled-exception events to this object. All readers are then
 * initialized in parallel under the flow's cancellation token, and the array is returned.
 */
using Selmerel.Core;
using Selmerel.Transfer.Extensions;
using System;
using System.Threading.Tasks;

namespace Selmerel.Transfer
{
    internal class CassandraPartitionedReader : BasePartitionedReader<CassandraReader, CassandraLayout>
    {
        protected Dataflow.DataflowItemDataSourceCassandra ItemData { get; set; }

        public CassandraPartitionedReader(IFlowRuntimeContext context, Dataflow.DataflowItemDataSourceCassandra itemData)
            : base(itemData.Layout as CassandraLayout, context, partitionCount: itemData.ReaderOptions.PartitionCount)
        {
            ItemData = itemData;
        }

        protected override CassandraReader[] CreateAndInitializeReaders()
        {
            var readers = new CassandraReader[PartitionCount];

            for (var i = 0; i < PartitionCount; i++)
            {
                readers[i] = new CassandraReaderWithRange(ItemData, Context, i);
                readers[i].UnhandledException += (sender, info) => RaiseUnhandledException(info);
            }

            try
            {
                var parallelOptions = new ParallelOptions { CancellationToken = Context.CancellationToken };
                // If the token is cancelled, the OperationCanceledException is swallowed and the
                // array is still returned, possibly with some readers uninitialized. Failures from
                // Initialize arrive wrapped in an AggregateException and are raised as unhandled.
                Parallel.ForEach(readers, parallelOptions, reader => reader.Initialize());
            }
            catch (AggregateException ex)
            {
                this.RaiseUnhandledException(ex);
            }
            catch (OperationCanceledException)
            {
            }

            return readers;
        }
    }
}
