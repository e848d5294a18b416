/*
 * Typed list of log items built on CollectionBase and bound to the log that owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Selmerel.Scheduler
{
	[Serializable]
	public class SchedulerLogItemList : CollectionBase
	{
		public SchedulerLogItemList(SchedulerLog file)
		{
			_File = file;
		}

		private readonly SchedulerLog _File;

		public SchedulerLogItem this[int index]
		{
			get{ return (SchedulerLogItem) this.List[index]; }
		}

        private readonly object _Locker = new object();

		/// <summary>
		/// An item with ScheduleItemId 0 gets the next id from the owning log, and any non-zero id
		/// is kept. The lock keeps concurrent adds from receiving the same id.
		/// </summary>
		public int Add(SchedulerLogItem item)
		{
            lock (_Locker)
            {
                if (item.ScheduleItemId == 0) {
                    item.ScheduleItemId = _File.GetNextTaskId();
                }
                return List.Add(item);
            }
        }

		public void Remove(SchedulerLogItem item)
		{
			this.List.Remove(item);
		}


		public int IndexOf(SchedulerLogItem item)
		{
			return this.List.IndexOf(item);
		}
	}
}
