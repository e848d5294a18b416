using System;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
    [PersistableTable(TableName = "PendingFileDrop")]
    public class PendingFileDrop
	{
        /// <summary>
        /// The Id is produced by the database (left out of inserts and read back) and keys updates.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }

        public long JobId { get; set; }
        public long SubmissionId { get; set; }
        public string DroppedFilePath { get; set; }
        public string RenamedFilePath { get; set; }
        public long ScheduledTaskId { get; set; }

        /// <summary>
        /// The create time is read back from the table and is never written from here.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        public DroppedFileStatus Status { get; set; }
        public DateTime LastMonitored { get; set; }
        public string LastMonitoringServer { get; set; }
        public bool IsFileMissing { get; set; }
        public string CreatedBy { get; set; }

        /// <summary>
        /// Key of the drop (file path plus job create time) that keeps the same file from being
        /// queued twice.
        /// </summary>
        public string UniqueKey { get; set; }

        [PersistableColumnIgnore]
        public string TenantSubdomain { get; set; }

        /// <summary>
        /// Context used to reach the dropped file (local folder or cloud storage).
        /// </summary>
        [PersistableColumnIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public IFileContext FileContext { get; set; }

        [PersistableColumn(ColumnFlags =PersistableColumnFlags.Xml)]
        public ErrorInfo ErrorInfo { get; set; }

        /// <summary>
        /// Converts both paths to server form before storing; ToClient is the reverse, applied
        /// after loading.
        /// </summary>
        public void ToServer(IServerComponentHost host)
        {
            DroppedFilePath = FilePath.ToServer(host, DroppedFilePath);
            RenamedFilePath = FilePath.ToServer(host, RenamedFilePath);
        }

        public void ToClient(IServerComponentHost host)
        {
            DroppedFilePath = FilePath.ToClient(host, DroppedFilePath);
            RenamedFilePath = FilePath.ToClient(host, RenamedFilePath);
        }
    }
}
