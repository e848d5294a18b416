/*
 * Server explorer form of the virtual data model deployment command; it adds the caption and uses
 * one image for both the menu and the toolbar.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandVirtualModelDeployment : ServerCommandVirtualModelDeployment
    {
        public ServerExplorerCommandVirtualModelDeployment()
        {
            Descriptor = Localizable.Commands.ServerCommandVirtualModelDeployment;
            var image = IconManager.GetImage(Localizable.Images.VMDeployment);

            MenuImage = image;
            ToolbarImage = image;
        }      
    }
}
