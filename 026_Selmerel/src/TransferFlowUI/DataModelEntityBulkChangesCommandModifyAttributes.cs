/*
 * Toolbar command that opens the shared modify view on its bound control in attribute mode.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelEntityBulkChangesCommandModifyAttributes : DataModelBulkOperationsCommandBase
    {
        public DataModelEntityBulkChangesCommandModifyAttributes() : base()
        {
            Category = "Modify Attributes";
            Descriptor = Commands.ModifyAttributes;
            var image = IconManager.GetImage(Images.EditItem);
            MenuImage =
                ToolbarImage = image;
        }

        protected override void Perform()
        {
            // Clears the entity-tab flag before opening the modify view, which ModifyEntity opens
            // without touching this flag.
            Control.IsEntityTabSelected = false;
            Control.ShowModifyEntitiesControl();
        }
    }
}
