/*
 * Turns file-creation notifications from a monitor built for a job's file-drop schedule into
 * FileCreated events that carry the file path, the job and a submission id. The constructor reads
 * the watched directory and the submission flag from the schedule. Start then builds the monitor,
 * wires its Created and Error handlers and enables events. Poll forwards to the monitor's own
 * polling, and Stop detaches and disposes the monitor. Monitor failures, whether raised as events
 * or thrown during Start, are reported through RaiseUnhandledException instead of reaching the
 * caller.
 */
namespace Selmerel.Scheduler
{
    using System;
    using System.IO;
    using System.Security.Permissions;
    using Selmerel.Core;

    public class FileWatcher<T> : Processor
        where T :  ScheduledJob
    {
        private IFileSystemMonitor _Monitor;
        /// <summary>
        /// Set when Start fails; from then on Poll no longer reaches the monitor, and nothing here
        /// clears it again.
        /// </summary>
        public bool HasError;

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public FileWatcher(ServerComponentFileDropListener<T> watcherManager, ScheduledJob IScheduleItem)
        {
            _FileDropListener = watcherManager;
            this.ScheduleItem = IScheduleItem;
            // The cast throws InvalidCastException unless the job's schedule is a
            // RunOnFileDropSchedule, so only file-drop jobs can be watched.
            var dropSchedule = (RunOnFileDropSchedule)ScheduleItem.Schedule;
            this.DirectoryToWatch = dropSchedule.DirectoryToWatch;
            this.IsWatchingSubmission = dropSchedule.WatchSubmission;
        }

        public string DirectoryToWatch { get; }

        public ServerComponentFileDropListener<T> _FileDropListener { get; }
        public ScheduledJob ScheduleItem { get; }

        /// <summary>
        /// False until Start has enabled events, and false again once Stop has nulled the monitor.
        /// </summary>
        public bool IsRunning => (_Monitor != null && _Monitor.EnableRaisingEvents);

        public bool IsWatchingSubmission { get; }

        private void CreateWatcher()
        {
            IFileDropSettings dropSchedule = (RunOnFileDropSchedule)ScheduleItem.Schedule;
            _Monitor = FileSystemMonitorFactory.CreateMonitor(dropSchedule);

            _Monitor.Created += _Watcher_Created;
            _Monitor.Error += _Watcher_Error;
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

        private void _Watcher_Created(object sender, FileSystemEventArgs e)
        {
	        // Stays 0 unless the monitor delivers the poller's extended event args, which carry a
	        // submission id.
	        var submissionId = (long)0;
	     
			if (e is BasePoller.ExtendedFileSystemEventArgs fileSystemEventArgs)
			{
				submissionId = fileSystemEventArgs.SubmissionId;
			}
	        

			FileCreated?.Invoke(this, new FileWatcherEventArgs
	        {
	            FilePath = e.FullPath,
                ScheduledItem = ScheduleItem,
                SubmissionId = submissionId,
            });
        }

        public void Start(IScheduleLogPersister persister)
        {
            try
            {
                CreateWatcher();
                // Events are enabled only after both handlers are attached, so no notification
                // arrives before there is a handler for it.
                _Monitor.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(new CPException(ex));
                // The error goes to RaiseUnhandledException and is not rethrown, so this flag is
                // the only sign left that the watcher did not start.
                HasError = true;
            }
        }

        public void Stop()
        {
	        if (_Monitor != null)
	        {
		        _Monitor.EnableRaisingEvents = false;
		        _Monitor.Created -= _Watcher_Created;
		        _Monitor.Error -= _Watcher_Error;
		        _Monitor.Dispose();
		        // Nulling makes IsRunning report false, turns Poll into a no-op and makes a
		        // repeated Stop call do nothing.
		        _Monitor = null;
	        }
        }

        internal void Poll()
        {
	        // Does nothing before Start, after Stop or after a failed Start.
	        if (_Monitor != null && !HasError)
	        {
		        _Monitor.Poll();
	        }
        }
    }

    public class FileWatcherEventArgs : EventArgs
    {
        public string FilePath { get; set; }
        public ScheduledJob ScheduledItem { get; set; }

        public long SubmissionId { get; set; }
    }
}
