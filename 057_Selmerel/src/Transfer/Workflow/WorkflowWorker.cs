/*
 * Base hook class for engine and task lifecycle events. Every default lets the engine go on:
 * starting returns true, skipping returns false, and the others do nothing. Subclasses override
 * only the hooks they need.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

internal class WorkflowWorker : WorkflowHelperBase
{
    protected WorkflowWorker(WorkflowEngine context) : base(context)
    {
    }

    public virtual bool EngineStarting() => true;
    public virtual void EngineStarted() { }
    public virtual void EngineVerificationFailed(IEnumerable<VerificationMessage> messages) { }

    public virtual bool ShouldSkipTask(WorkItem item) => false;
    public virtual bool TaskStarting(WorkItem item) => true;
    public virtual void TaskStartFailed(WorkItem item) { }
    public virtual void TaskSkipped(WorkItem item) { }
    public virtual void TaskStarted(WorkItem item) { }
    public virtual void TaskEnded(WorkItem item) { }
}
