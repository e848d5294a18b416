/*
 * Runs a transfer item as a server job of type Transfer; starting, polling and termination are
 * inherited from RunJobProcessorBase.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow
{
    internal class RunTransferProcessor : RunJobProcessorBase
    {
        public RunTransferProcessor(WorkflowRuntimeContext context, WorkflowItemDataStartTransferJob data)
            : base(context, data)
        {
        }

        protected override ServerJobType JobType => ServerJobType.Transfer;
    }
}
