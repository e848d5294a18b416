/*
 * Declares a work item that only passes its context and action to the control-flow base class.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkItemTerminate : WorkItemControlFlow
    {
        public WorkItemTerminate(FlowDocumentContext context, FlowDocumentItemAction task)
            : base(context, task)
        {
        }
    }
}
