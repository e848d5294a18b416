using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Stops the monitored job on the server.
    /// </summary>
    class WorkflowMonitorCommandStop : WorkflowMonitorCommandBase
    {
        public WorkflowMonitorCommandStop()
        {
            Category = "Workflow";
            Descriptor = Localizable.Commands.WorkflowMonitorCommandStop;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Stop16);
            IsAsync = true;
        }

        public override bool Enabled => MonitorControl.Monitor?.IsTransferRunning ?? false;

        protected override async Task PerformAsync()
        {
            await MonitorControl.Monitor.StopTransferAsync();
        }
    }

    /// <summary>
    /// Toggles a filter of the trace grid that keeps only the error lines.
    /// </summary>
    class WorkflowMonitorCommandFilterTraceGrid : WorkflowMonitorCommandBase
    {
        private bool _IsFiltered;

        public WorkflowMonitorCommandFilterTraceGrid()
        {
            Category = "Search";
            Descriptor = Localizable.Commands.WorkflowMonitorCommandFilterTraceGrid;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Filter16);
            IsCheckable = true;
            IsAsync = true;
        }

        public override bool Enabled => MonitorControl.Monitor != null && IsSupportedView;

        public override bool Checked => _IsFiltered;

        public void ClearFilter()
        {
            _IsFiltered = false;
        }

        protected override async Task PerformAsync()
        {
            if (_IsFiltered)
            {
                await MonitorControl.Monitor.ClearFilter();
                MonitorControl.Monitor.IsFilterApplied = false;
                _IsFiltered = false;
                return;
            }

            MonitorControl.Monitor.IsFilterApplied = true;
            _IsFiltered = true;
            await MonitorControl.Monitor.ApplyFilter(string.Empty, TraceSeverity.Error);
        }
    }

    /// <summary>
    /// Base of the paging commands: a filter in force is cleared before the page is shown.
    /// </summary>
    abstract class WorkflowMonitorCommandPageBase : WorkflowMonitorCommandBase
    {
        private readonly WorkflowMonitorCommandFilterTraceGrid _FilterTraceGrid;

        protected WorkflowMonitorCommandPageBase(WorkflowMonitorCommandFilterTraceGrid filterTraceGrid)
        {
            Category = "Workflow";
            _FilterTraceGrid = filterTraceGrid;
            IsAsync = true;
        }

        public override bool Enabled => MonitorControl.Monitor != null && IsSupportedView;

        protected async Task ClearFilterAsync()
        {
            if (!MonitorControl.Monitor.IsFilterApplied)
            {
                return;
            }

            await MonitorControl.Monitor.ClearFilter();
            MonitorControl.Monitor.IsFilterApplied = false;
            _FilterTraceGrid.ClearFilter();
        }
    }

    class WorkflowMonitorCommandGoToFirstPage : WorkflowMonitorCommandPageBase
    {
        public WorkflowMonitorCommandGoToFirstPage(WorkflowMonitorCommandFilterTraceGrid filterTraceGrid) : base(filterTraceGrid)
        {
            Descriptor = Localizable.Commands.WorkflowMonitorCommandGoToFirstPage;
            MenuImage = ToolbarImage = IconManager.GetImage("Previous16");
        }

        protected override async Task PerformAsync()
        {
            await ClearFilterAsync();
            await MonitorControl.Monitor.ScrollToTop();
        }
    }

    class WorkflowMonitorCommandGoToLastPage : WorkflowMonitorCommandPageBase
    {
        public WorkflowMonitorCommandGoToLastPage(WorkflowMonitorCommandFilterTraceGrid filterTraceGrid) : base(filterTraceGrid)
        {
            Descriptor = Localizable.Commands.WorkflowMonitorCommandGoToLastPage;
            MenuImage = ToolbarImage = IconManager.GetImage("Next16");
        }

        protected override async Task PerformAsync()
        {
            await ClearFilterAsync();
            await MonitorControl.Monitor.ScrollToBottom();
        }
    }

    class WorkflowMonitorCommandRefreshTrace : WorkflowMonitorCommandBase
    {
        public WorkflowMonitorCommandRefreshTrace()
        {
            Category = "Workflow";
            Descriptor = Localizable.Commands.WorkflowMonitorCommandRefreshTrace;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
            IsAsync = true;
        }

        public override bool Enabled => MonitorControl.Monitor is { IsFilterApplied: false } && IsSupportedView;

        protected override async Task PerformAsync()
        {
            await MonitorControl.Monitor.RefreshTrace();
        }
    }

    class WorkflowMonitorCommandClearTrace : WorkflowMonitorCommandBase
    {
        public WorkflowMonitorCommandClearTrace()
        {
            Category = "Workflow";
            Descriptor = Localizable.Commands.WorkflowMonitorCommandClearTrace;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ClearTrace);
        }

        public override bool Enabled => MonitorControl.Monitor != null && IsSupportedView;

        protected override void Perform()
        {
            MonitorControl.Monitor.ClearTrace();
        }
    }

    /// <summary>
    /// Filters the trace by the text of the search box.
    /// </summary>
    class WorkflowMonitorCommandSearchTraceGrid : WorkflowMonitorCommandBase
    {
        private readonly WorkflowMonitorTraceSearchTextBox _SearchTextBox;

        public WorkflowMonitorCommandSearchTraceGrid(WorkflowMonitorTraceSearchTextBox searchTextBox, bool isEndPointMonitor)
        {
            Category = isEndPointMonitor ? "EndpointTrace" : "Search";
            Descriptor = Localizable.Commands.WorkflowMonitorCommandSearchTraceGrid;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Search);
            _SearchTextBox = searchTextBox;
            IsAsync = true;
        }

        public override bool Enabled => MonitorControl.Monitor != null && IsSupportedView;

        protected override async Task PerformAsync()
        {
            if (string.IsNullOrEmpty(_SearchTextBox.Value))
            {
                return;
            }

            MonitorControl.Monitor.IsFilterApplied = true;
            await MonitorControl.Monitor.ApplyFilter(_SearchTextBox.Value);
        }
    }

    class WorkflowMonitorCommandClearSearch : WorkflowMonitorCommandBase
    {
        private readonly WorkflowMonitorTraceSearchTextBox _SearchTextBox;
        private readonly WorkflowMonitorCommandFilterTraceGrid _FilterTraceGrid;

        public WorkflowMonitorCommandClearSearch(WorkflowMonitorTraceSearchTextBox searchTextBox, WorkflowMonitorCommandFilterTraceGrid filterTraceGrid)
        {
            Category = "Search";
            Descriptor = Localizable.Commands.WorkflowMonitorCommandClearSearch;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.clearSearch);
            _SearchTextBox = searchTextBox;
            _FilterTraceGrid = filterTraceGrid;
            IsAsync = true;
        }

        public override bool Enabled => MonitorControl.Monitor is { IsFilterApplied: true } && IsSupportedView;

        protected override async Task PerformAsync()
        {
            await MonitorControl.Monitor.ClearFilter();

            _SearchTextBox.ModifiedByRefresh = true;
            _SearchTextBox.ClearValue();
            _SearchTextBox.ModifiedByRefresh = false;

            _FilterTraceGrid.ClearFilter();
            MonitorControl.Monitor.IsFilterApplied = false;
        }
    }
}
