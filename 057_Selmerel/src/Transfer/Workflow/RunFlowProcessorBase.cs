/*
 * Base for job processors whose items carry a flow document; subclasses must say how that document
 * is loaded.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    internal abstract class RunFlowProcessorBase : RunJobProcessorBase
    {
        protected RunFlowProcessorBase(WorkflowRuntimeContext context, WorkflowItemDataStartFlowJobBase data)
            : base(context, data)
        {
        }

        protected abstract FlowDocument LoadDocument(string filePath, IProjectContext repository);
    }
}
