/*
 * Runs a dataflow job in this process through a pipeline object instead of submitting it to the
 * server. StartTask builds the job through RunflowJobCreator, gets a pipeline from
 * ProcessCacheManager, subscribes to its three events and starts it. The pipeline's events and the
 * base class's close and terminate hooks turn into the task's completed or terminated signals.
 * DetachPipelineEventsAndReturn unsubscribes and hands the pipeline back, and it sets Pipeline to
 * null under a lock so that any later path finds nothing left to do.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
    internal class DataflowPipelineRunner : TaskProcessorBase
    {
        private WorkflowRuntimeContext _context;
        private WorkflowItemDataStartDataflowJobBase _data;

        private WorkflowItemDataStartDataflowJobBase Data => _data;

        private DataflowPipelineJob Pipeline { get; set; }

        /// <summary>
        /// Shared with the pipeline: UpdateMonitoringInfo passes it to
        /// Pipeline.UpdateMonitoringInfo and then publishes it again as TaskMonitoringInfo.
        /// </summary>
        private DataflowMonitoringInfo DataflowMonitoringInfo;

        public DataflowPipelineRunner(WorkflowRuntimeContext context, WorkflowItemDataStartDataflowJobBase data)
            : base(context, data.Name)
        {
            _context = context;
            _data = data;
        }

        protected override void StartTask()
        {
            try
            {
                var job = RunflowJobCreator.CreateJob(Context, Data);
                // The dataflow job takes the id of the workflow job that runs it, so its
                // monitoring data is reported under that same id.
                job.Id = Context.Job.Id;
                DataflowMonitoringInfo = new DataflowMonitoringInfo
                {
                    JobOptions = job.JobOptions,
                    Host = _context.Host,
                    IsPushdown = job.JobOptions.PushdownOption != PushdownOption.None,
                    Id = job.Id,
                    TraceWriter = job.TraceWriter
                };

                // Set before the events are wired, because the error handlers write ErrorInfo
                // through TaskMonitoringInfo.
                TaskMonitoringInfo = DataflowMonitoringInfo;

                Pipeline = ProcessCacheManager.GetDataflowPipeline(job, DataflowMonitoringInfo, _context.Host);
                // Handlers are attached before Initialize and Start so events raised during
                // startup reach this runner; DetachPipelineEventsAndReturn is the only place that
                // removes them.
                Pipeline.UnhandledException += OnPipelineOnUnhandledException;
                Pipeline.Completed += OnPipelineCompleted;
                Pipeline.Terminated += OnPipelineTerminated;

                // Needs Pipeline.Document, so it can only run after GetDataflowPipeline; the job's
                // parameters are bound to that document with this runner passed along.
                job.AssignParametersAndContext(Pipeline.Document, this);

                Pipeline.Initialize();
                Pipeline.Start();
            }
            catch (Exception ex)
            {
                // If the failure came before GetDataflowPipeline returned, Pipeline is still null
                // and nothing is terminated; the exception is rethrown either way.
                Pipeline?.Terminate();

                throw;
            }
        }

        /// <summary>
        /// Records the error on both the task and its monitoring info, stops the pipeline and
        /// signals termination with the same error.
        /// </summary>
        private void OnPipelineOnUnhandledException(object sender, UnhandledErrorEventArgs args)
        {
            ErrorInfo = TaskMonitoringInfo.ErrorInfo = args.ErrorInfo;
            Pipeline?.Terminate();
            RaiseTerminated(args.ErrorInfo);
        }

        private void OnPipelineTerminated(object sender, UnhandledErrorEventArgs args)
        {
            ErrorInfo = TaskMonitoringInfo.ErrorInfo = args.ErrorInfo;
            DetachPipelineEventsAndReturn();
            RaiseTerminated(args.ErrorInfo);
        }

        private void OnPipelineCompleted(object o, EventArgs eventArgs)
        {
            DetachPipelineEventsAndReturn();
            Pipeline?.Close();
            RaiseCompleted();
        }

        /// <summary>
        /// Reached from the Completed and Terminated handlers and from OnClose and OnTerminate, so
        /// it can run several times; the lock and the null check let only the first call
        /// unsubscribe and return the pipeline, while every call still forces a monitoring update.
        /// </summary>
        private void DetachPipelineEventsAndReturn()
        {
            lock (this)
            {
                // Runs before the null check so the final state can still be read from the
                // pipeline while it is held.
                UpdateMonitoringInfo(true);

                if (Pipeline == null)
                {
                    return; //We already did that
                }

                Pipeline.UnhandledException -= OnPipelineOnUnhandledException;
                Pipeline.Completed -= OnPipelineCompleted;
                Pipeline.Terminated -= OnPipelineTerminated;

                // The pipeline goes back to ProcessCacheManager together with the workflow's job
                // and is not touched after this, which is why the reference is cleared.
                ProcessCacheManager.Return(Pipeline, Context.Job);
                Pipeline = null;
            }
        }

        public override void UpdateMonitoringInfo(bool forceUpdate = false)
        {
            base.UpdateMonitoringInfo(forceUpdate);
            // After the pipeline is returned this step is skipped, and the last values in
            // DataflowMonitoringInfo are reported unchanged.
            Pipeline?.UpdateMonitoringInfo(DataflowMonitoringInfo);
            TaskMonitoringInfo = DataflowMonitoringInfo;
        }


        protected override void OnClose()
        {
            base.OnClose();
            DetachPipelineEventsAndReturn();
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            // Stops the pipeline while it is still held, then unsubscribes and returns it.
            Pipeline?.Terminate();
            DetachPipelineEventsAndReturn();
        }
    }
}
