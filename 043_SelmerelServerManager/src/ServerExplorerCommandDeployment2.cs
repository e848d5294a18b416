/*
 * Server explorer variant of the second deployment command; it sets its descriptor and one image
 * for menu and toolbar, and inherits all behaviour from ServerCommandDeployment2.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandDeployment2 : ServerCommandDeployment2
    {
        public ServerExplorerCommandDeployment2()
        {
            Descriptor = Localizable.Commands.ServerCommandDeployment2;
            var menuImage = IconManager.GetImage(Localizable.Images.Deployment);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
        }
    }
}
