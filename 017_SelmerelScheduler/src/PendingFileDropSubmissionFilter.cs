/*
 * Filter on the PendingFileDrop table that matches rows by submission id.
 */
using Selmerel.Core;

namespace Selmerel.Scheduler
{
    [PersistableTable(TableName = "PendingFileDrop")]
    public class PendingFileDropSubmissionFilter : PersistableFilterBase
    {
        [PersistableFilterColumn]
        public long SubmissionId { get; set; }
    }
}
