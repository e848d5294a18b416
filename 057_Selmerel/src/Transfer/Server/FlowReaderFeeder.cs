/*
 * Feeds reader records through one dataflow chain item. Each record is placed in a task taken from
 * the chain item's shared pool, stamped with the chain item's outbound meta, processed by the
 * chain item, and only then enqueued on the pipeline.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

class FlowReaderFeeder : ReaderFeeder, IHandleSideEffects
{
    public FlowReaderFeeder(IReader reader, ITransferPipeline pipeline, DataflowChainItem chainItem, IFlowRuntimeContext context) : base(reader, pipeline, context)
    {
        ChainItem = chainItem;
    }

    protected override void OnClose()
    {
        // A feeder built with a null reader never sets _Reader, so the base close, which works on
        // the reader, is skipped.
        if (_Reader == null)
        {
            return;
        }

        base.OnClose();
    }

    protected override void Feed(RecordObject obj)
    {
        var record = obj;

        var task = ChainItem.SharedResources.TaskPool.Take(ChainItem);

        task.Processed = record;

        // The record's meta is replaced before processing, so the chain item sees its outbound
        // layout.
        record.Meta = ChainItem.OutboundRawMeta;

        task.Instance.SetReferenced(record, ChainItem.OutboundReferencedIndex);

        ChainItem.Process(task);

        Pipeline.Enqueue(task);
    }

    public void HandleSideEffects()
    {
        // Side effects are forwarded only when the chain item's processor implements the
        // interface; otherwise the call does nothing.
        if (ChainItem.Processor is not IHandleSideEffects sideEffectHandler)
        {
            return;
        }

        sideEffectHandler.HandleSideEffects();
    }
    
}
