/*
 * Rule that fails on an apply-changes TriggerRulesObject whenever the grid it was given has fewer
 * than three items. Any other value always validates.
 */
using static Selmerel.Localization.Localizable;
using System.Globalization;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Atl
{
    public class TwoRowsSelectedValidationRule : ValidationRule
    {
        private DataGrid LayoutGrid = new DataGrid();
        private string ErrorMessage = string.Empty;

        public TwoRowsSelectedValidationRule(DataGrid grid, string errorMessage = "")
        {
            LayoutGrid = grid;
            ErrorMessage = !string.IsNullOrWhiteSpace(errorMessage) ? errorMessage : Messages.ErrorColumnNameRequired.Text;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var rule = value as TriggerRulesObject;

            // For example, 2 items fail and 3 pass. The message defaults to the
            // column-name-required text when no errorMessage is given.
            if (rule != null && rule.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count < 3)
            {
                return new ValidationResult(false, ErrorMessage);
            }

            return ValidationResult.ValidResult;
        }
    }
}
