/*
 * Defines an "Or" workflow item that has no output and whose processor finishes at once: starting
 * an ExplicitOrProcessor raises Completed immediately, so the item does nothing but signal
 * completion.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("Or")]
public class WorkflowItemDataExplicitOr : WorkflowItemDataBase
{
    public WorkflowItemDataExplicitOr()
    {
        OutboundType = null;
    }

    public override object CreateOutput(ITaskMonitoringInfo info)
    {
        return null;
    }

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new ExplicitOrProcessor(context, this);
    }
}

internal class ExplicitOrProcessor : TaskProcessorBase
{
    public ExplicitOrProcessor(WorkflowRuntimeContext context, WorkflowItemDataExplicitOr or)
        : base(context, or.Name)
    {
    }

    protected override void StartTask()
    {
        RaiseCompleted();
    }
}
