/*
 * Creates, loads and saves schedule log entries, optionally creating one for a given job.
 */
using Selmerel.Core;

namespace Selmerel.Scheduler
{
	public interface IScheduleLogPersister
	{
		IScheduleLogItem CreateLogItem();
		IScheduleLogItem Load(long id);
		void Save(IScheduleLogItem item);
		IScheduleLogItem CreateLogItem(IScheduledJob item);
	}
}
