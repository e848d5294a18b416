/*
 * Command for removing a server registration. It is hidden in the DataStudio product and offered
 * in the context menu only when a server other than the in-process one is selected.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandRemoveServerRegistration : ServerExplorerCommandBase
    {
        public ServerExplorerCommandRemoveServerRegistration()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandRemoveServerRegistration;
            var menuImage = IconManager.GetImage(Localizable.Images.Remove);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
        }

        /// <summary>
        /// The in-process server is recognised by its display text and is always excluded.
        /// </summary>
        public override bool PopupEnabled => SelectedServer != null && SelectedServer.Text != ServerConstants.InprocServerName;

        public override bool Visible => JaldaLinContext.ProductType != ProductType.DataStudio;

        protected override void Perform()
        {
            throw new System.NotSupportedException();
        }
    }
}
