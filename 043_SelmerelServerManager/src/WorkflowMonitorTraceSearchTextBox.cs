/*
 * Search box for monitor traces, shared by the search and clear-search commands; endpoint traces
 * get width 250, others width 100.
 */
using Selmerel.Localization;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.ServerManager
{
    public class WorkflowMonitorTraceSearchTextBox : UiBarTextBoxCommand
    {
        public bool ModifiedByRefresh;

        public WorkflowMonitorTraceSearchTextBox(bool IsEndpointTrace) : base("Search", "SearchTrace", Localizable.Menu.Search, -1)
        {
            Category = "Search";
            Text = Localizable.Menu.Search;
            Width = IsEndpointTrace ? 250 : 100;
        }

        public string Value
        {
            get
            {
                // Only trailing whitespace is trimmed, so leading spaces stay part of the search
                // text.
                return this.ControlValue.TrimEnd();
            }
        }

        public void ClearValue()
        {
            ControlValue = string.Empty;
        }
    }
}
