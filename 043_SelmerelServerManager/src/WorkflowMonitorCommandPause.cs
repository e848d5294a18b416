/*
 * Checkable command that pauses or resumes the live trace feed of the monitor control's Monitor.
 * After each click it swaps its tooltip to describe the next action.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    class WorkflowMonitorCommandPause : WorkflowMonitorCommandBase
    {
        public WorkflowMonitorCommandPause()
        {
            Category = "Workflow";
            Descriptor = Localizable.Commands.WorkflowMonitorCommandPause;
			var img = IconManager.GetImage("PauseTrace16");
			MenuImage = img;
            IsCheckable = true;
			ToolbarImage = img;

		}

	public override bool Checked
	{
		get {
                // A missing Monitor yields null, which ?? turns into false, so control falls
                // through to the paused check, which is also false.
                if (!MonitorControl.Monitor?.IsTransferRunning ?? false)
                {
                    return false;
                }

                return MonitorControl.Monitor?.IsMonitoringPaused() ?? false;

            }
    }

	public override bool Enabled
	{
                    get {
                // Enabled only when a Monitor exists with no filter applied, a transfer is running
                // and the last view is supported; a null Monitor makes this comparison false.
                if (MonitorControl.Monitor?.IsFilterApplied == false)
                {
                    if (MonitorControl.Monitor?.IsTransferRunning ?? false)
                    {
                        return IsSupportedView;
                    }
                }

                return false;
            }
    }

	protected override void Perform()
	{
                if (!MonitorControl.Monitor.IsMonitoringPaused())
                {
                    MonitorControl.Monitor.PauseMonitoring();
                    TooltipText = "Resume active job trace feed";
                }
                else
                {
                    MonitorControl.Monitor.ResumeMonitoring();
                    TooltipText = "Pause Active Job Trace Feed";

                }
            }
}
}
