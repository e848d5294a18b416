/*
 * Wraps a Cassandra source for set-based processing. For each task it picks a partitioned reader
 * or a plain reader from the source's reader options.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class CassandraReaderSetProcessor : ReaderSetProcessorBase
    {
        private DataflowItemDataSourceCassandra _ItemData;

        public CassandraReaderSetProcessor(DataflowRuntimeContext context, DataflowItemDataSourceCassandra itemData) : base(context, itemData)
        {
            _ItemData = itemData;
            Context = context;
        }


        protected override IReader CreateReader(IDataflowTask task)
        {
            // Partitioning is used only outside preview with more than one partition. A count of 0
            // or 1 falls back to the single reader.
            if (!Context.IsPreviewing
               && _ItemData.ReaderOptions.PartitionTable &&
                _ItemData.ReaderOptions.PartitionCount > 1)
            {
                return new CassandraPartitionedReader(Context, _ItemData);
            }
            return new CassandraReader(Context, _ItemData);
        }
    }
}
