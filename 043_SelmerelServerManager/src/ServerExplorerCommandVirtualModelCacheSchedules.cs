/*
 * Opens a cluster scheduler document set to show virtual data model cache schedules. The abstract
 * base does all the work. The browser variant uses it unchanged. The studio toolbar variant reads
 * the cluster from the toolbar and is enabled only when one is selected.
 */
using System.Threading.Tasks;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public abstract class ServerExplorerCommandVirtualModelCacheSchedules : ServerExplorerCommandClusterCommandBase
    {
        protected ServerExplorerCommandVirtualModelCacheSchedules()
        {
            Name = "Virtual Data Model Cache Schedules";
            Descriptor = Localizable.Commands.ServerCommandVirtualModelCacheSchedules;
            var image = IconManager.GetImage(Localizable.Images.VMScheduleNew);

            MenuImage = image;
            ToolbarImage = image;

            IsAsync = true;
        }


        #region asynchronous execution

        protected override async Task PerformAsync()
        {
            try
            {
                // If OpenClusterDocument returns another window type, the check below skips both
                // setup and activation.
                var documentWindow = await OpenClusterDocument(typeof(DocumentWindowSchedulerWPF));

                if (documentWindow is DocumentWindowSchedulerWPF ss)
                {
                    ss.FileTypes = new[] {FileType.VirtualCacheSchedule};
                    // SelectedCluster is read after the await, so the window gets the cluster
                    // selected at that moment.
                    ss.ClusterInfo = SelectedCluster;
                    ss.ShowCacheSchedules = true;

                    documentWindow.Activate(true);
                }
            }
            catch (ServerException ex)
            {
                // Only ServerException is reported here.
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
        #endregion
    }

    public class ServerExplorerCommandVirtualModelCacheSchedulesBrowser: ServerExplorerCommandVirtualModelCacheSchedules
    {

    }
    public class ServerExplorerCommandVirtualModelCacheSchedulesStudioToolbar : ServerExplorerCommandVirtualModelCacheSchedules
    {
        public override bool Enabled => SelectedCluster != null;

        protected override ClusterInfo SelectedCluster
        {
            get
            {
                return GetCurrentToolbarCluster();
            }
        }
    }
}
