/*
 * Reloads the server explorer by resetting the client's server list and then refreshing the view.
 * Its context-menu entry is always enabled, and exceptions are passed to HandleServerException.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandRefresh : ServerExplorerCommandBase
    {
        public ServerExplorerCommandRefresh()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandRefresh;
            var menuImage = IconManager.GetImage(Localizable.Images.Refresh16);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
            IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async Task PerformAsync()
        {
            try
            {
                // The reset comes first so RefreshView rebuilds from fresh server data.
                JaldaLinContext.Client.Servers.Reset();

                await ServerExplorer.RefreshView();
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
