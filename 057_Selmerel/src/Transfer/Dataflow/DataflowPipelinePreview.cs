/*
 * Previews a single action with a record limit. The constructor verifies the document in preview
 * mode before building a chain for that action, and gives every chain item the job's cancellation
 * source. Enqueue counts tasks with Interlocked so concurrent calls don't lose increments. Dispose
 * cancels the job before closing.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
using System;
using System.Threading;


namespace Selmerel.Transfer.Dataflow;

internal class DataflowPipelinePreview : DataflowPipelineWithFeeders, IPreviewPipeline
{
    public event EventHandler<ProgressEventArgs> Progress;
    
    public string PreviewActionName { get; }

    public DataflowPipelinePreview(DataflowDocument document, string previewAction, int maxRecordsToProcess, Job job, ObjectPath[] previewActionPathsUsedAsSource = null)
    {
        Job = job;
        _TraceWriter = job.TraceWriter;
        JobCancellationTokenSource = job.CancellationTokenSource;
        PreviewActionName = previewAction;

        var builder = new DataflowChainBuilder(document, Job);
        var verifier = new DataflowVerifier(builder.DocumentContext, job) { IsPreview = true };

        VerifyDocument(verifier);
        // The chain is built from the builder's context, which is the one that was just verified.
        Chain = builder.BuildChain(previewAction, previewActionPathsUsedAsSource, true);

        Chain.AllItems.ForEach(item => item.JobCancellationTokenSource = job.CancellationTokenSource);
        
        Document = (DataflowDocument)builder.Document;  
        // Read from the caller's document rather than the builder's, by the preview action name.
        OutputAction = document.Actions[previewAction];
        MaxRecordsToProcess = maxRecordsToProcess;
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        TaskRunner = new PipelineTaskRunnerBatch(Chain, this);
    }

    private int RecordsProcessed;
    
    public override void Enqueue(object task)
    {
        base.Enqueue(task);
        Interlocked.Increment(ref RecordsProcessed);
    }

    private void RaiseProgressEvent(int recordCount)
    {
        Progress?.Invoke(this, new ProgressEventArgs(recordCount));
    }

    ErrorInfo IDataflowPipeline.ErrorInfo
    {
        get => ErrorInfo;
        set
        {
            ErrorInfo = value;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Cancelling first lets running feeders stop before Close waits for them.
            JobCancellationTokenSource.Cancel();
            Close();
        }
        base.Dispose(disposing);
    }

    protected override void OnClose()
    {
        var begin = DateTime.Now;
        // Polls every 10 ms for at most about ten seconds, then closes even if feeders are still
        // running.
        while (!AllFeedersCompleted)
        {
            Thread.Sleep(10);
            if ((DateTime.Now - begin).TotalSeconds >= 10)
                break;
        }
       
        base.OnClose();
    }
}
