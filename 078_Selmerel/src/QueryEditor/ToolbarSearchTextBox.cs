using System;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Search box of the regression results toolbar: each change of its text is copied to the
    /// window's SearchText; the search runs when the show button is pressed.
    /// </summary>
    public class ToolbarSearchTextBox : UiBarTextBoxCommand
    {
        private readonly DocumentWindowRegressionResultsWpf _documentWindowRegressionResults;

        public ToolbarSearchTextBox(DocumentWindowRegressionResultsWpf documentWindowRegressionResults)
            : base("Regression", "SearchRegressionResults", Localizable.Menu.RegressionResultSearch)
        {
            _documentWindowRegressionResults = documentWindowRegressionResults;
            ControlValueChanged += ToolbarSearchTextBox_ControlValueChanged;
        }

        private void ToolbarSearchTextBox_ControlValueChanged(object sender, EventArgs e)
        {
            try
            {
                _documentWindowRegressionResults.SearchText = ControlValue;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
