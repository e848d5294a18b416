/*
 * Pools reusable processors per job file path. ProcessCache gives each subclass its own
 * FileCacheMultipleItems store and a Return that resets a processor and queues it under the job's
 * UNC path. ProcessCacheManager holds one static dataflow cache and one static workflow cache for
 * the whole process and routes Get and Return calls to them by processor type.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

internal abstract class ProcessCache<T> where T : IProcessor
{
    public abstract T Get(Job job, JobMonitoringInfoBase info, IServerComponentHost host);

    public virtual void Return(T pipeline, Job job)
    {
        // Jobs without a UNC path or with any pushdown option other than LeaveSourceData are never
        // pooled.
        if(string.IsNullOrWhiteSpace(job.FilePathResolved.UncPath) || job.JobOptions.PushdownOption != PushdownOption.LeaveSourceData)
            return;
        
        // Reset runs before the processor is queued, so a borrower never receives one still
        // holding the last run's state.
        pipeline.Reset();
        _cache.Return(job.FilePathResolved.UncPath, pipeline);
    }

    public void Clear()
    {
        _cache.Clear();
    }

    protected readonly IFileCacheMultipleItems<T> _cache = new FileCacheMultipleItems<T>();
}

internal static class ProcessCacheManager
{
    private static readonly DataflowPipelineCache _dataflowPipelineCache = new DataflowPipelineCache();
    private static readonly WorkflowEngineCache _workflowEngineCache = new WorkflowEngineCache();

    public static DataflowPipelineJob GetDataflowPipeline(Job job, DataflowMonitoringInfo info, IServerComponentHost host)
    {
        var pipeline = _dataflowPipelineCache.Get(job, info, host);
        
        return pipeline;
    }
    
    public static Workflow.WorkflowEngine GetWorkflowEngine(Job job, JobMonitoringInfo info, IServerComponentHost host)
    {
        var engine = _workflowEngineCache.Get(job, info, host);
        return engine;
    }
    
    public static void Return(IProcessor pipeline, Job job)
    {
        // Checked here as well as in the cache Return, so pushdown jobs skip the type dispatch
        // entirely.
        if (job.JobOptions.PushdownOption != PushdownOption.LeaveSourceData)
            return;
        
        if (pipeline is DataflowPipelineJob dataflowPipelineJob)
        {
            _dataflowPipelineCache.Return(dataflowPipelineJob, job);
        }
        else if (pipeline is Workflow.WorkflowEngine workflowEngine)
        {
            // Processors of any other type fall through both branches and are not pooled.
            _workflowEngineCache.Return(workflowEngine, job);
        }
        
    }
}
