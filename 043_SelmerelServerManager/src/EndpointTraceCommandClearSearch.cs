/*
 * Clears every search restriction on the endpoint trace monitor. The monitor's own filter is
 * cleared first and awaited. Then the search box, the trace grid filter and the severity combo are
 * reset, each control's ModifiedByRefresh flag being set true around its reset and false again
 * afterwards. The monitor is marked unfiltered last.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    internal class EndpointTraceCommandClearSearch : WorkflowMonitorCommandBase
    {
        private readonly WorkflowMonitorCommandFilterTraceGrid _FilterTraceGrid;
        private readonly WorkflowMonitorTraceSearchTextBox _SearchTextBox;
        private readonly EndpointTraceMonitorSeverityCombo _SeverityComboBox;

        public EndpointTraceCommandClearSearch(WorkflowMonitorTraceSearchTextBox searchTextBox,
            WorkflowMonitorCommandFilterTraceGrid filterTraceGrid, EndpointTraceMonitorSeverityCombo serevity)
        {
            Category = "Search";
            Descriptor = Localizable.Commands.WorkflowMonitorCommandClearFilters;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.clearSearch);
            _SearchTextBox = searchTextBox;
            _FilterTraceGrid = filterTraceGrid;
            _SeverityComboBox = serevity;
            // Marks the command as asynchronous; its work is done in PerformAsync.
            IsAsync = true;
        }


        /// <summary>
        /// The command is available only while a filter is applied and the current view is
        /// supported, so it is disabled when there is nothing to clear.
        /// </summary>
        public override bool Enabled => MonitorControl.Monitor.IsFilterApplied && IsSupportedView;

        protected override async Task PerformAsync()
        {
            await MonitorControl.Monitor.ClearFilter();

            _SearchTextBox.ModifiedByRefresh = true;
            _SearchTextBox.ClearValue();
            _SearchTextBox.ModifiedByRefresh = false;

            _FilterTraceGrid.ClearFilter();

            _SeverityComboBox._ModifiedByRefresh = true;
            // Selects the first severity entry while the combo's refresh flag is raised.
            _SeverityComboBox.SelectedIndex = 0;
            _SeverityComboBox._ModifiedByRefresh = false;

            // Resetting IsFilterApplied last makes Enabled false only after every control has been
            // reset.
            MonitorControl.Monitor.IsFilterApplied = false;
        }
    }
}
