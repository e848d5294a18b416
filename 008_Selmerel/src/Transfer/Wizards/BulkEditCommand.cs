/*
 * Applies one set of edits to every selected row of the layout fields grid. The bulk edit dialog
 * is built from the grid and passes dependent combo-box changes back to the fields editor. On OK,
 * each changed value is written into each selected row, and read-only cells are skipped. A
 * CPException is shown to the user instead of propagating.
 */
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    public class BulkEditCommand:PageLayoutCommand
    {
        public BulkEditCommand()
        {
            Name = "BulkEdit";
            Descriptor = Localizable.Commands.BulkEditCommand;

            ToolbarImage = MenuImage = IconManager.GetImage(
                                          Localizable.Images.BulkEdit16);
        }

        public override bool Enabled
        {
            get
            {
                // Needs at least two selected rows, and is off for date and time dimension items;
                // LayoutPage is read without a null check.
                return LayoutPage.FieldsEditor.dataGridView.SelectedRows.Count > 1
                       && !(LayoutPage.FieldsEditor.Itemdata is DataModelItemDataDateDimension)
                       && !(LayoutPage.FieldsEditor.Itemdata is DataModelItemDataTimeDimension);
            }
        }

        protected override void Perform()
        {
            try
            {
                var gridView = LayoutPage.FieldsEditor.dataGridView;
                var bulkEdit = new LayoutGridBulkEdit(gridView);
                bulkEdit.OnComboBoxWithDependantValueChanged += LayoutPage.FieldsEditor.BulkEdit_OnComboBoxWithDependantValueChanged;
                // Cancelling the dialog leaves every row untouched.
                if (bulkEdit.ShowDialog() != DialogResult.OK) return;

                foreach (DataGridViewRow gridRow in gridView.SelectedRows)
                {
                    foreach (var changedItem in bulkEdit.ChangedValues)
                    {
                        // Each key from ChangedValues selects the matching cell in the current
                        // row.
                        DataGridViewCell gridCell = gridRow.Cells[changedItem.Key];

                        if (gridCell.ReadOnly) continue;

                        var checkBoxCell = gridCell as DataGridViewCheckBoxCell;
                        if (checkBoxCell != null)
                        {
                            // Check-box cells store a bool that is true only when the chosen value
                            // equals the localized Yes string; for example, a localized No or any
                            // other text stores false.
                            checkBoxCell.Value = (changedItem.Value == Localizable.Strings.Yes);
                        }
                        else
                        {
                            gridCell.Value = changedItem.Value;
                        }
                    }
                }
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
