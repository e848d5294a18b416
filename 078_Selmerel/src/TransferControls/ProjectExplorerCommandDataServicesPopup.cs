/*
 * Popup heading for data service commands on folders. It sets a localized descriptor and an API
 * icon resized to 16 by 16, reports PopupEnabled as always true, and performs nothing itself.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandDataServicesPopup : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerCommandDataServicesPopup()
        {
            Descriptor = Localizable.Commands.ProjectMenuDataServices;
            var image = ResizeToStandardPopupIcon(IconManager.GetImage(Localizable.Images.ApiIcon2, ImageMode.Dynamic));

            this.ToolbarImage = image;
            this.MenuImage = image;
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
        }
    }
}
