/*
 * Watches the drop location of one file-drop schedule and re-raises each new file as FileCreated,
 * carrying the path and the schedule item. CreateAndStartWatcher gets a monitor from
 * ScheduleFileSystemMonitorFactory, subscribes to its Error event and, for file-system monitors
 * only, its Created event, then enables events. Poller-based monitors never raise Created here, so
 * the caller must call Poll for them to find files. Stop undoes the subscriptions and releases the
 * monitor; a failed start sets HasError, which turns Poll into a no-op.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Scheduler
{
    public class FileWatcher : Processor
    {
        private IFileArrivalMonitor _Monitor;
        public bool HasError;

        public FileWatcher(IServerComponentHost host, ScheduledJobTransfer scheduleItem)
        {
            Host = host;
            ScheduleItem = scheduleItem;

            // The cast requires a RunOnFileDropSchedule; a schedule of any other type makes the
            // constructor throw.
            var runOnFileDropSchedule = (RunOnFileDropSchedule)ScheduleItem.Schedule;
            DirectoryToWatch = runOnFileDropSchedule.DirectoryToWatch;
        }

        public IServerComponentHost Host { get; }

        public string DirectoryToWatch { get; }

        public ScheduledJobTransfer ScheduleItem { get; }

        /// <summary>
        /// False after Stop, because Stop sets the monitor to null.
        /// </summary>
        public bool IsRunning => _Monitor?.EnableRaisingEvents == true;

        private void CreateWatcher()
        {
            if (ScheduleItem.Schedule is not RunOnFileDropSchedule fileDropSchedule)
            {
                return;
            }

            _Monitor = ScheduleFileSystemMonitorFactory.CreateMonitor(Host, fileDropSchedule);

            _Monitor.Error += _Watcher_Error;

            // Pollers and other non-file-system monitors get no Created handler; they report files
            // only through Poll.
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

        public void CreateAndStartWatcher()
        {
            try
            {
                // If the factory throws, it has already raised an error event and rethrown; the
                // failure is reported again here and HasError is set, so the watcher stays inert
                // instead of crashing its caller.
                CreateWatcher();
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

            // Events are disabled before the handlers are removed, so no event can arrive while
            // the monitor is half torn down; clearing the field makes IsRunning false and a second
            // Stop return at once.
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
            if (_Monitor is IFileArrivalPoller poller && !HasError)
            {
                poller.Poll();
            }
        }
    }
}
