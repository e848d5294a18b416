/*
 * Abstract base for health commands, holding the health monitoring window they act on.
 */
namespace Selmerel.ServerManager
{
    public abstract class ServerHealthCommandBase : ServerCommandBase
    {
        public DocumentWindowServerHealthMonitoringInfoWPF DocumentWindowServerHealthMonitoringInfo { get; set; }
    }
}
