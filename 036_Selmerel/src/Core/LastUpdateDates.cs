using System;

namespace Selmerel.Core;

/// <summary>
/// When each tracked repository table last changed, as the server last read it; components
/// compare these dates to know whether to reload.
/// </summary>
public class LastUpdateDates
{
    public DateTime JobQueue { get; set; }

    public DateTime JobInfo { get; set; }

    public DateTime ScheduledTask { get; set; }

    public DateTime ServerEvent { get; set; }

    public DateTime PendingFileDrop { get; set; }

    public DateTime ServerRequestQueue { get; set; }

    public DateTime VirtualDataModelInfo { get; set; }

    public DateTime ServerProfile { get; set; }

    public DateTime ClusterSettings { get; set; }

    /// <summary>
    /// The database's current date at the last read.
    /// </summary>
    public DateTime LastCheckDbCurrentDate { get; set; }
}
