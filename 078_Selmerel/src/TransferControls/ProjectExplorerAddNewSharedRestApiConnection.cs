/*
 * Menu and toolbar command that starts adding a shared REST API connection from the project
 * explorer. It has a localized descriptor and one dynamic image for toolbar and menu, and running
 * it passes the request to the project controller.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Core.Repository;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerAddNewSharedRestApiConnection : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddNewSharedRestApiConnection()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewRestApiSharedConnection;
            var image = IconManager.GetImage(Localizable.Images.Item16, ImageMode.Dynamic);

            this.ToolbarImage = image;
            this.MenuImage = image;
        }

        protected override void Perform()
        {
            // Only AddRestConnection is set, which is what separates this command from the plain
            // and cloud connection commands.
            JaldaLinContext.Client.ProjectController.AddSharedAction(new SharedConnectionOptions
            {
                AddRestConnection = true
            });
        }
    }
}
