/*
 * A flow feeder that adds one extra pipeline task once feeding completes: an end-of-input marker
 * record, so downstream consumers can detect the end of the request.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

class PipelineFeederRt : FlowReaderFeeder
{
    public PipelineFeederRt(IReader reader, ITransferPipeline pipeline, DataflowChainItem chainItem, IFlowRuntimeContext context)
        : base(reader, pipeline, chainItem, context)
    {
        FeedingCompleted += (_, _) => EnqueueEndOfRequestRecord();
    }

    public void EnqueueEndOfRequestRecord()
    {
        var record = CerateEndOfRequestRecord();

        var task = ChainItem.SharedResources.TaskPool.Take(ChainItem);

        // Unlike regular records in FlowReaderFeeder.Feed, the marker skips ChainItem.Process and
        // gets no outbound meta.
        task.Processed = record;

        Pipeline.Enqueue(task);
    }

    RecordObject CerateEndOfRequestRecord()
    {
        var endOfInputRecord = new EndOfInputRecordObject(new MetaObject());
        return endOfInputRecord;
    }
}

/// <summary>
/// Marker record type built on an empty meta object and carrying no field data.
/// </summary>
class EndOfInputRecordObject(IMetaObject meta) : RecordObject(meta);
