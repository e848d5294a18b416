/*
 * Supplies dataflow pipelines for jobs, reusing a pooled pipeline keyed by the job's resolved UNC
 * path when the job allows it and building a fresh one otherwise. Get either borrows and rebinds a
 * pooled pipeline to the new job or builds a new chain, then applies the setup common to both.
 * Return decides whether a finished pipeline may go back to the pool and passes it to the base
 * class, which resets it and stores it under the path. A pipeline is only reusable between Return
 * and the next Get for the same path.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class DataflowPipelineCache : ProcessCache<DataflowPipelineJob>
    {
        public override DataflowPipelineJob Get(Job job, JobMonitoringInfoBase info, IServerComponentHost host)
        {
            // The cast throws InvalidCastException if the caller passes any other monitoring info
            // type.
            var monitoringInfo = (DataflowMonitoringInfo)info;

            if (!IsCacheable(job))
            {
                // Jobs that fail IsCacheable never touch the pool, so their pipeline is built and
                // configured by CreateNonCachedPipeline instead.
                return CreateNonCachedPipeline(job, monitoringInfo, host);
            }
            
            DataflowPipelineJob pipeline = null;

            if (!string.IsNullOrWhiteSpace(job.FilePathResolved.UncPath))
            {
                // Borrow dequeues one pooled instance for this path, or yields null when none is
                // free.
                pipeline = _cache.Borrow(job.FilePathResolved.UncPath);
            }

            if (pipeline == null)
            {
                // On a miss the chain is built from the monitoring info and job, exactly as for a
                // non-cached pipeline.
                var chain = DataflowChain.BuildJobChain(monitoringInfo, job, job.Id);
                pipeline = new DataflowPipelineJob(job, host, chain);
                // Set job property interpolation source
                pipeline.InitialInterpolatedPropertyValues = job.InitialInterpolatedValues;
            }
            else
            {
                // Update external dependencies
                pipeline.Job = job;
                // A borrowed pipeline still holds the previous job, trace writer and parameter
                // values, so each is replaced here before it runs again.
                pipeline.TraceWriter = job.TraceWriter;
               
                // Update document parameters
                DocumentExtensionsForParameters.ProcessParameters(pipeline.Document, job);
            }
            
            // Common setup
            pipeline.MonitoringInfo = monitoringInfo;
            // The token is taken from the current job on every call, so a reused pipeline is not
            // left tied to the previous job's cancellation source.
            pipeline.SetCancellationToken(job.CancellationTokenSource.Token);
            // Runs after the document is final, including the parameter update on the reuse path,
            // so the monitoring actions match this job's document.
            monitoringInfo.UpdateActions(pipeline.Document);

            if (job.JobOptions.PushdownOption != PushdownOption.LeaveSourceData)
            {
                info.IsPushdown = true;
            }
            
            return pipeline;
        }
        
        private bool IsCacheable(Job job)
        {
            // Don't cache pushdown jobs
            if (job.JobOptions.PushdownOption != PushdownOption.LeaveSourceData)
            {
                // For example, any PushdownOption other than LeaveSourceData makes the job
                // uncacheable.
                return false;
            }
        
            // Don't cache if no file path
            if (string.IsNullOrWhiteSpace(job.FilePathResolved?.UncPath))
            {
                return false;
            }
        
            // Don't cache if using transfer objects instead of file paths
            if (job.TransferObject != null || !string.IsNullOrWhiteSpace(job.TransferObjectXml))
            {
                // A job carrying a TransferObject or non-blank TransferObjectXml is rejected even
                // when it also has a UNC path.
                return false;
            }
        
            return true;
        }
        
        private DataflowPipelineJob CreateNonCachedPipeline(Job job, DataflowMonitoringInfo info, IServerComponentHost host)
        {
            var chain = DataflowChain.BuildJobChain(info, job, job.Id);
            var pipeline = new DataflowPipelineJob(job, host, chain);
            pipeline.MonitoringInfo = info;
            // Unlike the cached path, which only ever sets the flag to true, this assigns
            // IsPushdown both ways.
            info.IsPushdown = job.JobOptions.PushdownOption != PushdownOption.LeaveSourceData;
            pipeline.SetCancellationToken(job.CancellationTokenSource.Token);
            info.UpdateActions(pipeline.Document);
            
            return pipeline;
        }

        public override void Return(DataflowPipelineJob pipeline, Job job)
        {
            // Pipelines that ended with an error are dropped rather than pooled.
            if (pipeline.ErrorInfo != null)
                return;
            
            // A document with any subflow input or output action is never pooled, whatever the
            // outcome of the run.
            if (pipeline.Document.Actions.Any(item => item.ItemData is DataflowItemDataSubflowInput || item.ItemData is DataflowItemDataSubflowOutput))
                return;

            base.Return(pipeline, job);
        }
    }
}
