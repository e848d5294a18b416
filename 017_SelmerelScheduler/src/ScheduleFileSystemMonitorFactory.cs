/*
 * Chooses how a file-drop schedule detects new files: cloud paths, schedules with polling switched
 * on, and email schedules get a poller from SchedulePollerFactory; all others get a
 * FileSystemWatcherWrapper on DirectoryToWatch. Creation failures are published as an
 * UnhandledExceptionEvent and then rethrown.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Events.ErrorEvents;
using Selmerel.Events;

namespace Selmerel.Scheduler
{
    public static class ScheduleFileSystemMonitorFactory
    {
        public static IFileArrivalMonitor CreateMonitor(IServerComponentHost host, IFileDropSchedule schedule)
        {
            try
            {
                var useScheduleFileSystemWatcher = CloudPath.IsCloudPath(schedule.DirectoryToWatch)
                   || schedule is IFilePollingSchedule { UsePolling: true } or RunOnEmailDropSchedule;

                return useScheduleFileSystemWatcher
                   ? SchedulePollerFactory.Create(host, schedule)
                   : new FileSystemWatcherWrapper(schedule.DirectoryToWatch)
                   {
                       Filter = string.IsNullOrWhiteSpace(schedule.Filter) ? "*" : schedule.Filter,
                       IncludeSubdirectories = schedule.IncludeSubdirectories,
                       InternalBufferSize = ((host?.ClusterSettings
                          .ServerRuntimeAdvanceConfig.FileDropWatcherInternalBufferSize)
                          ?? 8) * 1024
                   };
            }
            catch (Exception ex)
            {
                const string errorMessage = "Could not create file system monitor. Error: ";

                var errorEvent = new UnhandledExceptionEvent(new ErrorInfo(errorMessage + ex.Message));
                JaldaLinContext.EventManager.RaiseEvent(errorEvent);

                // A bare throw keeps the original stack trace, so the caller still sees the
                // failure after the event is raised.
                throw;
            }
        }
    }
}
