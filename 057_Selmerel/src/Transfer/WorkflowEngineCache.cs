/*
 * Provides workflow engines for jobs, borrowing a pooled engine by the job's UNC path when the job
 * uses no pushdown and creating one otherwise. A borrowed engine is rebound to the new job and
 * monitoring info, and job parameters are applied to the engine's document on both paths. Return
 * is overridden with an empty body, so engines passed to it are neither reset nor stored.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

internal class WorkflowEngineCache : ProcessCache<Workflow.WorkflowEngine>
{
    public override Workflow.WorkflowEngine Get(Job job, JobMonitoringInfoBase info, IServerComponentHost host)
    {
        Workflow.WorkflowEngine engine = null;
        
        if (!string.IsNullOrWhiteSpace(job.FilePathResolved.UncPath) && job.JobOptions.PushdownOption == PushdownOption.LeaveSourceData)
        {
            engine = _cache.Borrow(job.FilePathResolved.UncPath);
        }

        if (engine == null)
        {
            // The cast throws InvalidCastException if the info passed in is not a
            // JobMonitoringInfo.
            engine = WorkflowEngineHelper.CreateWorkflowEngine(job, (JobMonitoringInfo)info, null);
        }
        else
        {
            engine.MonitoringInfo = (JobMonitoringInfo)info;
            engine.Job = job;
        }
        
        // Applied after both branches, so new and reused engines alike get this job's parameter
        // values.
        job.ApplyJobParametersToDocument(engine.Document);

        if (job.JobOptions.PushdownOption != PushdownOption.LeaveSourceData)
        {
            info.IsPushdown = true;
        }
        
        return engine;
    }

    /// <summary>
    /// The empty body replaces the base Return, so this cache never adds engines to its store.
    /// </summary>
    public override void Return(Workflow.WorkflowEngine pipeline, Job job)
    {
    }
}
