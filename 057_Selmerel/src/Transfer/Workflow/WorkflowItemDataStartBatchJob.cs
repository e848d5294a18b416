/*
 * Workflow item with the template name RunBatch that holds a transfer batch and creates a
 * RunTransferBatchProcessor to run it; the parameterless constructor leaves Batch null.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("RunBatch")]
    public class WorkflowItemDataStartBatchJob : WorkflowItemDataStartJobBase
    {
        public WorkflowItemDataStartBatchJob() { }

        public WorkflowItemDataStartBatchJob(TransferBatch batch)
        {
            Batch = batch;
        }

        public TransferBatch Batch { get; set; }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return new RunTransferBatchProcessor(context, this);
        }
    }
}
