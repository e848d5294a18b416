/*
 * Toolbar command that checks every item in its bound control by passing true to ToggleCheck.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelEntityBulkChangesCommandCheckAll : DataModelBulkOperationsCommandBase
    {
        public DataModelEntityBulkChangesCommandCheckAll()
        {
            // Overwrites the base constructor's category and descriptor; UncheckAll uses the same
            // category and passes false instead.
            Category = "Bulk Changes";
            Descriptor = Commands.CheckAll;
            var image = IconManager.GetImage(Images.Select_All);
            MenuImage =
                ToolbarImage = image;
        }

        protected override void Perform()
        {
            Control.ToggleCheck(true);
        }
    }
}
