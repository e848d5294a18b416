/*
 * Picks the monitor for a schedule. WatchSubmission takes precedence and casts the settings to
 * RunOnSubmissionSchedule, which throws InvalidCastException for any other settings type.
 * UsePolling gives a directory poller, and otherwise a FileSystemWatcher wrapper is used. The
 * filter, change filter and subdirectory flag are then applied.
 */
using System.IO;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
	public class FileSystemMonitorFactory
	{
		public static IFileSystemMonitor CreateMonitor(IFileDropSettings schedule)
		{
            IFileSystemMonitor monitor;
            if (schedule.WatchSubmission)
            {
                monitor = new SubmissionPoller((RunOnSubmissionSchedule)schedule)
                {
                    PollingIntervalInSeconds = schedule.PollingIntervalInSeconds
                };
            }
            else if(schedule.UsePolling)
			{
				monitor = new FileSystemPoller(schedule.DirectoryToWatch)
							{
								PollingIntervalInSeconds = schedule.PollingIntervalInSeconds
							};
			}
			else
			{
				monitor = new FileSystemWatcherWrapper(schedule.DirectoryToWatch);
			}

			// An empty or null filter leaves the monitor's default filter in place.
			if (!string.IsNullOrEmpty(schedule.Filter))
			{
				monitor.Filter = schedule.Filter;
			}
			
			// Fixed for every monitor; the pollers only store this value.
			monitor.NotifyFilter = (NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.CreationTime);
			
			monitor.IncludeSubdirectories = schedule.IncludeSubdirectories;

			return monitor;
		}
	}
}
