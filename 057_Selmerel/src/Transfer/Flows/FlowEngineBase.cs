/*
 * Maps the Processor lifecycle hooks onto engine events. Initialization raises Starting and then
 * runs InitializeEngine. Start runs StartEngine and then raises Started. Termination raises
 * JobTerminating with the current error info. Ended is raised through RaiseEndedEvent, which also
 * calls RaiseCompleted.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Flows;

internal abstract class FlowEngineBase : Processor, IFlowEngine, IProcessor, IDisposable
{
	private bool _EndedEventFired;

	public string FilePath { get; set; }

	public event EventHandler<FlowEngineEventArgs> Starting;

	public event EventHandler<FlowEngineEventArgs> Started;

	public event EventHandler<FlowEngineEventArgs> Ended;

	public event EventHandler<FlowEngineEventArgs> JobTerminating;

	public event EventHandler<FlowEngineEventArgs> VerificationFailed;

	public JobMonitoringInfoBase MonitoringInfo { get; }

	protected FlowEngineBase(JobMonitoringInfoBase monitoringInfo)
	{
		MonitoringInfo = monitoringInfo;
	}

	protected override void OnInitialize()
	{
		RaiseStartingEvent();
		InitializeEngine();
	}

	protected abstract void InitializeEngine();

	protected override void OnStart()
	{
		// Started is raised only if StartEngine returns without throwing.
		StartEngine();
		RaiseStartedEvent();
	}

	public abstract void StartEngine();

	protected override void OnTerminate()
	{
		RaiseTerminating();
	}

	private void RaiseStartingEvent()
	{
		this.Starting?.Invoke(this, new FlowEngineEventArgs());
	}

	private void RaiseStartedEvent()
	{
		this.Started?.Invoke(this, new FlowEngineEventArgs());
	}

	/// <summary>
	/// Ended and completion fire at most once, whether or not a handler is attached.
	/// </summary>
	protected void RaiseEndedEvent()
	{
		if (!_EndedEventFired)
		{
			// The flag is set before any handler runs, so a handler that calls RaiseEndedEvent
			// again returns without firing a second time.
			_EndedEventFired = true;
			RaiseCompleted();
			this.Ended?.Invoke(this, new FlowEngineEventArgs());
		}
	}

	public void RaiseVerificationFailed(VerificationMessageList errors)
	{
		this.VerificationFailed?.Invoke(this, new FlowEngineEventArgs(errors));
	}

	private void RaiseTerminating()
	{
		// Handlers receive base.ErrorInfo as it stands at termination, so they see whatever error
		// the processor has recorded.
		this.JobTerminating?.Invoke(this, new FlowEngineEventArgs
		{
			ErrorInfo = base.ErrorInfo
		});
	}

	public abstract void UpdateMonitoringInfo(bool forceUpdate = false);
}
