using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
	/// <summary>
	/// A scheduled job bound to one dropped file, built from the job definition plus the file that
	/// triggered it.
	/// </summary>
	[Serializable]
	public class ScheduleItemFileDrop : ScheduledJob, IFileDropScheduleItem
	{
		public ScheduleItemFileDrop()
		{
		}

        ScheduleItemFileDrop(IScheduledJob item)
		{
			Schedule = item.Schedule;
		    // The "Any Server" value is not copied, so ServerName keeps its default value.
		    if (item.ServerName != "Any Server")
		    {
		        ServerName = item.ServerName;
		    }
			FilePathResolved = item.FilePathResolved;
			IsActive = item.IsActive;
			Id = item.Id;
			NotificationEmail = item.NotificationEmail;
			ErrorMessage = item.ErrorMessage;
			UserInfo = item.UserInfo;
            // Both ids take item.Id, so the original job id stays reachable through
            // ScheduledJobId.
            ScheduledJobId = item.Id;
			ScheduledJob = item;
			ArchiveStartItem = item.ArchiveStartItem;
			// Falls back to the job name when the job has no file path.
			Name = item.FilePath ?? item.Name;
		    JobParametersXml = item.JobParametersXml;
        }

		public ScheduleItemFileDrop(IScheduledJob item, PendingFileDrop fileDrop) : this(item)
		{
            PendingFileDrop = fileDrop;
            ErrorInfo = fileDrop.ErrorInfo;
            // The job works on the renamed copy of the dropped file, not on the path where the
            // file first landed.
            DroppedFilePath = fileDrop.RenamedFilePath;
            SubmissionId = fileDrop.SubmissionId;
            // A drop that failed during monitoring carries its error message into the job.
            if (fileDrop.ErrorInfo != null)
            {
                ErrorMessage = fileDrop.ErrorInfo.Message;
            }
        }

		public ScheduleItemFileDrop(IScheduledJob item, string droppedFilePath) : this(item)
		{
			DroppedFilePath = droppedFilePath;
		}

        public long ScheduledJobId { get; set; }

        public long SubmissionId { get; set; }

        public ErrorInfo ErrorInfo { get; set; }

        /// <summary>
        /// The pending drop this job was built from; kept in the queued job's XML and handed back
        /// when the job completes.
        /// </summary>
        public PendingFileDrop PendingFileDrop { get; set; }

        // Fields of the mail that triggered an email drop job; passed to the dataflow as parameters.
        public string EmailUniqueId { get; set; }
        public string EmailFrom { get; set; }
        public string EmailTo { get; set; }
        public string EmailCc { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }
        public string EmailBodyType { get; set; }
        public DateTime EmailSentOn { get; set; }
        public string EmailMessageId { get; set; }
        public long EmailSequenceNum { get; set; }
        public string EmailHeaders { get; set; }

		[XmlIgnore]
		public IScheduledJob ScheduledJob;

        private string _DroppedFilePath;
        public string DroppedFilePath
        {
            get { return _DroppedFilePath; }
            set { _DroppedFilePath = value; }
        }


		/// <summary>
		/// Always true, so in FileDropTaskList this item is released on the first pass.
		/// </summary>
		public bool IsFileDropComplete
		{
			get{ return true; }
		}
	}
}
