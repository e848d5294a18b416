/*
 * Fills the endpoint trace toolbar with first-page, pause, last-page and clear-trace commands. It
 * then adds a severity label and combo, a search label, a search text box, a search command and a
 * clear-search command. A single filter-grid command is shared by the two page commands and
 * clear-search. A single search text box is shared by the combo, the search command and
 * clear-search. Every command is given the same monitor control. The showStopCommand parameter is
 * not read here.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.ServerManager;
internal class EndpointTraceToolbarBuilder : FlowMonitorToolbarBuilder
{
    public EndpointTraceToolbarBuilder(FlowMonitorControlWPF monitorControl) : base(monitorControl)
    {
    }

    public override void Build(ISelmerelBarCommandLinkCollection commandLinks, Selmerel.UserInterface.Interfaces.ISelmerelBarManager barManager, bool showStopCommand = true)
    {
        // This command is not linked to the toolbar itself; it is only handed to the page commands
        // and the clear-search command.
        var commandFilterTraceGrid = new WorkflowMonitorCommandFilterTraceGrid();
        commandFilterTraceGrid.MonitorControl = _MonitorControl;

        var commandGoToFirstPage = new WorkflowMonitorCommandGoToFirstPage(commandFilterTraceGrid);
        commandGoToFirstPage.MonitorControl = _MonitorControl;
        AddLink(commandLinks, commandGoToFirstPage, true, barManager);

        var commandGoPause = new WorkflowMonitorCommandPause();
        commandGoPause.MonitorControl = _MonitorControl;
        AddLink(commandLinks, commandGoPause, false, barManager);

        var commandGoToLastPage = new WorkflowMonitorCommandGoToLastPage(commandFilterTraceGrid);
        commandGoToLastPage.MonitorControl = _MonitorControl;
        AddLink(commandLinks, commandGoToLastPage, false, barManager);

        var commandClearTrace = new WorkflowMonitorCommandClearTrace();
        commandClearTrace.MonitorControl = _MonitorControl;
        AddLink(commandLinks, commandClearTrace, false, barManager);

        // Created early because the combo, the search command and clear-search all take it. It is
        // linked only after the search label.
        var searchTextBox = new WorkflowMonitorTraceSearchTextBox(true);

        var labelSeverity = new ToolbarTraceSeverityLabel();
        AddLink(commandLinks, labelSeverity.CreateCommandLink(), true);

        var comboBox = new EndpointTraceMonitorSeverityCombo(searchTextBox);
        // Must precede any user selection, because the combo's Monitor property is reached through
        // this control.
        comboBox.SetMonitor(_MonitorControl);
        AddLink(commandLinks, comboBox.CreateCommandLink());

        var labelSearchTrace = new ToolbarSearchTraceLabel();
        AddLink(commandLinks, labelSearchTrace.CreateCommandLink());

        AddLink(commandLinks, searchTextBox.CreateCommandLink(), false);

        var commandSearchTraceGrid = new WorkflowMonitorCommandSearchTraceGrid(searchTextBox, isEndPointMonitor: true);
        commandSearchTraceGrid.MonitorControl = _MonitorControl;
        AddLink(commandLinks, commandSearchTraceGrid, false, barManager);

        // Clear-search receives the shared text box, filter command and combo.
        var commandClearSearch = new EndpointTraceCommandClearSearch(searchTextBox, commandFilterTraceGrid, comboBox);
        commandClearSearch.MonitorControl = _MonitorControl;
        AddLink(commandLinks, commandClearSearch, false, barManager);
    }
}
