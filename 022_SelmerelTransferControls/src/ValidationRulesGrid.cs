using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Rules grid of the validation rules editor: one row per ValidationRule, in the column order
    /// the editor titles (expression, description, active, warning, error message). Rows are
    /// added and removed only through the editor, which it links back to through RulesControl.
    /// </summary>
    public class ValidationRulesGrid : SelmerelDataGridWpf
    {
        public ValidationRulesGrid()
        {
            MRUTag = "ValidationRulesGrid";
            SelectionMode = DataGridSelectionMode.Single;
            AutoGenerateColumns = false;
            CanUserAddRows = false;
            CanUserDeleteRows = false;
            IsReadOnly = true;

            Columns.Add(new DataGridTextColumn { Binding = new Binding(nameof(Transfer.ValidationRule.ExpressionText)) });
            Columns.Add(new DataGridTextColumn { Binding = new Binding(nameof(Transfer.ValidationRule.Description)) });
            Columns.Add(new DataGridCheckBoxColumn { Binding = new Binding(nameof(Transfer.ValidationRule.IsActive)) });
            Columns.Add(new DataGridCheckBoxColumn { Binding = new Binding(nameof(Transfer.ValidationRule.IsWarning)) });
            Columns.Add(new DataGridTextColumn { Binding = new Binding(nameof(Transfer.ValidationRule.ErrorMessage)) });
        }

        public ValidationRulesControlWPF RulesControl
        {
            get;
            set;
        }
    }
}
