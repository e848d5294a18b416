/*
 * Monitoring data for a batch job: total and completed item counts, the current item, and a list
 * of per-child monitoring infos.
 */
using System;

namespace Selmerel.Core
{
    public interface IBatchMonitoringInfo : IJobMonitoringInfo, ITaskMonitoringInfo, ITaskMonitoringInfoBase, INamed, ICloneable
    {
        int TotalItems { get; }

        int ItemsCompleted { get; }

        int CurrentItem { get; }

        MonitoringInfoList ChildMonitoringInfos { get; }
    }
}
