/*
 * Toolbar command that opens the add attributes view on its bound bulk changes control.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelEntityBulkChangesCommandAddAttributes : DataModelBulkOperationsCommandBase
    {
        public DataModelEntityBulkChangesCommandAddAttributes() : base()
        {
            // Overwrites the category and descriptor that the base constructor has just set, so
            // the base defaults never show for this command.
            Category = "Add Attributes";
            Descriptor = Commands.AddAttributes;
            var image = IconManager.GetImage(Images.AddItem2);
            MenuImage =
                ToolbarImage = image;
        }

        protected override void Perform()
        {
            Control.ShowAddAttributesControl();
        }
    }
}
