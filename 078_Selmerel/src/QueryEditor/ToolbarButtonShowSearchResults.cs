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
    /// <summary>
    /// Button that filters the regression results with the search text and status already set in
    /// the window.
    /// </summary>
    public class ToolbarButtonShowSearchResults : UiBarButtonCommand, IToolbarControl
    {
        readonly ToolbarButtonRegressionResultSearchResults _toolbarButtonRegressionResultSearchResults;

        public ToolbarButtonShowSearchResults(DocumentWindowRegressionResultsWpf documentWindowRegressionResults)
            : base("Regression", "ShowSearchResults", Localizable.Menu.Go, -1)
        {
            _toolbarButtonRegressionResultSearchResults = new ToolbarButtonRegressionResultSearchResults(this);
            Text = Localizable.Menu.Go;
            Image = IconManager.GetImage(Localizable.Images.SearchResults);
            ToolTipText = Localizable.Menu.ShowSearchResults;
            _documentWindowRegressionResults = documentWindowRegressionResults;
            Wrapper.Command = _toolbarButtonRegressionResultSearchResults;
            SetEnabled();
        }

        public override ICommand Command
        {
            get { return _toolbarButtonRegressionResultSearchResults; }
            set { throw new NotSupportedException(); }
        }

        public void SetEnabled()
        {
            Enabled = true;
        }

        private DocumentWindowRegressionResultsWpf _documentWindowRegressionResults { get; }

        private void SearchResults()
        {
            try
            {
                _documentWindowRegressionResults.FilterDataflowRegressionResults();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private class ToolbarButtonRegressionResultSearchResults : RegressionCommandsBase
        {
            private readonly ISelmerelBarButtonCommand _barButtonCommand;

            public ToolbarButtonRegressionResultSearchResults(ISelmerelBarButtonCommand barButtonCommand)
            {
                _barButtonCommand = barButtonCommand;
            }

            protected override void Perform()
            {
                ((ToolbarButtonShowSearchResults)_barButtonCommand).SearchResults();
            }
        }
    }
}
