/*
 * Opens the general-configurations document window for the selected cluster through the
 * cluster-command base. Any exception while opening is routed to HandleServerException instead of
 * escaping the async command.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandGeneralConfigurations : ServerExplorerCommandClusterCommandBase
    {
        public ServerExplorerCommandGeneralConfigurations()
        {
            var menuImage = IconManager.GetImage(Localizable.Images.LoadSettings);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
            Descriptor = Localizable.Commands.ServerCommandGeneralConfigurations;
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // The window type is passed to the base, which creates or locates the document.
                await OpenClusterDocument(typeof(DocumentWindowGeneralConfigurationsWpf));
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
