/*
 * Deletes the selected node in the virtual model browser tree and uses the delete icon for both
 * toolbar and menu. Its popup entry is always offered, bypassing the base virtual-model check.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class VirtualBrowserEntityDelete : VirtualModelCommandBase
    {
        public VirtualBrowserEntityDelete() 
        {
            Descriptor = Commands.DatamodelEntityDelete;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.DeleteIcon);
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
            BrowserBaseControl.Tree.DeleteNode();
        }
    }
}
