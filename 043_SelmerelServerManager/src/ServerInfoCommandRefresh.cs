/*
 * Reloads the properties shown in a server info container, asynchronously; the entry is offered
 * while the server is up.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerInfoCommandRefresh : ServerExplorerCommandBase
    {
        public ServerInfoCommandRefresh()
        {
            Name = "RefreshServerInfo";
            Descriptor = Localizable.Commands.ServerInfoCommandRefresh;
            var image = IconManager.GetImage(Localizable.Images.Refresh16);

            MenuImage = image;
            ToolbarImage = image;

            IsAsync = true;
        }

        public override bool PopupEnabled => !IsServerDown();

        protected override async Task PerformAsync()
        {
            try
            {
                // ContextControl is cast directly, so the command must be hosted by a
                // ServerInfoContainerWpf. A failed cast is not handled by the ServerException
                // catch.
                await ((ServerInfoContainerWpf) ContextControl).RefreshProperties(true);
            }
            catch (ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
