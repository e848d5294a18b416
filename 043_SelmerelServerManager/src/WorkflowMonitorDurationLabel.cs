/*
 * A toolbar label that shows the monitored job's duration. SetText formats it into the localized
 * template and writes zeros while the duration is TimeSpan.Zero. MonitorControl must be set first,
 * because both properties read through it.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.ServerManager;

internal class WorkflowMonitorDurationLabel: ToolBarLabelCommand, IAllowsSettingText
{
    public FlowMonitorControlWPF MonitorControl { get; set; }

    public WorkflowMonitorDurationLabel() : base("JobStatus", @"JobDuration", @"Job Duration: 00:00:00.000", -1)
    {
    }

    private string _JobDuration => MonitorControl.Monitor.JobDuration.GetDisplayString();

    private bool Visible => MonitorControl.Monitor.JobDuration != TimeSpan.Zero;

    public void SetText()
    {
        // A zero duration shows the fixed zero string instead of its display string.
        Text = string.Format(Localizable.Menu.JobDurationP0, Visible ? _JobDuration : @"00:00:00.000");
    }
}
