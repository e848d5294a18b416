/*
 * Contracts for controls that monitor transfer jobs, with a view variant that adds an image and a
 * description.
 */
using System.Windows.Media;

namespace Selmerel.ServerManager
{
    public interface IJobMonitoringControl
    {
        TransferMonitor Monitor { get; set; }
        void RefreshStatus();
        bool ShowingActionLevelDetails();
    }

    public interface IJobMonitoringControlView : IJobMonitoringControl
    {
        ImageSource Image { get; }
        string Description { get; }
    }
}
