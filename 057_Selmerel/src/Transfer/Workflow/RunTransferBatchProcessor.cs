using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    internal class RunTransferBatchProcessor : RunJobProcessorBase
    {
        public RunTransferBatchProcessor(WorkflowRuntimeContext context, WorkflowItemDataStartBatchJob data)
            : base(context, data)
        {
        }

        /// <summary>
        /// Sets the job type to TransferBatch, and everything else comes from the base class.
        /// </summary>
        protected override ServerJobType JobType => ServerJobType.TransferBatch;
    }
}
