/*
 * Builds the monitor toolbar from the IDE bar manager and supplies one trace view. The trace
 * view's sub-process link clicks are re-raised as this control's own SubProcessLinkClicked event.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.DataContracts;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
	public class MonitorControl : FlowMonitorControlWPF, IJobMonitoringControl
	{
		protected override void BuildToolbar()
		{
			var barManager = IdeManager.Instance.BarManager;

			var builder = new FlowMonitorToolbarBuilder(this);

			builder.Build(
				ToolBarWorkflowMonitor.CommandLinks,
				barManager,	// type ISelmerelBarManager
				false);

			// attach the monitor toolbar to the control
			ToolBarWorkflowMonitor.BarManager = barManager;
		}

		internal override IJobMonitoringControl[] BuildViews()
		{
			var traceControl = new FlowTraceControlWPF();
			traceControl.SubProcessLinkClicked += View_SubProcessLinkClicked;
			return new IJobMonitoringControl[]
					{
						traceControl
					};
		}

		public event EventHandler<MonitorEventArgs> SubProcessLinkClicked;

		protected virtual void OnSubProcessLinkClicked(MonitorEventArgs e)
		{
			SubProcessLinkClicked?.Invoke(this, e);
		}

		/// <summary>
		/// Re-raising through OnSubProcessLinkClicked makes this control, not the inner trace view,
		/// the sender that subscribers see.
		/// </summary>
		private void View_SubProcessLinkClicked(object sender, MonitorEventArgs e)
		{
			OnSubProcessLinkClicked(e);
		}
	}
}
