/*
 * A toolbar label that reflects the monitored job's status through a localized descriptor. Each
 * SetText call reads the status from the monitor control and skips statuses outside the visible
 * set and repeats of the last status it handled. Otherwise it picks the descriptor, pushes its
 * tooltip to the toolbar button, and refreshes the toolbar when no transfer is running.
 * MonitorControl must be set before SetText, because reading the status dereferences it.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

internal class WorkflowMonitorCompletedJobStatus: ToolBarLabelCommand, IAllowsSettingText
{
    public FlowMonitorControlWPF MonitorControl { get; set; }
    
    public WorkflowMonitorCompletedJobStatus() : base("JobStatus", @"Status", Localizable.Commands.WorkflowMonitorSubmittedJobStatus.MenuItemText, -1)
    {
    }
    
    private JobStatus _JobStatus => MonitorControl.Monitor.JobStatus;
    /// <summary>
    /// Holds the status from the last SetText call that got past both checks; it starts at the
    /// enum's default value.
    /// </summary>
    private JobStatus _PreviousJobStatus;
    private bool Visible => IsVisible();

    public LocalizableCommand Descriptor { get; private set; }

    /// <summary>
    /// True for exactly the ten statuses that the switch in SetText maps, so every visible status
    /// gets a descriptor there.
    /// </summary>
    private bool IsVisible()
    {
        switch (_JobStatus)
        {
            case JobStatus.Paused:
            case JobStatus.Queued:
            case JobStatus.Running:
            case JobStatus.Completed:
            case JobStatus.Terminating:
            case JobStatus.AbortedByUser:
            case JobStatus.TerminatedDueToError:
            case JobStatus.Hibernated:
            case JobStatus.TerminatedServerShutdown:
            case JobStatus.JobExpired:
                return true;
            default:
                return false;
        }
    }

    public void SetText()
    {
        if (!Visible)
            return;

        // Repeats are skipped, so the toolbar update and refresh run once per status change.
        if (_PreviousJobStatus == _JobStatus)
            return;

        var image = IconManager.MissingIconImage;
        switch (_JobStatus)
        {
            case JobStatus.Paused:
                Descriptor = Localizable.Commands.WorkflowMonitorPausedJobStatus;
                break;

            case JobStatus.Completed:
                Descriptor = Localizable.Commands.WorkflowMonitorCompletedJobStatus;
                break;

            case JobStatus.TerminatedDueToError:
                Descriptor = Localizable.Commands.WorkflowMonitorErroredJobStatus;
                break;

            case JobStatus.Queued:
                Descriptor = Localizable.Commands.WorkflowMonitorQueuedJobStatus;
                break;

            case JobStatus.AbortedByUser:
                Descriptor = Localizable.Commands.WorkflowMonitorTerminatedJobStatus;
                break;

            case JobStatus.TerminatedServerShutdown:
                Descriptor = Localizable.Commands.WorkflowMonitorTerminatedServerShutdownJobStatus;
                break;

            case JobStatus.Running:
                Descriptor = Localizable.Commands.WorkflowMonitorRunningJobStatus;
                break;

            case JobStatus.Hibernated:
                Descriptor = Localizable.Commands.WorkflowMonitorHibernatedJobStatus;
                break;

            case JobStatus.JobExpired:
                Descriptor = Localizable.Commands.WorkflowMonitorExpiredJobStatus;
                break;

            case JobStatus.Terminating:
                Descriptor = Localizable.Commands.WorkflowMonitorTerminatingJob;
                break;
        }

        if (MonitorControl != null)
        {
            // The button is found by FullName, and only the descriptor's tooltip text is passed,
            // with null as the second argument.
            MonitorControl.UpdateToolbarCommandButton(FullName, null, Descriptor.TooltipText);
            // The toolbar is refreshed only while no transfer is running.
            if (!MonitorControl.Monitor.IsTransferRunning)
                MonitorControl.RefreshToolbar();
        }

        // Recorded only after a visible status is processed. Example: for Running, then a status
        // outside the visible set, then Running again, the second Running is skipped because the
        // stored status is still Running.
        _PreviousJobStatus = _JobStatus;
    }
}
