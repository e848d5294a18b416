/*
 * Batch monitoring adds item totals, completed and current item counts, and child monitoring infos
 * to job monitoring.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public interface IBatchMonitoringInfo : IJobMonitoringInfo
    {
        int TotalItems { get; }

        int ItemsCompleted { get; }

        int CurrentItem { get; }

        MonitoringInfoList ChildMonitoringInfos { get; }
    }
}
