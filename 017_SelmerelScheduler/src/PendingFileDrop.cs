using System;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
    [PersistableTable(TableName = "PendingFileDrop")]
    public class PendingFileDrop
	{
        /// <summary>
        /// The Id is produced by the database and is left out of inserts and updates.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NonPersistable | PersistableColumnFlags.NonUpdateable | PersistableColumnFlags.NonInsertable)]
        public long Id { get; set; }

        public long JobId { get; set; }
        public long SubmissionId { get; set; }
        public string DroppedFilePath { get; set; }
        public string RenamedFilePath { get; set; }
        public long ScheduledTaskId { get; set; }

        /// <summary>
        /// The create time is read back from the table and is never written from here.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.ReadOnly)]
        public DateTime CreateDtTm { get; set; }

        public DroppedFileStatus Status { get; set; }
        public DateTime LastMonitored { get; set; }
        public string LastMonitoringServer { get; set; }
        public bool IsFileMissing { get; set; }

        [PersistableColumn(ColumnFlags =PersistableColumnFlags.Serializable)]
        public ErrorInfo ErrorInfo { get; set; }

        /// <summary>
        /// Converts both paths to server form before storing; ToClient is the reverse, applied
        /// after loading.
        /// </summary>
        public void ToServer()
        {
            DroppedFilePath = FilePath.ToServer(DroppedFilePath);
            RenamedFilePath = FilePath.ToServer(RenamedFilePath);
        }

        public void ToClient()
        {
            DroppedFilePath = FilePath.ToClient(DroppedFilePath);
            RenamedFilePath = FilePath.ToClient(RenamedFilePath);
        }
    }
}
