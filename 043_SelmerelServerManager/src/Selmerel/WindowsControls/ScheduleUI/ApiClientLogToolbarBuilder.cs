/*
 * Fills a toolbar for the API client log list with command buttons, labels, filter combos, a
 * search box and search and clear buttons, each bound to the one list control given to the
 * constructor. BuildApiLogListToolbar adds the links in a fixed order that sets their position on
 * the bar. Five commands are built by reflection from their types; the filter controls are built
 * directly. The clear button is built last because it takes the exact combo and search box
 * instances made earlier, and the bar manager is then set on the toolbar.
 */
using System;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.ServerManager;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public class ApiClientLogToolbarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// The list control that every command and filter control is bound to; it is stored as
        /// given, with no null check.
        /// </summary>
        private readonly ApiClientLogListControlWPF _apiClientLogListControl;

        public ApiClientLogToolbarBuilder(ApiClientLogListControlWPF control)
        {
            _apiClientLogListControl = control;
        }

        public void BuildApiLogListToolbar(ISelmerelToolBar toolBar)
        {
            // Read once and passed to each command link, then assigned to the toolbar in
            // AddClearFiltersButton.
            var barManager = IdeManager.BarManager;

            AddApiLogMenuLink(toolBar.CommandLinks, typeof(ApiClientLogCommandScrollToTop),
                _apiClientLogListControl, false, barManager);

            AddApiLogMenuLink(toolBar.CommandLinks,
                typeof(ApiClientLogCommandPauseRefresh), _apiClientLogListControl, false, barManager);

            AddApiLogMenuLink(toolBar.CommandLinks,
                typeof(ApiClientLogCommandRefresh),
                _apiClientLogListControl, false, barManager);

            AddApiLogMenuLink(toolBar.CommandLinks,
                typeof(ApiClientLogCommandScrollToBottom), _apiClientLogListControl, false, barManager);


            // Export is the only command added with beginAGroup true, which starts a new group
            // after the four scroll, pause and refresh commands.
            AddApiLogMenuLink(toolBar.CommandLinks,
                typeof(ApiClientLogCommandExportLogs), _apiClientLogListControl, true, barManager);

            // The label sets BeginAGroup itself, so the filter controls form their own group.
            AddDisplayLogsLabel(toolBar.CommandLinks);
            // The returned combo is kept so the clear button can be linked to this same instance.
            var incomingOutgoingLogsCombo = AddIncomingOutgoingLogsCombo(toolBar.CommandLinks);

            AddDateRangeLabel(toolBar);
            var dateRangeCombo = AddDateRangeCombo(toolBar);

            AddSearchLabel(toolBar);
            var searchBox = AddSearchBox(toolBar);

            AddSearchButton(toolBar);

            // Must run after the combos and search box exist, since it receives those instances
            // rather than creating new ones.
            AddClearFiltersButton(toolBar, barManager, dateRangeCombo, incomingOutgoingLogsCombo, searchBox);
        }

        private void AddClearFiltersButton(ISelmerelToolBar toolBar, ISelmerelBarManager barManager,
            ToolBarButtonDateRangeComboForApiClientLog dateRangeCombo,
            ToolBarButtonLogTypeComboForApiClientLog incomingOutgoingLogsCombo,
            ToolbarSearchTextBoxForApiClientLog searchBox)
        {
            var clearButton = GetClearButton(dateRangeCombo, incomingOutgoingLogsCombo, searchBox);
            AddLink(toolBar.CommandLinks, clearButton.CreateCommandLink());
            // The toolbar's BarManager is assigned only here, after all links have been added.
            toolBar.BarManager = barManager;
        }

        private ToolbarButtonClearSearchResultsForApiClientLog GetClearButton(
            ToolBarButtonDateRangeComboForApiClientLog dateRangeCombo,
            ToolBarButtonLogTypeComboForApiClientLog incomingOutgoingLogsCombo,
            ToolbarSearchTextBoxForApiClientLog searchBox)
        {
            // The initializer hands the clear button the three filter controls so it can reach
            // them later.
            var clearButton = new ToolbarButtonClearSearchResultsForApiClientLog(_apiClientLogListControl)
            {
                ToolbarSearchTextBoxForApiClientLog = searchBox,
                ToolBarButtonLogTypeCombo = incomingOutgoingLogsCombo,

                toolBarButtonDateRangeCombo = dateRangeCombo,
            };
            return clearButton;
        }

        private void AddSearchButton(ISelmerelToolBar toolBar)
        {
            var showAppliedFilters = new ToolbarButtonShowSearchResultsForApiClientLog(_apiClientLogListControl);
            AddLink(toolBar.CommandLinks, showAppliedFilters.CreateCommandLink());
        }

        private ToolbarSearchTextBoxForApiClientLog AddSearchBox(ISelmerelToolBar toolBar)
        {
            var searchTextBox = new ToolbarSearchTextBoxForApiClientLog(_apiClientLogListControl);
            // The width is set before CreateCommandLink is called.
            searchTextBox.Width = 200;
            AddLink(toolBar.CommandLinks, searchTextBox.CreateCommandLink());
            return searchTextBox;
        }

        private void AddSearchLabel(ISelmerelToolBar toolBar)
        {
            var lblSearch = new ToolbarSearchLabel();
            AddLink(toolBar.CommandLinks, lblSearch.CreateCommandLink());
        }

        private ToolBarButtonDateRangeComboForApiClientLog AddDateRangeCombo(ISelmerelToolBar toolBar)
        {
            var dateRangeCombo = new ToolBarButtonDateRangeComboForApiClientLog(_apiClientLogListControl);
            AddLink(toolBar.CommandLinks, dateRangeCombo.CreateCommandLink());
            return dateRangeCombo;
        }

        private ToolBarButtonLogTypeComboForApiClientLog AddIncomingOutgoingLogsCombo(
            ISelmerelBarCommandLinkCollection commandLinks)
        {
            var incomingOutgoingLogsCombo = new ToolBarButtonLogTypeComboForApiClientLog(_apiClientLogListControl);
            // Added straight to the collection rather than through AddLink, unlike the date range
            // combo and search box.
            commandLinks.Add(incomingOutgoingLogsCombo.CreateCommandLink());
            return incomingOutgoingLogsCombo;
        }

        private void AddDateRangeLabel(ISelmerelToolBar toolBar)
        {
            var lblDateRange = new ToolbarDateRangeLabel();
            AddLink(toolBar.CommandLinks, lblDateRange.CreateCommandLink());
        }

        private void AddDisplayLogsLabel(ISelmerelBarCommandLinkCollection commandLinks)
        {
            var label = (new DisplayLogTypeLabel()).CreateCommandLink();
            // Marking the label as a group start separates the filter section from the commands
            // before it.
            label.BeginAGroup = true;
            commandLinks.Add(label);
        }

        private void AddApiLogMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type,
            ApiClientLogListControlWPF apiClientLogListControl, bool beginAGroup, ISelmerelBarManager barManager)
        {
            // The type must derive from ApiClientLogCommandBase and have a public parameterless
            // constructor, or Activator or the cast throws.
            var command = CreateCommand(type);
            // The control is assigned after construction because the command is created with no
            // arguments.
            command.ApiClientLogListControl = apiClientLogListControl;
            AddLink(commandLinks, command, beginAGroup, barManager);
        }

        private ApiClientLogCommandBase CreateCommand(Type type)
        {
            return (ApiClientLogCommandBase)Activator.CreateInstance(type)!;
        }
    }
}
