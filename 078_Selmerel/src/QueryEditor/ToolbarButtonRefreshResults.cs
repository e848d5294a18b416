/*
 * Regression toolbar button that clears the search and status filter of a regression results
 * window and then reloads its results. Its nested Regression command's Perform casts the stored
 * button back to this type and calls RefreshResults. The filter combo and search box are public
 * fields that the constructor does not set; if either is left null, a click ends in the error box.
 */
using System;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.ServerManager;

namespace Selmerel.QueryEditor
{
    public class ToolbarButtonRefreshResults : UiBarButtonCommand, IToolbarControl
    {
        public ToolBarButtonRegressionResultStatusFilter ToolBarButtonRegressionResultStatusFilter;
        public ToolbarSearchTextBox                      ToolbarSearchTextBox;
        private readonly ToolbarButtonRefreshRegressionResults _toolbarButtonRefreshRegressionResults;

        public ToolbarButtonRefreshResults(DocumentWindowRegressionResultsWpf window)
            : base("Regression", "RefreshRegressionResults", Localizable.Menu.Refresh, -1)
        {
            _toolbarButtonRefreshRegressionResults = new ToolbarButtonRefreshRegressionResults(this);

            Image                                  = IconManager.GetImage(Localizable.Images.Refresh16);
            ToolTipEnabled                         = true;
            ToolTipText                            = Localizable.Menu.Refresh;
            DocumentWindowRegressionResults        = window;
            // The wrapper and Command share the one nested command created above.
            Wrapper.Command                        = _toolbarButtonRefreshRegressionResults;
            SetEnabled();
        }

        public override ICommand Command
        {
            get { return _toolbarButtonRefreshRegressionResults; }
            // Command is fixed at construction; assigning it throws.
            set { throw new NotSupportedException(); }
        }

        private class ToolbarButtonRefreshRegressionResults : RegressionCommandsBase
        {
            private readonly ISelmerelBarButtonCommand _barButtonCommand;

            public ToolbarButtonRefreshRegressionResults(ISelmerelBarButtonCommand barButtonCommand)
            {
                _barButtonCommand = barButtonCommand;
            }

            /// <summary>
            /// Direct cast, unlike the as-cast in the clear button: a stored button of another type
            /// throws InvalidCastException.
            /// </summary>
            protected override void Perform()
            {
                ((ToolbarButtonRefreshResults)_barButtonCommand).RefreshResults();
            }
        }

        private DocumentWindowRegressionResultsWpf DocumentWindowRegressionResults { get; }

        private void RefreshResults()
        {
            try
            {
                // Search state is cleared in the window, the combo and the text box before
                // RefreshRegressionResults, so the reload starts with no search text or status
                // filter set.
                DocumentWindowRegressionResults.SearchText = string.Empty;
                ToolBarButtonRegressionResultStatusFilter.Reset();
                ToolbarSearchTextBox.ControlValue = string.Empty;
                DocumentWindowRegressionResults.RefreshRegressionResults();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        public void SetEnabled()
        {
            Enabled = !IsServerDown();
        }

        /// <summary>
        /// Same server check as the other regression buttons: with no current server name, the
        /// button is disabled.
        /// </summary>
        private bool IsServerDown()
        {
            return JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
        }
    }
}
