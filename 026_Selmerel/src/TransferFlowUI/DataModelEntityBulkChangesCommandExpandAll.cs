/*
 * Toolbar command that expands the whole tree of its bound bulk changes control.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelEntityBulkChangesCommandExpandAll : DataModelBulkOperationsCommandBase
    {
        public DataModelEntityBulkChangesCommandExpandAll() : base()
        {
            Category = "Bulk Changes";
            Descriptor = Commands.DiagramCommandExpandAll;
            var image = IconManager.GetImage(Images.ExpandAll16);
            MenuImage =
                ToolbarImage = image;
        }

        protected override void Perform()
        {
            // True expands the tree; CollapseAll passes false to the same method to collapse it.
            Control.ToggleTreeCollapse(true);
        }
    }
}
