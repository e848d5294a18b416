using System;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class PipelineTaskRunnerBatch : PipelineTaskRunner
{
    private long TasksInProgress;

    /// <summary>
    /// Once 500 asynchronous steps are running, further steps run on the calling thread, which
    /// bounds concurrency.
    /// </summary>
    private readonly Int32 QueueSize = 500;

    public PipelineTaskRunnerBatch(DataflowChain chain, IDataflowPipeline pipeline) : base(chain, pipeline)
    {
    }

    public override void RunTask(IFlowPipelineTask task)
    {
        var step = task.Step!;

        RunSucceedingAnchoredSteps(task, task.Processed, step);
    }

    protected override void RunFollowingStep(IFlowPipelineTask task, DataflowChainItemBase followingStep, bool parallelize)
    {
        task.Step = followingStep;

        // If item could return multiple records, it's important for the order of the records to be preserved,
        // so we don't process in multiple threads; single threaded works fine for most components.
        if (followingStep.RequiresOrderedInput || !parallelize)
        {
            followingStep.Process(task);
        }
        else
        {
            // Read without a lock, so the limit can be overshot slightly under contention.
            if (TasksInProgress >= QueueSize)
                followingStep.Process(task);
            else
                RunStepAsync(task);
        }
    }

    private void RunStepAsync(IFlowPipelineTask task)
    {
        Interlocked.Increment(ref TasksInProgress);

        // Cancellation only prevents steps that have not started yet; the counter is decremented
        // in RunStep.
        Task.Factory.StartNew(() => RunStep(task), Cancel);
    }

    private void RunStep(IFlowPipelineTask task)
    {
        try
        {
            var step = (DataflowChainItem)task.Step;
            step.Process(task);
        }
        finally
        {
            Interlocked.Decrement(ref TasksInProgress);
        }
    }
}
