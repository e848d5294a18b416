/*
 * Toolbar and menu command for API reporting that runs asynchronously, is enabled only while the
 * server is up, and is offered in popup menus regardless of server state.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    public class ServerCommandApiReporting : ServerExplorerCommandClusterCommandBase
    {
        public ServerCommandApiReporting()
        {
            Name = "Api Reporting";
            Descriptor = Localizable.Commands.ServerCommandApiReporting;
            var image = IconManager.GetImage(Localizable.Images.Deployment1);
            ToolbarImage = image;
            MenuImage = image;
            IsAsync = true;
        }

        public override bool Enabled => !IsServerDown();

        public override bool PopupEnabled => true;

        protected override async Task PerformAsync()
        {
        }
    }
}
