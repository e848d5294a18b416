/*
 * Cut counterpart of the copy command. It hands the selected item to the controller's EditCut and
 * is offered only when the base popup check passes and the node is not of the TarFolder type.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandCutItem : ProjectExplorerCommandBase
    {
        public ProjectExplorerCommandCutItem()
        {
            Descriptor = Localizable.Commands.CommandEditCut;
            var image = IconManager.GetImage(Localizable.Images.Copy16);

            MenuImage = image;
            ToolbarImage = image;
        }

        public override bool PopupEnabled => base.PopupEnabled && !IsCatalogNode();    

        protected override void Perform()
        {
            Controller.EditCut(CurrentItem);
        }
    }
}
