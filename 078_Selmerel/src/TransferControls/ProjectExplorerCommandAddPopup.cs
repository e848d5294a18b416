/*
 * Popup entry for adding items to a folder. It only carries a localized descriptor and an icon
 * resized to 16 by 16 for menu and toolbar, reports PopupEnabled as always true, and does nothing
 * when performed itself.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandAddPopup : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerCommandAddPopup()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddPopup;
            var image = ResizeToStandardPopupIcon(IconManager.GetImage(Localizable.Images.AddNewFile, ImageMode.Dynamic));

            this.ToolbarImage = image;
            this.MenuImage = image;
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
        }
    }
}
