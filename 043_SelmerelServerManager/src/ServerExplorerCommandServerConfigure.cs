/*
 * Opens the server connection properties document. When a new window is created, it first checks
 * whether a cluster database is configured and then loads the window's data. The context menu
 * needs a listening server, and the toolbar needs the server not to be down.
 */
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandServerConfigure : ServerExplorerCommandBase
    {
        public ServerExplorerCommandServerConfigure()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandServerConfigure;
            var menuImage = IconManager.GetImage(Localizable.Images.ServerConfigure);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
            IsAsync = true;
        }

        public override bool PopupEnabled => SelectedServer != null && SelectedServer.IsServerListening;

        public override bool Enabled => !IsServerDown();

        protected override async Task PerformAsync()
        {
            var control = OpenServerDocument(typeof(DocumentWindowServerConnectionPropertiesWPF), out var isNewWindow) as DocumentWindowServerConnectionPropertiesWPF;

            // A window that was already open is only brought forward, and its data is not
            // reloaded.
            if (isNewWindow)
            {
                // Set before ShowData so the loaded view can use the cluster-database state.
                control.IsClusterDbConfigured = await ServerDbConfigureHelper.Instance.IsClusterDbConfigured();
                await control.ShowData();
            }
        }
    }
}
