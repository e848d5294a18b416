/*
 * Toolbar command that unchecks every item in its bound control by passing false to ToggleCheck.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelEntityBulkChangesCommandUncheckAll : DataModelBulkOperationsCommandBase
    {
        public DataModelEntityBulkChangesCommandUncheckAll()
        {
            Category = "Bulk Changes";
            Descriptor = Commands.UncheckAll;
            var image = IconManager.GetImage(Images.Deselect_All);
            MenuImage =
                ToolbarImage = image;
        }

        protected override void Perform()
        {
            Control.ToggleCheck(false);
        }
    }
}
