using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

/// <summary>
/// A composite worker that passes each event on to the inner workers in list order.
/// </summary>
class WorkflowWorkers : WorkflowWorker
{
    private readonly List<WorkflowWorker> Workers = new();

    public WorkflowWorkers(WorkflowEngine context)
        : base(context)
    {
        // Order matters: parameters are resolved before verification, and resume state comes last
        // in EngineStarting, after the verifier has run.
        Workers.Add(new WorkflowWorkerMapper(context));
        Workers.Add(new WorkflowWorkerParameterResolver(context));
        Workers.Add(new WorkflowWorkerVerifier(context));
        Workers.Add(new WorkflowWorkerTraceWriter(context));
        Workers.Add(new WorkflowWorkerMonitoringInfo(context));
        Workers.Add(new WorkflowWorkerResumeState(context));
    }
        
    public override void ProcessMessage(WorkflowMessage message)
    {
        base.ProcessMessage(message);
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        // Exceptions from the inner workers are raised again from the composite, so one handler
        // sees all of them.
        Workers.ForEach(item => item.UnhandledException += (_, args) => RaiseUnhandledException(args));
        Workers.ForEach(item => item.Initialize());
    }

    protected override void OnTerminate()
    {
        Workers.ForEach(item => item.Terminate());
        base.OnTerminate();
    }

    protected override void OnClose()
    {

        Workers.ForEach(item => item.Close());
        base.OnClose();
    }

    public override bool TaskStarting(WorkItem item)
    {
        // All stops at the first false, so workers later in the list, such as the trace writer,
        // never see a task that was rejected.
        return Workers.All(worker => worker.TaskStarting(item));
    }

    public override void TaskEnded(WorkItem item)
    {
        Workers.ForEach(worker => worker.TaskEnded(item));
    }

    public override void EngineStarted()
    {
        Workers.ForEach(worker => worker.EngineStarted());
    }

    public override void TaskStarted(WorkItem item)
    {
        Workers.ForEach(worker => worker.TaskStarted(item));
    }

    public override bool ShouldSkipTask(WorkItem item)
    {
        // Any stops at the first true, so the workers after it are not asked about that task.
        return Workers.Any(worker => worker.ShouldSkipTask(item));
    }

    public override bool EngineStarting()
    {
        // A failed verification stops the chain before ResumeState can apply resume info or run
        // options.
        return Workers.All(worker => worker.EngineStarting());
    }

    public override void EngineVerificationFailed(IEnumerable<VerificationMessage> messages)
    {
        Workers.ForEach(worker => worker.EngineVerificationFailed(messages));
    }

    public override void TaskStartFailed(WorkItem item)
    {
        Workers.ForEach(worker => worker.TaskStartFailed(item));
    }
}
