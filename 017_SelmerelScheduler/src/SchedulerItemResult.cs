/*
 * Three outcomes for a scheduler item: started, error, or invalid.
 */
namespace Selmerel.Scheduler
{
	public enum SchedulerItemResult
	{
		Started,
		Error,
		Invalid,
	}
}
