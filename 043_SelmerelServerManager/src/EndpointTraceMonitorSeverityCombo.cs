/*
 * A toolbar drop-down that lists the TraceSeverity names and filters the endpoint trace by the
 * chosen one. A selection first clears the search box. For Unknown it then clears the filter; for
 * any other severity it applies a filter with empty search text. In both cases it sets the
 * monitor's IsFilterApplied to match. _ModifiedByRefresh suppresses the handler while the
 * selection is set from code. SetMonitor must run before a user selection, because Monitor is
 * reached through the monitor control it sets.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;
public class EndpointTraceMonitorSeverityCombo : UiBarComboBoxCommand
{
    /// <summary>
    /// While true, SelectedIndexChanged returns at once, leaving the search box, the filter and the
    /// monitor untouched.
    /// </summary>
    public bool _ModifiedByRefresh;
    private readonly WorkflowMonitorTraceSearchTextBox _SearchTextBox;
    private readonly ToolbarSeverityComboBox _toolbarSeverityCombo;

    public EndpointTraceMonitorSeverityCombo(WorkflowMonitorTraceSearchTextBox searchTextBox):base("EndpointTrace", "SeverityCombo", Localizable.Menu.Severity)
    {
        _toolbarSeverityCombo = new ToolbarSeverityComboBox(this);
        Category = "Views";
        Text = Selmerel.Localization.Localizable.Menu.Severity;
        Style = UserInterface.Enums.SelmerelBarComboBoxCommandStyle.DropDownList;
        SelectedIndexChanged += EndpointTraceMonitorSeverityCombo_SelectedIndexChanged;
        ToolTipEnabled = true;
        ToolTipText = Selmerel.Localization.Localizable.Menu.Severity;
        _SearchTextBox = searchTextBox;
        FillCombo();
    }

    private EndpointTraceMonitor Monitor => _toolbarSeverityCombo.MonitorControl.Monitor as EndpointTraceMonitor;

    public void SetMonitor(FlowMonitorControlWPF monitor)
    {
        _toolbarSeverityCombo.MonitorControl = monitor;
    }

    private async void EndpointTraceMonitorSeverityCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            if (_ModifiedByRefresh)
                return;
            // The search box's flag is raised around ClearValue, the same pattern this class uses
            // with _ModifiedByRefresh.
            _SearchTextBox.ModifiedByRefresh = true;
            _SearchTextBox.ClearValue();
            _SearchTextBox.ModifiedByRefresh = false;
            if (SelectedItem == null)
                return;
            var selectedItem = SelectedItem.ToString();
            if (string.IsNullOrWhiteSpace(selectedItem))
                return;

            var severity = (TraceSeverity) EnumProcessor.Parse(typeof(TraceSeverity), selectedItem);
            // Unknown acts as the no-filter choice: the filter is cleared first and the flag reset
            // after.
            if (severity == TraceSeverity.Unknown)
            {
                await Monitor.ClearFilter();
                Monitor.IsFilterApplied = false;
                return;
            }

            // EndpointTraceControl.ClearTrace reads this flag to decide whether MaxTraceId is
            // reset.
            Monitor.IsFilterApplied = true;
            await Monitor.ApplyFilter(string.Empty, severity);

        }
        catch (ServerException ex)
        {
            // The handler is async void, so ServerException from the filter calls is handled and
            // shown here.
            InfoBoxWPF.ShowError(ex);
        }
    }

    private void FillCombo()
    {
        var values = EnumProcessor.GetNames(typeof(TraceSeverity)).ToArray();
        foreach (var value in values)
        {
            Items.Add(value);
        }

        // Setting index 0 raises SelectedIndexChanged. The flag stops that handler from clearing
        // the search box and reaching Monitor, which is not set until SetMonitor is called.
        _ModifiedByRefresh = true;
        SelectedIndex = 0;
        _ModifiedByRefresh = false;
    }
}
