/*
 * Copies the current session's access token to the clipboard and confirms it with a message box.
 * The popup entry needs a selected server and a logged-in user, and it is hidden for the
 * RevenueStudio product.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandShowServerAccessToken : ServerExplorerCommandBase
    {
        public ServerExplorerCommandShowServerAccessToken()
        {
            Name = "ShowServerAccessToken";
            Descriptor = Localizable.Commands.ServerExplorerCommandShowServerAccessToken;
            var image = IconManager.GetImage(Localizable.Images.CopyServerToken);

            MenuImage = image;
            ToolbarImage = image;
        }

        public override bool PopupEnabled => SelectedServer != null && 
                                             JaldaLinContext.IsUserLoggedIn && 
                                             JaldaLinContext.ProductType != ProductType.RevenueStudio;

        protected override void Perform()
        {
            try
            {
                Clipboard.Clear();
                // The token comes from the shared context, not from the selected server; the
                // selected server only gates the entry.
                Clipboard.SetText(JaldaLinContext.AuthToken);
                InfoBoxWPF.ShowMessage(Localizable.Strings.AccessTokenCopied);
            }
            catch (ServerException ex)
            {
                // Only ServerException is caught and shown here.
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
