/*
 * Status label that also records which MonitoringInfoType it displays.
 */
using Selmerel.Transfer.Server;

namespace Selmerel.QueryEditor
{
    public class StatusLabelMonitoring : StatusLabelBase, IMonitorLabel
    {
        public MonitoringInfoType MonitoringInfoType { get; set; }
    }
}
