/*
 * Holds the scheduler log in memory: its items, a task id counter and timestamps. The item list
 * keeps a reference back to this log, so an item added without an id gets one from GetNextTaskId.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
    [Serializable]
    public class SchedulerLog : PersistableBase
    {
        public SchedulerLog()
        {
            _LogItems = new SchedulerLogItemList(this);
        }

        private readonly SchedulerLogItemList _LogItems;

		public SchedulerLogItemList LogItems
		{
			get{ return _LogItems; }
		}

		public String FilePath;
		[XmlIgnore]
		public DateTime LastSaved;

        /// <summary>
        /// Starts at 1, and the public LastTaskId property lets the counter be stored and restored
        /// with the log.
        /// </summary>
        private int _LastTaskId = 1;

	    public int LastTaskId
	    {
	        get { return _LastTaskId; }
	        set { _LastTaskId = value; }
	    }

        public DateTime LogDate;

		[XmlIgnore]
		public DateTime LastModified = DateTime.Now;

		/// <summary>
		/// Marks the log changed and dirty so a later save knows there is something to write.
		/// </summary>
		public void Touch() {
			LastModified = DateTime.Now;
			IsDirty = true;
		}

		public void RemoveEntriesOlderThanDays(int numberOfDays)
		{
			DateTime cutoff = DateTime.Now.AddDays(-numberOfDays);

			// Walks backwards so RemoveAt does not shift items not yet checked. Example: with 7
			// days, every item that started more than a week before now is removed.
			for (int i = LogItems.Count - 1; i >= 0; i--)
			{
				if (LogItems[i].StartTime < cutoff)
				{
					LogItems.RemoveAt(i);
				}
			}
		}

        public int GetNextTaskId()
        {
            // Returns the current value, then advances it, so the first id is 1, then 2.
            return _LastTaskId++;
        }
    }
}
