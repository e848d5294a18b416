using System.IO;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Partitioned reader for delimited files (CSV/TSV).
    /// </summary>
    internal class DelimitedPartitionedReader : CloudFilePartitionedReader<DelimitedReader, DelimitedLayout>
    {
        public DelimitedPartitionedReader(DelimitedLayout layout, IFlowRuntimeContext context)
            : base(layout, context)
        {
        }

        /// <summary>
        /// Creates a DelimitedReader with sequential record reading enabled.
        /// </summary>
        protected override DelimitedReader CreateReader(DelimitedLayout layout, IFlowRuntimeContext context, Stream stream)
        {
            // Partitions are read sequentially, one stream per reader. The stream is left open for
            // the base partition reader to manage.
            layout.ReaderOptions.UseParallelReader = false;
            return new DelimitedReader(layout, context, stream, ownsStream: false);
        }
    }
}
