/*
 * Endpoint variant that starts the whole pipeline on every request.
 */
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

internal class DataflowPipelineEndpointSingular : DataflowPipelineEndpoint
{
    public DataflowPipelineEndpointSingular(Job job, IServerComponentHost host, DataflowChain chain) : base(job, host, chain)
    {
    }


    protected override void OnReset()
    {
        // A fresh source is given to both the endpoint and the job before the base reset, so an
        // earlier cancellation does not close the next run in TimerElapsed.
        JobCancellationTokenSource = new CancellationTokenSource();
        Job.CancellationTokenSource = JobCancellationTokenSource;
        base.OnReset();
    }

    protected override void StartProcessing()
    {
        StartPipeline();
    }
}
