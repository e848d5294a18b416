/*
 * Describes one job run as a row of the JobInfo table, mapped to columns through Persistable
 * attributes, and as a bindable object that reports Status changes through INotifyPropertyChanged.
 * The constructor that takes a JobMonitoringInfoBase copies a job's monitoring data into the row.
 * It falls back to the current user when the info has none, and adds record counts only for
 * dataflow jobs. UserInfo and UserId share state: setting UserInfo also records its FullUserName
 * as the read-only UserId. Duration is derived on each read from StartTime and EndTime and has no
 * column.
 */
using System.ComponentModel;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "JobInfo")]
    public class JobInfo : PersistableBase, IScheduleLogItem, INotifyPropertyChanged
    {
        private string _userId;
        private string _status;
        /// <summary>
        /// Starts as an empty UserInfo, so the getter has a value after the parameterless
        /// constructor. _userId stays null until UserInfo is assigned.
        /// </summary>
        private UserInfo _UserInfo = new UserInfo();

        /// <summary>
        /// The table the rows are kept in, the one the PersistableTable attribute names.
        /// </summary>
        public static TableInfo Definition { get; } = new TableInfo("JobInfo");

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public override DateTime UpdateDtTm { get; set; }

        /// <summary>
        /// Stored through its string form in the UserId column, up to 100 characters. The value
        /// must not be null, because the setter reads FullUserName from it.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.ToString, ColumnName = "UserId", Length = 100)]
        public UserInfo UserInfo
        {
            get { return _UserInfo; }
            set
            {
                _UserInfo = value;
                _userId = value.FullUserName;
            }
        }

        [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 100)]
        public string ServerName { get; set; }

        [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 150)]
        public string WorkerName { get; set; }

        public string ProcessType { get; set; }

        [PersistableColumn(ColumnName = "JobSubmissionId")]
        public Guid JobSubmissionId { get; set; }

        /// <summary>
        /// Primary key; the monitoring-info constructor copies it from info.Id, so both objects
        /// carry the same id.
        /// </summary>
        [PersistableColumn(ColumnName = "Id", ColumnFlags = PersistableColumnFlags.PrimaryKey)]
        public override long Id { get; set; }

        public long ParentId { get; set; }

        /// <summary>
        /// Marked ignored and so excluded from column mapping; the same holds for
        /// VirtualModelCacheType, parent, durationStr and scheduledJob.
        /// </summary>
        [PersistableColumnIgnore]
        public string VirtualModelEntity { get; set; }

        [PersistableColumnIgnore]
        public string VirtualModelCacheType { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.InsertOnly)]
        public long SessionId { get; set; }

        /// <summary>
        /// Gets or sets job completion time
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// The whole monitoring object, serialized as XML into an NText column.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml, DbType = CoreDbType.NText)]
        public JobMonitoringInfoBase MonitoringInfo { get; set; }

        [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 256)]
        public string NotificationStatus { get; set; }

        [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 128, ColumnName = "JobGroup")]
        public string JobGroup { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
        public DateTime QueuedTime { get; set; }

        public int RecordsRead { get; set; }

        public int TotalRecordsWritten { get; set; }

        [PersistableColumn(EnumStorage = EnumStorage.Value)]
        public JobPriority Priority { get; set; }

        public int RecordsWithErrors { get; set; }

        public int RecordsWithWarnings { get; set; }

        [PersistableColumnIgnore]
        public string parent { get; set; }

        [PersistableColumnIgnore]
        public string durationStr { get; set; }
        
        [PersistableColumnIgnore]
        public string scheduledJob { get; set; }

        /// <summary>
        /// Mapped to the ScheduledTaskId column; the constructor fills it from
        /// info.ScheduledTaskId.
        /// </summary>
        [PersistableColumn(ColumnName = "ScheduledTaskId")]
        public long ScheduleItemId { get; set; }

        /// <summary>
        /// Gets the status of the job like Queued, Running, Cancelled etc.
        /// </summary>
        [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 256)]
        public string Status
        {
            get => _status;
            // Raises PropertyChanged after every assignment, even when the value is unchanged. It
            // is the only property here that raises the event.
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }
        
        /// <summary>
        /// Gets or sets job start time
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Serialized as XML into the ErrorDetail column, separate from ErrorMessage, which is a
        /// 256-character text column.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml, ColumnName = "ErrorDetail", DbType = CoreDbType.Text)]
        public ErrorInfo ErrorInfo { get; set; }

        [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 256)]
        public string ErrorMessage { get; set; }

        [PersistableColumnIgnore]
        public string Duration
        {
            // Gives an empty string when either time is missing; otherwise it is EndTime minus
            // StartTime, formatted by GetDisplayString.
            get { return JobInfoHelper.CalculateDuration(StartTime, EndTime); }
        }

        public string UserId
        {
            // Has no setter; it changes only through the UserInfo setter.
            get { return _userId; }
        }

        public JobInfo() { }

        public JobInfo(JobMonitoringInfoBase info)
        {
            // Falls back to UserInfo.CurrentUser when the info carries no user; this local
            // supplies CreatedBy and UpdatedBy.
            var userInfo = info.UserInfo ?? UserInfo.CurrentUser;

            MonitoringInfo = info;

            // Passes the same fallback user to a new UserInfo, and the property setter also fills
            // UserId.
            UserInfo = new UserInfo(info.UserInfo ?? UserInfo.CurrentUser);
            JobSubmissionId = info.JobSubmissionId;
            Name = info.Name;
            StartTime = info.StartTime;
            EndTime = info.EndTime;
            // Stores the description text of the status enum rather than the enum itself, which
            // also raises PropertyChanged.
            Status = info.Status.GetDescription();
            Id = info.Id;
            ErrorInfo = info.ErrorInfo;
            CreatedBy = userInfo.UserName;
            UpdatedBy = userInfo.UserName;
            ScheduleItemId = info.ScheduledTaskId;
            NotificationStatus = info.NotificationStatus;
            ProcessType = info.ProcessType;
            ParentId = info.ParentId;
            CreateDtTm = info.CreateDtTm;
            SessionId = info.SessionId;
            Priority = info.Priority;
            JobGroup = info.JobGroup;
            QueuedTime = info.QueuedTime;
            ServerName = info.ServerName;

            // Only dataflow monitoring info carries record counts; for other kinds they stay 0.
            // Note that RecordsWritten lands in TotalRecordsWritten.
            if (info is DataflowMonitoringInfo jobInfo)
            {
                RecordsWithErrors = jobInfo.RecordsWithErrors;
                RecordsRead = jobInfo.RecordsRead;
                TotalRecordsWritten = jobInfo.RecordsWritten;
                RecordsWithWarnings = jobInfo.RecordsWithWarnings;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising the event with no subscribers do nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
