/*
 * Base for feeders that enumerate Iterator on a long-running background task and hand each record
 * to the abstract Feed. Feeding stops on a stop request or a record limit. Afterwards it raises
 * FeedingCompleted and then closes itself, or terminates if it was terminating or failed. The
 * _InLoop counter lets OnTerminate tell whether the loop is running.
 */
using Selmerel.Core;
using System.Collections;
using System.Linq;
using System.Threading;

namespace Selmerel.Transfer.Server;

abstract class PipelineFeederBase : Processor
{
    protected PipelineFeederBase(ITransferPipeline transferProcessor, IFlowRuntimeContext context)
    {
        Pipeline = transferProcessor;
        Context = context;
    }

    IFlowRuntimeContext Context { get; }

    public override TraceWriter TraceWriter =>
        Context != null ? Context.TraceWriter : Pipeline.TraceWriter;

    public int MaxRecordCount { get; set; }

    protected IEnumerable Iterator { get; set; }

    protected ITransferPipeline Pipeline { get; }

    public bool IsPipelineCompleted { get; set; }

    public bool MaxRecordsReached
    {
        get
        {
            // A license limit of -1 means no license cap; otherwise reaching the cap stops
            // feeding.
            if (
                Context.Host.LicenseManager.MaxNumberOfRecordsAllowed != -1 &&
                RecordsProcessed >= Context.Host.LicenseManager.MaxNumberOfRecordsAllowed
            )
            {
                return true;
            }

            // A MaxRecordCount of 0 means unlimited. With 5, the value turns true once five
            // records have been fed.
            return MaxRecordCount != 0 && !(RecordsProcessed < MaxRecordCount);
        }
    }

    public bool StopRequested { get; set; }
    int RecordsProcessed;

    protected abstract void Feed(RecordObject record);

    protected override void OnTerminate()
    {
        StopRequested = true;

        // If the loop is not running, no finally block will mark completion, so it is marked here.
        if (Interlocked.Read(ref _InLoop) == 0)
        {
            IsPipelineCompleted = true;
        }
    }

    protected override void OnStart()
    {
        Task.Factory.StartNew(Feed, TaskCreationOptions.LongRunning);
    }

    long _InLoop;

    public event EventHandler FeedingCompleted;

    void Feed()
    {
        try
        {
            if (StopRequested)
            {
                return;
            }

            Interlocked.Increment(ref _InLoop);

            // TakeWhile checks its condition after the iterator has produced the next element.
            // With a limit of 5, a sixth record is read but dropped without being fed.
            var recordsEnumerable = Iterator
                .Cast<RecordObject>()
                .TakeWhile(_ => !StopRequested)
                .TakeWhile(_ => !MaxRecordsReached);

            foreach (var record in recordsEnumerable)
            {
                Feed(record);
                // Counted after Feed, so the limit counts only records actually handed on.
                RecordsProcessed++;
            }
        }
        catch (Exception e)
        {
            RaiseUnhandledException(e);
        }
        finally
        {
            Interlocked.Decrement(ref _InLoop);

            // Completion is raised before Close or Terminate, so handlers such as the end-of-input
            // enqueue in PipelineFeederRt run while the feeder is still open.
            RaiseCompleted();

            if (IsTerminating || ErrorInfo != null)
            {
                Terminate();
            }
            else
            {
                Close();
            }
        }
    }

    protected override void OnClose()
    {
        IsPipelineCompleted = true;
        base.OnClose();
    }

    /// <summary>
    /// Marks the pipeline complete before notifying subscribers. A handler's exception is reported
    /// instead of escaping the finally block.
    /// </summary>
    void RaiseCompleted()
    {
        try
        {
            IsPipelineCompleted = true;
            FeedingCompleted?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception e)
        {
            RaiseUnhandledException(e);
        }
    }
}
