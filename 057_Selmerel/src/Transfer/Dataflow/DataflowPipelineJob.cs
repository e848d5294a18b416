/*
 * Runs a flow as a batch job. The job's host and cancellation source are taken before Init
 * verifies the chain, and the batch runner is created only after initialization succeeds.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;


namespace Selmerel.Transfer.Dataflow;

internal class DataflowPipelineJob : DataflowPipelineWithFeeders
{
    public DataflowPipelineJob(Job job, IServerComponentHost host, DataflowChain chain)
    {
        Job = job;
        Host = host;
        JobCancellationTokenSource = job.CancellationTokenSource;
        Init(chain);
        // Assigned after Init, so verification messages go to TraceWriter.Null.
        _TraceWriter = job.TraceWriter;
    }
    
    public ActionParameterList InitialInterpolatedPropertyValues { get; set; }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        TaskRunner = new PipelineTaskRunnerBatch(Chain, this);
    }
}
