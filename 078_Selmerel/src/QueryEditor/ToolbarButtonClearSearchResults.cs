/*
 * Regression toolbar button that clears the search and the status filter of a regression results
 * window. A click runs a nested Regression command whose Perform calls back into
 * ClearSearchResults. That method empties the window's search text, resets the filter combo,
 * empties the search box, and then reruns the window's filtering. The two public fields are not
 * set by the constructor; if either is left null, a click ends in the error box.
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
    public class ToolbarButtonClearSearchResults: UiBarButtonCommand, IToolbarControl
    {
        public ToolBarButtonRegressionResultStatusFilter ToolBarButtonRegressionResultStatusFilter;
        public ToolbarSearchTextBox ToolbarSearchTextBox;
        readonly ToolbarButtonRegressionResultClearSearchResults _toolbarButtonRegressionResultClearSearchResults;
        private DocumentWindowRegressionResultsWpf DocumentWindowRegressionResult { get; set; }

        public ToolbarButtonClearSearchResults(DocumentWindowRegressionResultsWpf window)
            : base("Regression", Localizable.Menu.ClearSearchResults, Localizable.Menu.ClearSearchResults, -1)
        {
            _toolbarButtonRegressionResultClearSearchResults = new ToolbarButtonRegressionResultClearSearchResults(this);
            Image = IconManager.GetImage(Localizable.Images.clearSearch);
            ToolTipEnabled            = true;
            ToolTipText               = Localizable.Menu.ClearSearchResults;
            DocumentWindowRegressionResult = window;
            // The wrapper gets the same nested command instance that Command returns, so a click
            // and the property reach the same Perform.
            Wrapper.Command                = _toolbarButtonRegressionResultClearSearchResults;
            SetEnabled();
        }
        public override ICommand Command
        {
            get { return _toolbarButtonRegressionResultClearSearchResults; }
            set { throw new NotSupportedException(); }
        }

        private class ToolbarButtonRegressionResultClearSearchResults : RegressionCommandsBase
        {
            private readonly ISelmerelBarButtonCommand _barButtonCommand;

            public ToolbarButtonRegressionResultClearSearchResults(ISelmerelBarButtonCommand barButtonCommand)
            {
                _barButtonCommand = barButtonCommand;
            }

            /// <summary>
            /// The as-cast with ?. makes this a no-op when the stored button is not a
            /// ToolbarButtonClearSearchResults.
            /// </summary>
            protected override void Perform()
            {
                (_barButtonCommand as ToolbarButtonClearSearchResults)?.ClearSearchResults();
            }
        }

        private void ClearSearchResults()
        {
            try
            {
                DocumentWindowRegressionResult.SearchText = string.Empty;
                // Reset sets its guard flag, so the combo's own selection handler does not run
                // during this clear.
                ToolBarButtonRegressionResultStatusFilter.Reset();
                ToolbarSearchTextBox.ControlValue = string.Empty;
                DocumentWindowRegressionResult.FilterDataflowRegressionResults();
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
        /// The button counts the server as down when the client has no current server name; a null
        /// anywhere along the chain counts the same way.
        /// </summary>
        private bool IsServerDown()
        {
            return JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
        }
    }
}
