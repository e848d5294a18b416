/*
 * Deployment command for the server explorer; it sets its descriptor and a shared menu and toolbar
 * image, and inherits all behaviour from ServerCommandDeployment.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandDeployment : ServerCommandDeployment
    {
        public ServerExplorerCommandDeployment()
        {
            Descriptor = Localizable.Commands.ServerCommandDeployment;
            var menuImage = IconManager.GetImage(Localizable.Images.Deployment);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
        }
    }
}
