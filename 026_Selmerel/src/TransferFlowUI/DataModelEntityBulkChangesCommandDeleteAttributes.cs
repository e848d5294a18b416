/*
 * Toolbar command that deletes the selected attributes in its bound bulk changes control.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelEntityBulkChangesCommandDeleteAttributes : DataModelBulkOperationsCommandBase
    {
        public DataModelEntityBulkChangesCommandDeleteAttributes()
        {
            // Overwrites the base category and descriptor, and reuses the DeleteEntity image for
            // the attribute delete.
            Category = "Delete Attributes";
            Descriptor = Commands.DeleteAttributes;
            var image = IconManager.GetImage(Images.DeleteEntity);
            MenuImage =
                ToolbarImage = image;
        }

        protected override void Perform()
        {
            Control.DeleteSelectedAttributes();
        }
    }
}
