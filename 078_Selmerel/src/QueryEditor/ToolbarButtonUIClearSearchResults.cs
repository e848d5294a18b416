/*
 * Toolbar button for UI automation regression results that clears the search and runs it again.
 * Its nested command's Perform calls back into ClearSearchResults. That method empties the
 * window's search text and the search box, then calls SearchDataflowRegressionResults so the list
 * is searched with empty text. Unlike the plain regression buttons, it has no status filter and no
 * server check: SetEnabled always enables it.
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
    public class ToolbarButtonUIClearSearchResults : UiBarButtonCommand, IToolbarControl
    {
        /// <summary>
        /// Set by the owner, not by the constructor; a null value makes ClearSearchResults throw
        /// into the error box.
        /// </summary>
        public ToolbarUIAutomationSearchTextBox ToolbarUIAutomationSearchTextBox;
        private readonly ToolbarButtonRegressionResultUIClearSearchResults _toolbarButtonUiRegressionResultClearSearchResults;

        public ToolbarButtonUIClearSearchResults(DocumentWindowUiRegressionResultsWpf documentWindowUIRegressionResults)
            : base("UI Automation Regression", "ClearSearchResults", Localizable.Menu.Go, -1)
        {
            _toolbarButtonUiRegressionResultClearSearchResults = new ToolbarButtonRegressionResultUIClearSearchResults(this);
            Text = Localizable.Menu.Go;
            Image = IconManager.GetImage(Localizable.Images.clearSearch);
            ToolTipText                            = Localizable.Menu.ClearSearchResults;
            _documentWindowUIRegressionResults     = documentWindowUIRegressionResults;
            // The wrapper runs the same nested command that Command returns.
            Wrapper.Command                        = _toolbarButtonUiRegressionResultClearSearchResults;
            SetEnabled();
        }

        private DocumentWindowUiRegressionResultsWpf _documentWindowUIRegressionResults { get; }

        public override ICommand Command
        {
            get { return _toolbarButtonUiRegressionResultClearSearchResults; }
            set { throw new NotSupportedException(); }
        }

        public void SetEnabled()
        {
            Enabled = true;
        }

        private void ClearSearchResults()
        {
            try
            {
                // If setting ControlValue raises ControlValueChanged, the text box's handler
                // writes the same empty text to the window, so both end up empty either way.
                _documentWindowUIRegressionResults.SearchText = string.Empty;
                ToolbarUIAutomationSearchTextBox.ControlValue = string.Empty;
                _documentWindowUIRegressionResults.SearchDataflowRegressionResults();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private class ToolbarButtonRegressionResultUIClearSearchResults : RegressionCommandsBase
        {
            private readonly ISelmerelBarButtonCommand _barButtonCommand;

            public ToolbarButtonRegressionResultUIClearSearchResults(ISelmerelBarButtonCommand barButtonCommand)
            {
                _barButtonCommand = barButtonCommand;
            }

            /// <summary>
            /// The as-cast with ?. leaves Perform a no-op when the stored button is of another
            /// type.
            /// </summary>
            protected override void Perform()
            {
                (_barButtonCommand as ToolbarButtonUIClearSearchResults)?.ClearSearchResults();
            }
        }
    }
}
