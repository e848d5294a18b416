/*
 * Base for workflow processors that run a single task. Starting marks the monitoring info as
 * started, raises Started, then calls the subclass's StartTask. Completing marks the monitoring
 * info ended before the base completion runs. The constructor creates a TaskMonitoringInfo named
 * after the processor, and the casts in OnStart and RaiseCompleted rely on the property still
 * holding that concrete type.
 */
using Selmerel.Core;
using System;
using System.Diagnostics;

namespace Selmerel.Transfer.Workflow;

[DebuggerDisplay("{GetType().Name} {Name}")]
public abstract class TaskProcessorBase : ProcessorBase, ITaskProcessor, IProcessor, IDisposable
{
    protected abstract void StartTask();

    private ITaskMonitoringInfo _taskMonitoringInfo;

    public event EventHandler<EventArgs> Started;

    protected TaskProcessorBase(IFlowRuntimeContext context, string name) : base(name)
    {
        Context = context;

        TaskMonitoringInfo = new TaskMonitoringInfo
        {
            Name = name,
            TraceWriter = context.TraceWriter
        };
    }

    private void RaiseStartedEvent()
    {
        Started?.Invoke(this, EventArgs.Empty);
    }

    protected override void RaiseCompleted()
    {
        ((TaskMonitoringInfo)TaskMonitoringInfo).Ended();
        base.RaiseCompleted();
    }

    public virtual void UpdateMonitoringInfo(bool forceUpdate = false)
    {
    }

    public ITaskMonitoringInfo TaskMonitoringInfo
    {
        get => _taskMonitoringInfo;
        set
        {
            _taskMonitoringInfo = value;
            if (value != null)
            {
                // Any replacement gets the context's trace writer, so Context must be set first,
                // as the constructor does.
                _taskMonitoringInfo.TraceWriter = Context.TraceWriter;
            }
        }
    }

    /// <summary>
    /// Reports Unknown when no monitoring info is set.
    /// </summary>
    public virtual JobStatus Status => TaskMonitoringInfo?.Status ?? JobStatus.Unknown;

    protected override void OnStart()
    {
        ((TaskMonitoringInfo)TaskMonitoringInfo).Started();
        RaiseStartedEvent();
        StartTask();
    }
}
