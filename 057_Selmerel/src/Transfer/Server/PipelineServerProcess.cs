/*
 * Runs a job through a dataflow pipeline and ties the pipeline's events to the process lifecycle.
 * Assigning Pipeline subscribes its completed, terminated and unhandled-exception events.
 * Completion detaches them and closes the process, and termination raises completion. An unhandled
 * exception records the first error, reports it and detaches. Terminate cancels the job's token
 * before stopping the pipeline.
 */
using System;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

internal abstract class PipelineServerProcess(IServerComponentHost host, Job job, string jobType)
: FlowProcessBase(host, job, jobType)
{
    private IDataflowPipeline _pipeline;

    protected IDataflowPipeline Pipeline
    {
        get => _pipeline;
        set
        {
            // Each non-null assignment adds the three handlers, and DetachPipeline removes them
            // from the current pipeline only.
            _pipeline = value;

            if (value is not null)
            {
                _pipeline.Terminated += Pipeline_Terminated;
                _pipeline.Completed += pipeline_CloseCompleted;
                _pipeline.UnhandledException += pipeline_UnhandledException;
            }
        }
    }
        
    protected DataflowDocument Document { get; set; }

    protected abstract DataflowPipelineBase CreatePipeline(DataflowChain chain);

    protected override void OnStatusChanged(JobStatus before, JobStatus after)
    {
        if (ErrorInfo is not null)
        {
            // Passes the process error to the pipeline only if the pipeline has none yet.
            Pipeline?.ErrorInfo ??= ErrorInfo;
        }
            
        base.OnStatusChanged(before, after);
    }

    protected override void OnTerminate()
    {
        JobCancellationTokenSource.Cancel();
            
        // The finally makes sure base termination runs even when the pipeline's Terminate throws.
        try
        {
            if (Pipeline is not null)
            {
                Pipeline.Terminate();
                DetachPipeline();
            }
        }
        finally
        {
            base.OnTerminate();
        }
    }

    protected virtual void DetachPipeline()
    {
        if (Pipeline is null)
        {
            return;
        }

        Pipeline.Completed        -= pipeline_CloseCompleted;
        Pipeline.Terminated       -= Pipeline_Terminated;
        Pipeline.UnhandledException -= pipeline_UnhandledException;
    }

    protected virtual void pipeline_CloseCompleted(object sender, EventArgs e)
    {
        DetachPipeline();

        Close();
    }

    protected override void OnStart()
    {
        base.OnStart();

        if (Pipeline is null)
        {
            return ;
        }

        Pipeline.Initialize();
        Pipeline.Start();
    }

    private void Pipeline_Terminated(object sender, UnhandledErrorEventArgs e)
    {
        RaiseCompleted();
    }

    protected virtual void pipeline_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        ErrorInfo ??= e.ErrorInfo;

        RaiseUnhandledException(e);

        DetachPipeline();
    }

    public virtual void SetCancellationToken(CancellationToken cancellationToken)
    {
        // The new source is linked, so cancelling the given token also cancels the job's source.
        Job.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    }
}
