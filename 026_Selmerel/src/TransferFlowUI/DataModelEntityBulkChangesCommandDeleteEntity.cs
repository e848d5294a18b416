/*
 * Toolbar command that deletes the selected entities in its bound bulk changes control.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelEntityBulkChangesCommandDeleteEntity : DataModelBulkOperationsCommandBase
    {
        public DataModelEntityBulkChangesCommandDeleteEntity() : base()
        {
            // Overwrites the category and descriptor set by the base constructor with the entity
            // delete ones.
            Category = "Delete Entity";
            Descriptor = Commands.DeleteEntity;
            var image = IconManager.GetImage(Images.DeleteEntity);
            MenuImage =
                ToolbarImage = image;
        }

        protected override void Perform()
        {
            Control.DeleteSelectedEntities();
        }
    }
}
