/*
 * A toolbar command that runs a search on a schedule file control. Clicking the button calls
 * Search directly and routes any exception to the shared server-exception handler. The Command
 * property exposes a nested command object that performs the same search. The button is turned off
 * when no current server with a name is known.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.EventHandlers;
using System;
using System.Threading.Tasks;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public sealed class SchedulerCommandShowSearchResults : WPFBarButtonCommand, IToolbarControl
    {
        #region Private Fields

        private readonly ToolbarButtonSchedulerSearchResults _toolbarButtonJobSearchResults;

        #endregion

        #region ctor

        public SchedulerCommandShowSearchResults(ScheduleFileControlWPF scheduleFileControl)
            : base("Views", "Show", Localizable.Menu.Show)
        {
            // The nested command is built with this button and the file control, and it is what
            // the Command property returns.
            _toolbarButtonJobSearchResults =
                new ToolbarButtonSchedulerSearchResults(this, scheduleFileControl);

            ScheduleFileControl = scheduleFileControl;

            Category = "Views";
            // Replaces the text passed to the base constructor; the button shows the Go caption,
            // and the longer description appears as its tooltip.
            Text = Localizable.Menu.Go;
            Image = IconManager.GetImage("SearchResults");
            Click += ToolbarButtonSearch_Click;

            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.ShowSearchResults;
        }

        private ScheduleFileControlWPF ScheduleFileControl { get; }

        #endregion

        #region Overrides

        public override ICommand Command
        {
            get => _toolbarButtonJobSearchResults;
            // The command is fixed at construction, and assigning another one throws
            // NotSupportedException.
            set => throw new NotSupportedException();
        }

        public override void SetEnabled()
        {
            // Can only turn the button off: it stays enabled only when it already was enabled and
            // a server name is available.
            Enabled = Enabled && !IsServerDown();
        }

        #endregion
        private bool IsServerDown()
        {
            // A missing link anywhere in the chain from client to server name counts as the server
            // being down.
            return Core.JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
        }

        #region Toolbar Action

        private class ToolbarButtonSchedulerSearchResults : SchedulerCommandBase
        {
            private readonly ISelmerelBarButtonCommand _barButtonCommand;
            private readonly ScheduleFileControlWPF _scheduleFileControl;

            public ToolbarButtonSchedulerSearchResults()
            {
                Descriptor = Localizable.Commands.CommandSearch;
                // The command is flagged asynchronous in both constructors.
                IsAsync = true;
            }

            public ToolbarButtonSchedulerSearchResults(ISelmerelBarButtonCommand barButtonCommand,
                ScheduleFileControlWPF scheduleFileControl)
            {
                _barButtonCommand = barButtonCommand;
                Descriptor = Localizable.Commands.CommandSearch;
                _scheduleFileControl = scheduleFileControl;
                IsAsync = true;
            }

            /// <summary>
            /// Awaits the same search that the click handler runs.
            /// </summary>
            protected override async Task PerformAsync()
            {
                await _scheduleFileControl.Search();
            }
        }

        /// <summary>
        /// The handler is async void, so it catches search failures here and hands them to
        /// HandleServerException instead of letting them escape the event.
        /// </summary>
        private async void ToolbarButtonSearch_Click(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            try
            {
                await ScheduleFileControl.Search();
            }
            catch (Exception ex)
            {
                SchedulerCommandBase.HandleServerException(ex);
            }
        }

        #endregion
    }
}
