/*
 * Menu and toolbar command that starts adding a shared cloud connection from the project explorer.
 * The constructor gives it a localized descriptor and uses one dynamic image for both toolbar and
 * menu, and running it passes the request to the project controller.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Core.Repository;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerAddNewSharedCloudConnection : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddNewSharedCloudConnection()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewCloudSharedConnection;
            var image = IconManager.GetImage(Localizable.Images.Item16, ImageMode.Dynamic);

            this.ToolbarImage = image;
            this.MenuImage = image;
        }

        protected override void Perform()
        {
            // Only AddCloudConnection is set, which is what separates this command from its plain
            // and REST connection siblings.
            JaldaLinContext.Client.ProjectController.AddSharedAction(new SharedConnectionOptions
            {
                AddCloudConnection = true
            });
        }
    }
}
