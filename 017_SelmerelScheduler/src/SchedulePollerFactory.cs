/*
 * Builds the poller for a schedule that cannot use a file-system watcher. Email schedules get an
 * EmailPoller; file-drop schedules get a CloudFileSystemPoller when DirectoryToWatch is a cloud
 * path, and otherwise a FileSystemPoller. Each poller is given the schedule's polling interval.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Scheduler
{
    public static class SchedulePollerFactory
    {
        public static IFileArrivalPoller Create(IServerComponentHost host, IFilePollingSchedule schedule)
        {
            // The email check comes first, so an email schedule gets an EmailPoller before the
            // file-drop check is reached.
            if (schedule is RunOnEmailDropSchedule runOnEmailDropSchedule)
            {
                return new EmailPoller(runOnEmailDropSchedule, host);
            }

            if (schedule is RunOnFileDropSchedule runOnFileDropSchedule)
            {
                if (CloudPath.IsCloudPath(runOnFileDropSchedule.DirectoryToWatch))
                {
                    return new CloudFileSystemPoller(runOnFileDropSchedule)
                    {
                        PollingIntervalInSeconds = runOnFileDropSchedule.PollingIntervalInSeconds
                    };
                }

                // The local poller reacts to name, last-write and creation-time changes, and
                // follows the schedule's subdirectory setting.
                var pollerForFileSystem = new DataContracts.FileSystemPoller(runOnFileDropSchedule.DirectoryToWatch)
                {
                    PollingIntervalInSeconds = runOnFileDropSchedule.PollingIntervalInSeconds,
                    NotifyFilter = System.IO.NotifyFilters.FileName
                                   | System.IO.NotifyFilters.LastWrite
                                   | System.IO.NotifyFilters.CreationTime,
                    IncludeSubdirectories = runOnFileDropSchedule.IncludeSubdirectories
                };

                // With no filter, the poller keeps its own default filter; the schedule's filter
                // is assigned only when it is not null or empty.
                if (string.IsNullOrEmpty(runOnFileDropSchedule.Filter))
                    return pollerForFileSystem;

                pollerForFileSystem.Filter = runOnFileDropSchedule.Filter;

                return pollerForFileSystem;
            }

            // Any other schedule type has no poller and throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
