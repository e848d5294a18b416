/*
 * Base for actions that run as their own loop: CreateTaskProcessor returns whatever
 * CreateLoopProcessor builds for the action's Name, and the action role is set to
 * SelfContainedLoop.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.DataModel;

namespace Selmerel.Transfer.Workflow;

public abstract class WorkflowItemDataTaskLoop : WorkflowItemDataDataModelTaskBase, ICreatesLoopProcessor
{
    public abstract IWorkflowLoopProcessor CreateLoopProcessor(WorkflowRuntimeContext context, string name);

    /// <summary>
    /// The loop processor is the task processor of the action.
    /// </summary>
    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context) => CreateLoopProcessor(context, Name);

    protected WorkflowItemDataTaskLoop()
    {
        ActionRole = FlowActionRole.SelfContainedLoop;
    }

    public override bool IsActionRoleAllowed(FlowActionRole role)
    {
        // Only SelfContainedLoop is accepted; any other role returns false.
        return role == FlowActionRole.SelfContainedLoop;
    }
}
