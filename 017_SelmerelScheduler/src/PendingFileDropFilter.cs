/*
 * Filter on the PendingFileDrop table that matches rows by scheduled task id and drop status.
 */
using Selmerel.Core;

namespace Selmerel.Scheduler
{
    [PersistableTable(TableName = "PendingFileDrop")]
    public class PendingFileDropFilter : PersistableFilterBase
    {
        [PersistableFilterColumn]
        public long ScheduledTaskId { get; set; }

        [PersistableFilterColumn]
        public DroppedFileStatus Status { get; set; }
    }
}
