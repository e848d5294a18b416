/*
 * Assembles a WorkflowEngine for a job from a workflow graph and its document, plus a dataflow
 * chain built from that same document. It can also hook an optional listener to six engine events.
 * AttachDelegates and DetachDelegates cover the same six events, so a listener attached here can
 * be fully unhooked later.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server
{
    internal static class WorkflowEngineHelper
    {
        public static WorkflowEngine CreateWorkflowEngine(Job job, JobMonitoringInfo monitoringInfo, IEngineListener processor)
        {
            var graphBuilder = new WorkflowChainBuilder(job, job.Id, monitoringInfo);
            // The casts throw if the builder yields another graph or document type; the document
            // is read after Build has run.
            var chain = (WorkflowGraph)graphBuilder.Build();

            var workflowDoc = (WorkflowDocumentBase)graphBuilder.Document;

            var dataFlowBuilder = new DataflowChainBuilder(workflowDoc, job);
            var dataflowChain = dataFlowBuilder.Build();

            // Every dataflow item shares the job's cancellation source, so cancelling the job
            // reaches them; the cast in the foreach throws on an item of another type.
            foreach (DataflowChainItemBase item in dataflowChain.AllItems)
            {
                item.JobCancellationTokenSource = job.CancellationTokenSource;
            }

            var engine = new WorkflowEngine(workflowDoc, chain, dataflowChain, monitoringInfo, job)
            {
                PriorState = job.PriorJobState
            };

            // Without a processor, no events are attached and no parameters or context are
            // assigned.
            if (processor != null)
            {
                AttachDelegates(engine, processor);
                job.AssignParametersAndContext(workflowDoc, processor);
            }

            return engine;
        }

        public static void AttachDelegates(WorkflowEngine engine, IEngineListener processor)
        {
            engine.Terminated += processor.OnEngineTerminated;
            engine.Ended += processor.OnEngineEnded;
            engine.Completed += processor.OnEngineCompleted;
            engine.JobTerminating += processor.OnEngineJobTerminating;
            engine.VerificationFailed += processor.OnEngineVerificationFailed;
            engine.UnhandledException += processor.OnEngineUnhandledException;
        }

        /// <summary>
        /// Removes the same six handlers; to unhook them, pass the same listener instance that was
        /// given to AttachDelegates.
        /// </summary>
        public static void DetachDelegates(WorkflowEngine engine, IEngineListener processor)
        {
            engine.Terminated -= processor.OnEngineTerminated;
            engine.Ended -= processor.OnEngineEnded;
            engine.JobTerminating -= processor.OnEngineJobTerminating;
            engine.Completed -= processor.OnEngineCompleted;
            engine.VerificationFailed -= processor.OnEngineVerificationFailed;
            engine.UnhandledException -= processor.OnEngineUnhandledException;
        }
    }
}
