/*
 * Runs a data dump item as a server job of type Dataflow; creating, starting, polling and
 * terminating it all come from RunJobProcessorBase.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
    internal class RunDataDumpDataflowProcessor : RunJobProcessorBase
    {
        public RunDataDumpDataflowProcessor(WorkflowRuntimeContext context, WorkflowItemDataDataDump data)
            : base(context, data)
        {
        }

        protected override ServerJobType JobType => ServerJobType.Dataflow;
    }
}
