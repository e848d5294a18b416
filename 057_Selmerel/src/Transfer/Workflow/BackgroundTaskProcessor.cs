/*
 * Adapts an IBackgroundTaskImp to the workflow task lifecycle. The implementation is either
 * injected or created on first start by the factory from the item's Name. StartTask attaches the
 * event handlers, then calls Initialize, Start and StartTask in that order. RaiseCompleted
 * refreshes monitoring info before disposing the implementation, so results are read while it is
 * still alive.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

// ReSharper disable once CheckNamespace
namespace Selmerel.Transfer.Workflow;

public class BackgroundTaskProcessor : TaskProcessorBase
{
    private readonly IFlowItemData _Data;
    private IBackgroundTaskImp _imp;

    public BackgroundTaskProcessor(WorkflowRuntimeContext context, WorkflowItemDataRunBackgroundTask data) 
        : base(context, data.Name)
    {
        _Data = data;
        TaskMonitoringInfo = new TaskMonitoringInfo();
    }

    public BackgroundTaskProcessor(WorkflowRuntimeContext context, IFlowItemData data, IBackgroundTaskImp imp) 
        : base(context, data.Name)
    {
        _Data = data;
        TaskMonitoringInfo = new TaskMonitoringInfo();
        _imp = imp;
    }

    public string TaskName { get; set; }

    protected override void StartTask()
    {
        if (_imp == null)
        {
            // Uses _Data.Name, not the TaskName property; the data must be
            // WorkflowItemDataRunBackgroundTask or the cast throws.
            _imp = BackgroundTaskImplementationFactory.Create(_Data.Name, Context, (WorkflowItemDataRunBackgroundTask)_Data);
        }

        // Handlers are attached before the implementation starts, so events it raises during
        // startup are forwarded.
        _imp.UnhandledException += (_, args) => RaiseUnhandledException(args);
        _imp.Completed += (_, _) => RaiseCompleted();
        _imp.Initialize();
        _imp.Start();
        _imp.StartTask();
        // Completion is raised here after StartTask returns, as well as whenever the
        // implementation raises Completed.
        RaiseCompleted();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _imp?.Dispose();
        }

        base.Dispose(disposing);
    }

    public override void UpdateMonitoringInfo(bool forceUpdate = false)
    {
        TaskMonitoringInfo info = (TaskMonitoringInfo)TaskMonitoringInfo;

        // Result XML is only taken once the status shows the task has run; otherwise an
        // implementation with its own monitoring info updates it.
        if (_imp is IBackgroundTaskImpWithResult withResult && info.Status.HasRun())
        {
            info.TaskResult = withResult.GetTaskResultXml();
        }
        else if (_imp is IBackGroundTaskImpWithMonitoringInfo withMonitoring)
        {
            withMonitoring.UpdateMonitoringInfo();
        }
    }

    protected override void RaiseCompleted()
    {
        UpdateMonitoringInfo();
        _imp?.Dispose();
        base.RaiseCompleted();
    }

    protected override void OnTerminate()
    {
        base.OnTerminate();
        // The base termination runs first, then the implementation is told to stop.
        _imp?.Terminate();
    }
}
