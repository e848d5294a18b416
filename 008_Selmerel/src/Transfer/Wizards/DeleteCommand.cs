/*
 * Removes the selected rows from the layout fields grid. Enabled requires a selection and more
 * than one row, and is off for date and time dimension items. Perform removes each selected row by
 * its index and shows any exception to the user.
 */
using System;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Forms.VisualStyles;


namespace Selmerel.Transfer.Wizards
{
	public class DeleteCommand : PageLayoutCommand
	{
        public DeleteCommand()
        {
            Name = "Delete";
            Descriptor = Localizable.Commands.DatamodelEntityDelete;

            ToolbarImage = MenuImage = IconManager.GetImage(
                                          Localizable.Images.DeleteIcon);
        }
        
        public override bool Enabled
        {
            get
            {
                var gridView = LayoutPage.FieldsEditor.dataGridView;
                // The grid must hold more than one row, so a grid with a single row cannot be
                // deleted from even when that row is selected.
                return gridView.SelectedRows.Count > 0 && gridView.Rows.Count > 1
                    && !(LayoutPage.FieldsEditor.Itemdata is DataModelItemDataDateDimension)
                       && !(LayoutPage.FieldsEditor.Itemdata is DataModelItemDataTimeDimension);
            }
        }
        
        protected override void Perform()
        {
            try
            {
                var gridView = LayoutPage.FieldsEditor.dataGridView;
                var selectedCount= gridView.SelectedRows;

                foreach (DataGridViewRow row in gridView.SelectedRows )
                {
                    gridView.Rows.RemoveAt(row.Index);
                }
            }
            catch (Exception ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
	}
}
