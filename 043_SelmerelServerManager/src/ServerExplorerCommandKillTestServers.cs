/*
 * Declares the command for stopping all test servers. Its constructor sets the descriptor and a
 * highlighted server-group toolbar image, and enabling rules come from the test-server base.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandKillTestServers : ServerExplorerCommandTestBase
    {
        public ServerExplorerCommandKillTestServers()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandKillTestServers;
            ToolbarImage = IconManager.GetImage(Localizable.Images.ServerGroup16, ImageMode.Highlighted);
        }

        protected override void Perform()
        {
        }
    }
}
