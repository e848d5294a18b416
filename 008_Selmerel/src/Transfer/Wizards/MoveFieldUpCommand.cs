/*
 * Moves the current field one row up by calling the fields editor's up-button handler.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    public class MoveFieldUpCommand : PageLayoutCommand
    {
        public MoveFieldUpCommand()
        {
            Name = "MoveFieldUp";
            Descriptor = Localizable.Commands.MoveFieldUpCommand;

            ToolbarImage = MenuImage = IconManager.GetImage(
                                          Localizable.Images.UpArrow16);;
        }

        public override bool Enabled
        {
            get
            {
                var dataGrid = LayoutPage.FieldsEditor.dataGridView;
                // Any current row except the first qualifies; unlike moving down, the number of
                // selected rows is not checked.
                return dataGrid.CurrentCell != null && dataGrid.CurrentCell.RowIndex > 0;
            }
        }

        protected override void Perform()
        {
            LayoutPage.FieldsEditor.UpButtonClicked();
        }
    }
}
