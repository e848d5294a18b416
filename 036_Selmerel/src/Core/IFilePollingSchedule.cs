/*
 * Says whether a schedule polls and how many seconds apart the polls are.
 */
namespace Selmerel.Core
{
	public interface IFilePollingSchedule
	{
		bool UsePolling { get; }
		int PollingIntervalInSeconds { get; }
	}
}
