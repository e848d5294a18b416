namespace Selmerel.Transfer.Dataflow;

internal class PipelineTaskRunnerDetachedSubflow : PipelineTaskRunnerBatch
{
    public PipelineTaskRunnerDetachedSubflow(DataflowChain chain, IDataflowPipeline pipeline)
        : base(chain, pipeline)
    {
    }

    // We don't process detached subflows in parallel, to ensure there's only one copy of what's inside the subflow.
    // This prevents race conditions that could produce inconsistent results.
    protected override void RunFollowingStep(IFlowPipelineTask task, DataflowChainItemBase followingStep, bool parallelize)
    {
       // Always synchronous, ignoring parallelize and RequiresOrderedInput.
       followingStep.Process(task);
    }
}
