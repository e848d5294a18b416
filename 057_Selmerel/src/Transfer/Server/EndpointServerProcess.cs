/*
 * Runs a job as an API endpoint. Initialization builds the job's dataflow chain, creates an
 * endpoint pipeline from it and initializes it, and incoming REST requests are then handed to that
 * pipeline. Unlike the base pipeline process, start only starts the pipeline and marks the job
 * running, and an error ends the run through completion. Pipeline handlers, archive bytes and the
 * archive file are all kept, so reset and reinitialize act on the same pipeline.
 */
using System;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

internal class EndpointServerProcess(IServerComponentHost host, Job job)
: PipelineServerProcess(host, job, Localizable.Strings.ApiEndpoint)
{
    protected DataflowPipelineEndpoint EndpointPipeline => (DataflowPipelineEndpoint)Pipeline;

    public bool IsPaginated => EndpointPipeline is DataflowPipelineEndpointPaginated;
    public bool IsPaginatedRunning => EndpointPipeline is DataflowPipelineEndpointPaginated { IsRunning: true };

    protected override IJobMonitoringInfo CreateMonitoringInfoImp()
    {
        return new DataflowMonitoringInfo { IsPushdown = true };
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();

        MonitoringInfo.ProcessType = Job.TransferJobType.ToString();

        DataflowMonitoringInfo monitoringInfo = (DataflowMonitoringInfo)MonitoringInfo;
        // Replaces the job trace writer that base initialization assigned, so process-level
        // tracing goes to the null writer while the monitoring info keeps the job's writer.
        _TraceWriter = TraceWriter.Null;
        monitoringInfo.QueuedTime = DateTime.Now;
        monitoringInfo.Name = Name;
        monitoringInfo.ServerName = Environment.MachineName;

        var chain = DataflowChain.BuildJobChain(monitoringInfo, Job, Job.Id);

        Pipeline = CreatePipeline(chain);
        Pipeline.Initialize();

        Job.AssignParametersAndContext(Document, this);
    }

    protected override void pipeline_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        // Keeps the first error and signals completion instead of raising it, so the close handler
        // below chooses Terminate over Close.
        ErrorInfo ??= e.ErrorInfo;
        RaiseCompleted();
    }

    protected override void pipeline_CloseCompleted(object sender, EventArgs e)
    {
        ReleaseResource();

        // Runs after the process has been closed or terminated.
        EndpointPipeline.Release();
    }

    private void ReleaseResource()
    {
        if (ErrorInfo is null)
        {
            Close();
        }
        else
        {
            Terminate();
        }
    }

    protected override void OnReset()
    {
        base.OnReset();

        Status = JobStatus.Waiting;

        Pipeline?.Reset();
    }

    protected override void OnStart()
    {
        Pipeline.Start();

        Status = JobStatus.Running;
    }

    protected override DataflowPipelineBase CreatePipeline(DataflowChain chain)
    {
        return DataflowPipelineEndpoint.Create(Job, Host, chain);
    }

    public void ProcessRestRequest(ApiRuntimeContext context)
    {
        EndpointPipeline.ProcessRequest(context);
    }

    protected override void OnReInitialize()
    {
        Status = JobStatus.Waiting;
        EndpointPipeline.ReInitialize();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            EndpointPipeline.CloseResource();
        }
        
        base.Dispose(disposing);
    }

    protected override void DeleteTempArchiveFilePath()
    {
    }

    protected override void FlushArchieveBits(Job job)
    {
        // keep archive in memory
    }

    protected override void DetachPipeline()
    {
    }

    public override void SetCancellationToken(CancellationToken cancellationToken)
    {
        base.SetCancellationToken(cancellationToken);

        EndpointPipeline?.SetCancellationToken(cancellationToken);
    }
}
