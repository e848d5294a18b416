/*
 * Defines a background-task workflow step, configured by a task name and task details text. Its
 * connection type is fixed to CloudFile. A normal run gets a BackgroundTaskProcessor built from
 * this instance. Loop execution gets a processor made by BackgroundTaskImplementationFactory, from
 * the context and this instance.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName(CommonPropertyValues.BACKGROUNDTASK)]
public class WorkflowItemDataRunBackgroundTask : WorkflowItemDataBuiltIn, ICreatesLoopProcessor
{
    /// <inheritdoc cref="IHasSharedExecutionInfo.ConnectionType"/>
    public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.CloudFile;

    /// <inheritdoc cref="BackgroundTaskProcessor.TaskName"/>
    [Parameterize(32)] public string? TaskName { get; set; }

    /// <inheritdoc cref="BackgroundTaskProcessor.TaskDetails"/>
    [Parameterize(33)] public string? TaskInfo { get; set; }

    /// <inheritdoc cref="WorkflowItemAction.CreateTaskProcessor()"/>
    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new BackgroundTaskProcessor(context, this);
    }

    /// <inheritdoc cref="ICreatesLoopProcessor.CreateLoopProcessor"/>
    public IWorkflowLoopProcessor CreateLoopProcessor(WorkflowRuntimeContext context, string name)
    {
        return BackgroundTaskImplementationFactory.CreateLoopProcessor(context, this);
    }
}
