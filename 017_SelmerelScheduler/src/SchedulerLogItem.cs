/*
 * One log entry stored in public fields. Both message constructors stamp StartTime with local
 * time. The parameterless constructor leaves ScheduleItemId at 0, so the item list assigns it an
 * id.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
	[Serializable]
	public class SchedulerLogItem
    {
        public SchedulerLogItem()
        {
            
        }

		public SchedulerLogItem(string message)
		{
			StartTime = DateTime.Now;
			Message = message;
		}

		public SchedulerLogItem(IScheduledJob item, SchedulerItemResult result, string message)
		{
			ScheduleItemId = item.Id;
			FilePath = item.FilePath;
			// Stores the name of the result value as text.
			ItemStatus = result.ToString();
			StartTime = DateTime.Now;
			Message = message;
		}
        
		public DateTime StartTime;
		public DateTime EndTime;
        public long ScheduleItemId;
		public string FilePath;
        public string LogFilePath;
		public string ItemStatus;
		public string Message;
        public string NotificationStatus;
        public ErrorInfo ErrorInfo;
        public string UserId;
        public long ProcessId;
	}
}
