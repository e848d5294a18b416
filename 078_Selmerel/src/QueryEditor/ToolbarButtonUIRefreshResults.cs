/*
 * Refresh button for UI automation regression results that clears the search and reloads results
 * from a fixed folder on disk. Its nested command's Perform casts back to this button and calls
 * RefreshResults. That method empties the window's search text and the search box, then calls
 * LoadTestResultsDirectory. The search box field is set by the owner, and SetEnabled always
 * enables the button.
 */
using System;
using System.IO;
using Selmerel.QueryEditor;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class ToolbarButtonUIRefreshResults : UiBarButtonCommand, IToolbarControl
    {
        public ToolbarUIAutomationSearchTextBox ToolbarUIAutomationSearchTextBox;
        private readonly ToolbarButtonUIRefreshRegressionResults _toolbarButtonRefreshUIRegressionResults;

        public ToolbarButtonUIRefreshResults(DocumentWindowUiRegressionResultsWpf documentWindowUIRegressionResults)
            : base("Regression", "RefreshRegressionResults", Localizable.Menu.Refresh, -1)
        {
            _toolbarButtonRefreshUIRegressionResults = new ToolbarButtonUIRefreshRegressionResults(this);

            Text                                     = Localizable.Menu.Refresh;
            Image                                    = IconManager.GetImage(Localizable.Images.Refresh16);
            ToolTipEnabled                           = true;
            ToolTipText                              = Localizable.Menu.Refresh;
            _documentWindowUIRegressionResults       = documentWindowUIRegressionResults;
            // The wrapper and Command use the same nested command instance.
            Wrapper.Command                          = _toolbarButtonRefreshUIRegressionResults;
            SetEnabled();
        }

        public override ICommand Command
        {
            get { return _toolbarButtonRefreshUIRegressionResults; }
            set { throw new NotSupportedException(); }
        }

        private DocumentWindowUiRegressionResultsWpf _documentWindowUIRegressionResults { get; }

        private void RefreshResults()
        {
            try
            {
                // Search text is cleared before loading, so the window holds no leftover search
                // when the new results arrive.
                _documentWindowUIRegressionResults.SearchText = string.Empty;
                ToolbarUIAutomationSearchTextBox.ControlValue = string.Empty;
                LoadTestResultsDirectory();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        public void SetEnabled()
        {
            Enabled = true;
        }

        /// <summary>
        /// Results load only when the folder exists; if it is missing, the refresh returns quietly
        /// with the search already cleared and the old results left in place.
        /// </summary>
        private void LoadTestResultsDirectory()
        {
            // The path is fixed in code, ends with a backslash, and is passed unchanged to the
            // window.
            const string uiTestResultsDirectory = @"C:\temp\UITestResults\";

            if (!Directory.Exists(uiTestResultsDirectory))
                return;

            _documentWindowUIRegressionResults.LoadResultsFromDirectory(uiTestResultsDirectory);
        }

        private class ToolbarButtonUIRefreshRegressionResults : RegressionCommandsBase
        {
            private readonly ISelmerelBarButtonCommand _barButtonCommand;

            public ToolbarButtonUIRefreshRegressionResults(ISelmerelBarButtonCommand barButtonCommand)
            {
                _barButtonCommand = barButtonCommand;
            }

            /// <summary>
            /// Direct cast: the stored button must be a ToolbarButtonUIRefreshResults, or this
            /// throws InvalidCastException.
            /// </summary>
            protected override void Perform()
            {
                ((ToolbarButtonUIRefreshResults)_barButtonCommand).RefreshResults();
            }
        }
    }
}
