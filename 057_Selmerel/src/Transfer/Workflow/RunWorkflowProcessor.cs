/*
 * Runs a child workflow as a server job. A new item is created and started as usual, while an item
 * with prior state resumes or reruns the earlier job by its id instead. Under the EtlCloud service
 * type the job is also inserted into a JobQueue before it is started.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
    internal class RunWorkflowProcessor : RunFlowProcessorBase
    {
        public RunWorkflowProcessor(WorkflowRuntimeContext context, WorkflowItemDataStartWorkflowJobBase data)
            : base(context, data)
        {
        }

        protected override ServerJobType JobType => ServerJobType.Workflow;

        protected override FlowDocument LoadDocument(string filePath, IProjectContext repository)
        {
            Context.DocumentContext.UserInfo = Context.Job?.UserInfo;

            return FlowDocument.Load(filePath, FileType.Workflow2, repository, Context.DocumentContext);
        }

        protected override void CreateAndStartJob()
        {
            // A prior job id of 0 counts as no prior run, so the item starts fresh.
            if (Data.PriorState != null && Data.PriorState.JobId != 0)
            {
                var workflowData = (WorkflowItemDataStartWorkflowJobBase)Data;

                if (workflowData.ResumeActionType == ResumeActionType.Resume)
                {
                    // Resume and rerun both take the old job id and this process's id as parent,
                    // and the id the server returns becomes ProcessId, as it does for a new start.
                    ProcessId = _Server.ResumeJob(Data.PriorState.JobId, Context.ProcessId, Context?.DocumentContext?.UserInfo ?? new UserInfo(true));
                }
                else
                {
                    ProcessId = _Server.RerunJob(Data.PriorState.JobId, Context.ProcessId, Context?.DocumentContext?.UserInfo ?? new UserInfo(true));
                }

                return;
            }

            base.CreateAndStartJob();
        }

        protected override long StartJob(Server.Job job)
        {
            if (JaldaLinContext.ProductServiceType == ProductServiceType.EtlCloud)
            {
                // The cast throws InvalidCastException when the host is not a TransferServer; the
                // null check covers only a missing host.
                var server = (TransferServer)Context?.Host;

                if (server is null)
                {
                    throw new InvalidOperationException("Server is not available in the current context.");
                }
                
                var queue = new JobQueue(server);
                queue.InsertJobItem(job, Context?.DocumentContext?.UserInfo ?? new UserInfo(true));
            }
            
            // In both service types the job is then started through the base, whose result becomes
            // ProcessId.
            return base.StartJob(job);
        }
    }
}
