/*
 * Copies the address of the connected server's OpenAPI description to the clipboard and confirms
 * it. The popup entry has the same conditions as the access token command: a selected server, a
 * logged-in user, and not RevenueStudio.
 */
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using System.Windows;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandShowServerApiPath : ServerExplorerCommandBase
    {
        public ServerExplorerCommandShowServerApiPath()
        {
            Name = "ShowServerApiPath";
            Descriptor = Localizable.Commands.ServerExplorerCommandShowServerApiPath;
            var image = IconManager.GetImage(Localizable.Images.Clipboard16);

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
                Clipboard.SetText(JaldaLinContext.Client.Servers.Current.Name + "/swagger/v1/swagger.json");
                InfoBoxWPF.ShowMessage(Localizable.Strings.CPServerApiPathCopied);
            }
            catch (ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
