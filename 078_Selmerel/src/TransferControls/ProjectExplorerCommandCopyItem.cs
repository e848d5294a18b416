/*
 * Copies the selected project item through the controller's EditCopy. The entry is offered only
 * when the base popup check passes and the node's name does not map to the TarFolder file type.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandCopyItem : ProjectExplorerCommandBase
    {
        public ProjectExplorerCommandCopyItem()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandCopyItem;
            var image = IconManager.GetImage(Localizable.Images.Copy16);

            MenuImage = image;
            ToolbarImage = image;
        }

        public override bool PopupEnabled => base.PopupEnabled && !IsCatalogNode();    

        protected override void Perform()
        {
            Controller.EditCopy(CurrentItem);
        }
    }
}
