/*
 * Shows the role list in the docked "ServerBrowser" window. The command is enabled unless the
 * product is DataIntegrationCloud or the server is down. The window is activated in every case,
 * but roles are loaded only outside cloud deployments, and errors go to HandleServerException.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandRole : ServerExplorerCommandClusterCommandBase
    {
        public ServerExplorerCommandRole()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandRoleList;
            var menuImage = IconManager.GetImage(Localizable.Images.RoleList);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
            IsAsync = true;
        }

        public override bool Enabled => JaldaLinContext.ProductType != ProductType.DataIntegrationCloud && !IsServerDown();

        public override bool PopupEnabled => Enabled;

        protected override async Task PerformAsync()
        {
            try
            {
                IdeManager.Instance.ActivateDockableWindow("ServerBrowser", true);
                // This direct cast throws when the docked control has another type, and the
                // exception is handled by the catch below.
                var serverBrowser = (ServerBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("ServerBrowser");
                
                // On cloud deployments the browser is shown without loading roles.
                if (!JaldaLinContext.IsCloudDeployment)
                {
                    await serverBrowser.ShowRoles();
                }
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
