/*
 * Toolbar command that opens the modify entities view on its bound bulk changes control.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelEntityBulkChangesCommandModifyEntity : DataModelBulkOperationsCommandBase
    {
        public DataModelEntityBulkChangesCommandModifyEntity() : base()
        {
            Category = "Modify Entity";
            Descriptor = Commands.ModifyEntity;
            var image = IconManager.GetImage(Images.EditItem);
            MenuImage =
                ToolbarImage = image;
        }

        protected override void Perform()
        {
            // Leaves IsEntityTabSelected as it is, unlike ModifyAttributes, which clears it first.
            Control.ShowModifyEntitiesControl();
        }
    }
}
