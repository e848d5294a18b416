/*
 * Go button on the UI automation regression toolbar that runs the window's search with its current
 * text. A click goes through a nested command whose Perform casts back to this button and calls
 * SearchResults. SearchResults calls SearchDataflowRegressionResults and shows any exception in an
 * error box. The button is always enabled and does not change the search text itself.
 */
using System;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class ToolbarButtonUIShowSearchResults : UiBarButtonCommand, IToolbarControl
    {
        /// <summary>
        /// Nested command created in the constructor, handed to the wrapper and returned by
        /// Command; it is never replaced.
        /// </summary>
        readonly ToolbarButtonUIRegressionResultSearchResults _toolbarButtonRegressionResultSearchResults;

        public ToolbarButtonUIShowSearchResults(DocumentWindowUiRegressionResultsWpf documentWindowUIRegressionResults)
            : base("UI Automation Regression", "ShowSearchResults", Localizable.Menu.Go, -1)
        {
            _toolbarButtonRegressionResultSearchResults = new ToolbarButtonUIRegressionResultSearchResults(this);
            Text = Localizable.Menu.Go;
            Image = IconManager.GetImage(Localizable.Images.SearchResults);
            ToolTipText                            = Localizable.Menu.ShowSearchResults;
            _documentWindowUIRegressionResults     = documentWindowUIRegressionResults;
            Wrapper.Command                        = _toolbarButtonRegressionResultSearchResults;
            SetEnabled();
        }

        public override ICommand Command
        {
            get { return _toolbarButtonRegressionResultSearchResults; }
            // Command cannot be reassigned; the setter throws.
            set { throw new NotSupportedException(); }
        }

        public void SetEnabled()
        {
            Enabled = true;
        }

        private DocumentWindowUiRegressionResultsWpf _documentWindowUIRegressionResults { get; }

        private void SearchResults()
        {
            try
            {
                // The search uses the window's SearchText, which the UI automation search box
                // updates on each change of its value.
                _documentWindowUIRegressionResults.SearchDataflowRegressionResults();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private class ToolbarButtonUIRegressionResultSearchResults : RegressionCommandsBase
        {
            private readonly ISelmerelBarButtonCommand _barButtonCommand;

            public ToolbarButtonUIRegressionResultSearchResults(ISelmerelBarButtonCommand barButtonCommand)
            {
                _barButtonCommand = barButtonCommand;
            }

            /// <summary>
            /// Direct cast; a stored button of another type throws InvalidCastException.
            /// </summary>
            protected override void Perform()
            {
                ((ToolbarButtonUIShowSearchResults)_barButtonCommand).SearchResults();
            }
        }
    }
}
