/*
 * Toolbar command that collapses the tree of its bound bulk changes control.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelEntityBulkChangesCommandCollapseAll : DataModelBulkOperationsCommandBase
    {
        public DataModelEntityBulkChangesCommandCollapseAll()
        {
            Category = "Bulk Changes";
            Descriptor = Commands.DiagramCommandCollapseAll;
            var image = IconManager.GetImage(Images.CollapseAll16);
            MenuImage =
                ToolbarImage = image;
        }

        protected override void Perform()
        {
            // False collapses the tree; ExpandAll passes true to the same method to expand it.
            Control.ToggleTreeCollapse(false);
        }
    }
}
