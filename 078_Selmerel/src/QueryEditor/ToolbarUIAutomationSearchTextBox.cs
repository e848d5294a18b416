/*
 * Text box on the UI automation regression toolbar, 200 wide, that copies its value into the
 * window's SearchText on each change. It does not run the search itself; the Go button does that
 * by calling SearchDataflowRegressionResults.
 */
using System;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class ToolbarUIAutomationSearchTextBox : UiBarTextBoxCommand
    {
        public ToolbarUIAutomationSearchTextBox(DocumentWindowUiRegressionResultsWpf documentWindowUIRegressionResults)
            : base("UI Automation Regression", "SearchRegressionResults", Localizable.Menu.RegressionResultSearch)
        {
            _documentWindowUIRegressionResults  = documentWindowUIRegressionResults;
            ControlValueChanged                 += ToolbarSearchTextBox_ControlValueChanged;
            Width = 200;
        }

        private DocumentWindowUiRegressionResultsWpf _documentWindowUIRegressionResults { get; set; }

        private void ToolbarSearchTextBox_ControlValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Errors from the window's setter are shown in an error box instead of escaping
                // the change event.
                _documentWindowUIRegressionResults.SearchText = base.ControlValue;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
