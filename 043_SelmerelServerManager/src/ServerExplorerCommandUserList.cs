/*
 * Opens the server browser window and loads its user list. The command is disabled for
 * RevenueStudio and while the server is down, and it runs asynchronously through PerformAsync.
 */
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandUserList : ServerExplorerCommandClusterCommandBase
    {
        public ServerExplorerCommandUserList()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandUserList;
            var image = IconManager.GetImage(Localizable.Images.UserList);

            MenuImage = image;
            ToolbarImage = image;

            IsAsync = true;
        }

        public override bool Enabled =>  JaldaLinContext.ProductType != ProductType.RevenueStudio && !IsServerDown();
        
        public override bool PopupEnabled => Enabled;

        protected override async Task PerformAsync()
        {
            try
            {
                IdeManager.Instance.ActivateDockableWindow("ServerBrowser", true);
                // The direct cast throws if the window hosts another control type, and that
                // exception goes to HandleServerException.
                var browser = (ServerBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("ServerBrowser");

                // On a cloud deployment, or when no inner control is found, the window is still
                // activated but no user list is loaded.
                if (!JaldaLinContext.IsCloudDeployment && browser != null)
                {
                    await browser.ShowUser();
                }
            }
            catch (System.Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
