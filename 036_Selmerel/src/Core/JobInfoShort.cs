/*
 * Holds a short view of one job: its id, start and end times, JobStatus, error details and tenant
 * subdomain.
 */
namespace Selmerel.Core
{
    public class JobInfoShort : NamedBase, ITaskMonitoringInfoBase, INamed
    {
        public long Id { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public JobStatus Status { get; set; }

        /// <summary>
        /// Read from and written to the column named ErrorMessage.
        /// </summary>
        [PersistableColumn(ColumnName = "ErrorMessage")]
        public ErrorInfo ErrorInfo { get; set; }

        public string TenantSubdomain { get; set; }
    }
}
