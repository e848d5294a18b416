/*
 * Watches the drop location of one file-drop schedule and forwards each new file as FileCreated,
 * with its full path and the schedule item. The host is passed to CreateAndStartWatcher, which
 * builds a monitor through ScheduleFileSystemMonitorFactory, hooks Error and, for file-system
 * monitors, Created, then enables events. Poller monitors need periodic Poll calls from the caller
 * to find files. Stop removes the handlers and disposes the monitor, and HasError, set when
 * startup fails, blocks further polling.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Scheduler
{
    public class ScheduleFileWatcher : Processor
    {
        private IFileArrivalMonitor _Monitor;
        public bool HasError;

        public ScheduleFileWatcher(ScheduledJobTransfer IScheduleItem)
        {
            ScheduleItem = IScheduleItem;

            // Casting requires the schedule to be a RunOnFileDropSchedule; any other type throws
            // here.
            var runOnFileDropSchedule = (RunOnFileDropSchedule)ScheduleItem.Schedule;
            DirectoryToWatch = runOnFileDropSchedule.DirectoryToWatch;
        }

        public string DirectoryToWatch { get; }

        public ScheduledJobTransfer ScheduleItem { get; }

        /// <summary>
        /// True only while a monitor exists and has its events enabled.
        /// </summary>
        public bool IsRunning => _Monitor?.EnableRaisingEvents == true;

        private void CreateWatcher(IServerComponentHost host)
        {
            if (ScheduleItem.Schedule is not RunOnFileDropSchedule fileDropSchedule)
            {
                return;
            }

            IFileDropSchedule schedule = fileDropSchedule;

            _Monitor = ScheduleFileSystemMonitorFactory.CreateMonitor(host, schedule);

            _Monitor.Error += _Watcher_Error;

            // Only file-system monitors push Created events; for a poller the method returns here,
            // leaving just the Error handler.
            if (_Monitor is not IFileSystemMonitor fileSystemMonitor)
                return;

            fileSystemMonitor.Created += _Watcher_Created;
        }

        protected override void Dispose(bool disposing)
        {
            _Monitor?.Dispose();
            base.Dispose(disposing);
        }

        public event EventHandler<FileWatcherEventArgs> FileCreated;

        private void _Watcher_Error(object sender, ErrorEventArgs e)
        {
            RaiseUnhandledException(new CPException(e.GetException()));
        }

        private void _Watcher_Created(object sender, FileSystemEventArgs e) =>
            FileCreated?.Invoke(this, new FileWatcherEventArgs
            {
                FilePath = e.FullPath,
                ScheduledItem = ScheduleItem
            });

        public void CreateAndStartWatcher(IServerComponentHost host)
        {
            try
            {
                // A factory exception, or a null monitor when the schedule check returns early,
                // lands in the catch; the error is raised and HasError is set instead of
                // propagating.
                CreateWatcher(host);
                _Monitor.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(new CPException(ex));
                HasError = true;
            }
        }

        public void Stop()
        {
            if (_Monitor == null)
                return;

            // Disabling events first stops new callbacks before handlers are detached, and the
            // null assignment lets a repeated Stop return immediately.
            _Monitor.EnableRaisingEvents = false;
            if (_Monitor is IFileSystemMonitor fileSystemMonitor)
            {
                fileSystemMonitor.Created -= _Watcher_Created;
            }

            _Monitor.Error -= _Watcher_Error;

            _Monitor.Dispose();
            _Monitor = null;
        }

        public void Poll()
        {
            // After a failed start, HasError keeps Poll from touching the monitor.
            if (_Monitor is IFileArrivalPoller poller && !HasError)
            {
                poller.Poll();
            }
        }
    }
}
