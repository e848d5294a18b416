/*
 * Builds one fixed-width reader for each partition stream of the cloud-file partitioned reader,
 * passing ownsStream: true so that each reader is given its stream.
 */
using System.IO;

namespace Selmerel.Transfer
{
    internal class FixedPartitionedReader : CloudFilePartitionedReader<FixedReader, FixedLayout>
    {
        public FixedPartitionedReader(FixedLayout layout, IFlowRuntimeContext context) : base(layout, context)
        {
        }

        protected override FixedReader CreateReader(FixedLayout layout, IFlowRuntimeContext context, Stream stream)
        {
            return new FixedReader(layout, context, stream, ownsStream: true);
        }
    }
}
