/*
 * A server-events toolbar button that clears the event search filters and reloads the list. The
 * outer button's four filter-control properties only forward to the inner command, so whatever the
 * owner assigns is what the inner command resets. When performed, the inner command acts only if
 * some filter is set: search text, a date range other than All, any server names, or a severity
 * other than All. It then clears the search text, resets the text box and the three dropdowns to
 * their first entry, and reapplies the filter once. The button is enabled only while a current
 * server name is known.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ToolbarButtonClearSearchResultsForServerEvents : WPFBarButtonCommand, IToolbarControl
    { 
        private readonly ToolbarButtonClearResults _toolbarButtonClearResults;
        /// <summary>
        /// These properties store nothing themselves; each one reads and writes the matching
        /// property of the inner command.
        /// </summary>
        public ToolBarButtonDateRangeCombo ToolBarButtonDateRangeCombo
        {
            get => _toolbarButtonClearResults.ToolBarButtonDateRangeCombo;
            set => _toolbarButtonClearResults.ToolBarButtonDateRangeCombo = value;
        }
        public ToolBarButtonServersForServerEventsCombo ToolBarButtonServersForServerEventsCombo
        {
            get => _toolbarButtonClearResults.ToolBarButtonServersForServerEventsCombo;
            set => _toolbarButtonClearResults.ToolBarButtonServersForServerEventsCombo = value;
        }
        public ToolBarButtonSeverityCombo ToolBarButtonSeverityCombo
        {
            get => _toolbarButtonClearResults.ToolBarButtonSeverityCombo;
            set => _toolbarButtonClearResults.ToolBarButtonSeverityCombo = value;
        }
        public ToolbarSearchTextBoxForServerEvents ToolbarSearchTextBoxForServerEvents
        {
            get => _toolbarButtonClearResults.ToolbarSearchTextBoxForServerEvents;
            set => _toolbarButtonClearResults.ToolbarSearchTextBoxForServerEvents = value;
        }
        #region Constructor

        public ToolbarButtonClearSearchResultsForServerEvents(ServerEventsListControlWPF serverEventsListControl) : base("ServerLog", "ClearSearch", Localizable.Menu.Go)
        {
            // The inner command is created first so the forwarding properties have a target, and
            // it receives the events list control directly.
            _toolbarButtonClearResults = new ToolbarButtonClearResults(this)
            {ServerEventsListControl = serverEventsListControl};

            // Category and Text differ from the base constructor's arguments: Servers replaces
            // ServerLog, and the clear-search text replaces Go.
            Category = "Servers";
            Text = Localizable.Menu.ClearSearchResults;
            Image = IconManager.GetImage(Localizable.Images.clearSearch);
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.ClearSearchResults;
            ServerEventsListControl = serverEventsListControl;
        }

        #endregion
        private ServerEventsListControlWPF ServerEventsListControl { get; }
        public override ICommand Command
        {
            get
            {
                return _toolbarButtonClearResults;
            }
            // Command cannot be replaced; setting it throws NotSupportedException.
            set => throw new NotSupportedException();
        }

        public override void SetEnabled()
        {
            Enabled = !IsServerDown();
        }
        protected bool IsServerDown()
        {
            // This is the same null-chain test as in the job-list clear button: any missing link,
            // or a null name, means the server is down.
            if (JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null)
            {
                return true;
            }
            return false;
        }

        private class ToolbarButtonClearResults : ServerCommandBase
        {
            private readonly ISelmerelBarButtonCommand _barButtonCommand;
            public ToolBarButtonDateRangeCombo ToolBarButtonDateRangeCombo { get; set; }
            public ServerEventsListControlWPF ServerEventsListControl { get; set; }
            public ToolBarButtonServersForServerEventsCombo ToolBarButtonServersForServerEventsCombo { get; set; }
            public ToolBarButtonSeverityCombo ToolBarButtonSeverityCombo { get; set; }
            public ToolbarSearchTextBoxForServerEvents ToolbarSearchTextBoxForServerEvents { get; set; }

            public ToolbarButtonClearResults(ISelmerelBarButtonCommand barButtonCommand)
            {
                _barButtonCommand = barButtonCommand;
                IsAsync = true;
            }
            protected override async Task PerformAsync()
            {
                try
                {
                    // If nothing is filtered, the command returns without touching any control or
                    // reloading. For example, empty search text, an All range, no servers and All
                    // severity skip all the work.
                    if (!string.IsNullOrEmpty(ServerEventsListControl.ServerEventFilter.SearchText)
                        || ServerEventsListControl.ServerEventFilter.DataRange != DateRangeType.All
                        || ServerEventsListControl.ServerEventFilter.ServerNames.Count > 0
                        || ServerEventsListControl.ServerEventFilter.Severity != ServerEventSeverity.All)
                    {
                        // Only SearchText is cleared on the filter object here; the other filter
                        // values are not assigned directly, and only their dropdowns are set to
                        // index 0.
                        ServerEventsListControl.ServerEventFilter.SearchText = string.Empty;

                        // The text box is notified only when it still holds text, so an
                        // already-empty box raises no change.
                        if (ToolbarSearchTextBoxForServerEvents.GetTextBoxControlValue() != string.Empty)
                            ToolbarSearchTextBoxForServerEvents.RaiseTextChanged(string.Empty);

                        ToolBarButtonDateRangeCombo.SelectedIndex = 0;
                        ToolBarButtonServersForServerEventsCombo.SelectedIndex = 0;
                        ToolBarButtonSeverityCombo.SelectedIndex = 0;

                        // The filter is reapplied once, after every control has been reset.
                        await ServerEventsListControl.ApplyFilterAsync(true);
                    }
                }
                catch (Exception ex)
                {
                    // Failures, including errors from a list control or toolbar control that was
                    // never assigned, go to HandleServerException.
                    HandleServerException(ex);
                }
            }
        }

       
    }
}
