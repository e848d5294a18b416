/*
 * Simplest concrete feeder. Each record gets a fresh TransferTask, points back to it through Tag,
 * and is enqueued. The source can be any enumerable or a reader, and a reader source is closed or
 * terminated along with the feeder.
 */
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

class RecordFeeder : PipelineFeederBase
{

    public DataflowChainItemBase ChainItem;

    protected override void Feed(RecordObject record)
    {
        var task = new TransferTask();
        // The record's Tag links it back to the task that carries it.
        record.Tag = task;
        task.Source.Add(record);

        Pipeline.Enqueue(task);
    }

    #region Constructors

    /// <summary>
    /// Leaves Iterator unset; a derived class such as ReaderFeeder assigns it.
    /// </summary>
    public RecordFeeder(ITransferPipeline transferProcessor, IFlowRuntimeContext context) : base(transferProcessor, context)
    {
    }

    public RecordFeeder(ITransferPipeline transferProcessor, IEnumerable recordIterator, IFlowRuntimeContext context)
        : base(transferProcessor, context)
    {
        Iterator = recordIterator;
    }

    public RecordFeeder(ITransferPipeline transferProcessor, IReader reader, IFlowRuntimeContext context) : base(transferProcessor, context)
    {
        Iterator = reader;
    }

    #endregion

    protected override void OnClose()
    {
        (Iterator as IReader)?.Close();
        base.OnClose();
    }

    protected override void OnTerminate()
    {
        (Iterator as IReader)?.Terminate();
        base.OnTerminate();
    }
}
