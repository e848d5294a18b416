/*
 * Reloads the health infos of the health monitoring window from the server, asynchronously.
 */
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerHealthCommandRefresh : ServerHealthCommandBase
    {
        public ServerHealthCommandRefresh()
        {
            Descriptor = Localizable.Commands.ServerHealthCommandRefresh;
            var image = IconManager.GetImage(Localizable.Images.Refresh16);

            MenuImage = image;
            ToolbarImage = image;

            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // DocumentWindowServerHealthMonitoringInfo must be assigned before this runs. The
                // fetched infos replace the window's list, and any failure goes to
                // HandleServerException.
                DocumentWindowServerHealthMonitoringInfo.ServerHealthInfos = await DocumentWindowServerHealthMonitoringInfo.ServerAsync.GetServerHealthInfosAsync();
            }
            catch (System.Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
