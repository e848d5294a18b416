/*
 * Moves the current field one row down by calling the fields editor's down-button handler.
 */
using System;

using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
	public class MoveFieldDownCommand : PageLayoutCommand
	{
		public MoveFieldDownCommand()
		{
			Name = "MoveFieldDown";
			Descriptor = Localizable.Commands.MoveFieldDownCommand;

			ToolbarImage = MenuImage = IconManager.GetImage(
										  Localizable.Images.DownArrow16);
		}

        public override bool Enabled
        {
            get
            {
                var dataGrid = LayoutPage.FieldsEditor.dataGridView;
                // Allowed with at most one selected row and a current cell above the last two
                // rows: with 5 rows, indices 0 to 2 qualify, since 3 < 5 - 2 is false.
                return dataGrid.SelectedRows.Count < 2 && dataGrid.CurrentCell != null &&
                       dataGrid.CurrentCell.RowIndex < dataGrid.Rows.Count - 2;
            }
        }

        protected override void Perform()
		{
			LayoutPage.FieldsEditor.DownButtonClicked();
		}
	}
}
