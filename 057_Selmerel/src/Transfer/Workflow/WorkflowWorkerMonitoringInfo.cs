/*
 * Keeps the engine's monitoring record current by calling Engine.UpdateMonitoringInfo for an item
 * when it starts, fails to start, or ends.
 */
namespace Selmerel.Transfer.Workflow;

internal class WorkflowWorkerMonitoringInfo : WorkflowWorker
{
    public WorkflowWorkerMonitoringInfo(WorkflowEngine context) : base(context)
    {
    }

    public override void TaskEnded(WorkItem item)
    {
        Engine.UpdateMonitoringInfo(item);
    }

    public override void TaskStarted(WorkItem item)
    {
        Engine.UpdateMonitoringInfo(item);
    }

    public override void TaskStartFailed(WorkItem item)
    {
        Engine.UpdateMonitoringInfo(item);
    }
}
