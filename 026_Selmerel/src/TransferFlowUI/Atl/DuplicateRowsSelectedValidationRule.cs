/*
 * Grid rule that fails when the column named ColumnName ("Name" by default) holds the same string
 * in two rows of the grid it was given. It acts only when Validate receives a TriggerRulesObject
 * with RunOnApplyChangesButtonClick set, as the helpers' Trigger methods pass, and returns valid
 * for any other value.
 */
using static Selmerel.Localization.Localizable;
using System.Globalization;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Atl
{
    public class DuplicateRowsSelectedValidationRule : ValidationRule
    {
        private DataGrid LayoutGrid = new DataGrid();
        private string ErrorMessage = string.Empty;
        private string ColumnName = string.Empty;

        public DuplicateRowsSelectedValidationRule(DataGrid grid, string errorMessage = "", string columnName = "")
        {
            LayoutGrid = grid;
            ErrorMessage = !string.IsNullOrWhiteSpace(errorMessage) ? errorMessage : Messages.ErrorDuplicateColumn.Text;
            ColumnName = !string.IsNullOrWhiteSpace(columnName) ? columnName : "Name";
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var result = ValidationResult.ValidResult;
            var rule = value as TriggerRulesObject;

            if (rule != null && rule.RunOnApplyChangesButtonClick)
            {
                // The count guard lets a grid with a single item pass without scanning it.
                if (LayoutGrid.Items.Count > 1 && DataGridValidationHelpers.DoesDuplicateColumnNameExist(LayoutGrid.Items, ColumnName))
                {
                    result = new ValidationResult(false, ErrorMessage);
                }
            }

            return result;
        }
    }
}
