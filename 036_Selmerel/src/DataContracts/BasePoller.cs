/*
 * Base for polled file-arrival monitors, driven by repeated Poll calls instead of a timer. Poll
 * checks CanPoll, EnableRaisingEvents, an in-flight flag and the time since the last poll, then
 * queues one thread-pool work item. That work item lists files through the subclass's GetFiles. It
 * keeps only files missing from the previous listing, unless a file carries a positive
 * SubmissionId, and raises Created for each while events stay enabled. Exceptions go to the Error
 * event rather than propagating. Enabling events resets the interval clock and seeds the cache, so
 * files already present at that moment are never reported.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public abstract class BasePoller : DisposableBase, IFileSystemMonitor, IFileArrivalMonitor
    {
        /// <summary>
        /// Guards Poll's check-then-set of _currentlyPolling, so two callers cannot queue
        /// overlapping polls.
        /// </summary>
        private readonly object _locker = new object();

        protected FileCache FileCache { get; set; }

        /// <summary>
        /// Set under the lock in Poll and cleared in StartPolling's finally block, so it spans the
        /// whole background run.
        /// </summary>
        private bool _currentlyPolling;
        private bool _enableRaisingEvents;
        /// <summary>
        /// Set to the start time of each poll, not its end.
        /// </summary>
        private DateTime _lastPolled = DateTime.Now;

        protected abstract FileInfoWrapper[] GetFiles();

        public int PollingIntervalInSeconds { get; init; }

        protected BasePoller(string path)
        {
            Path = path;
        }

        private void OnCreated(FileSystemEventArgs args)
        {
            Created?.Invoke(this, args);
        }

        protected void OnError(ErrorEventArgs args)
        {
            Error?.Invoke(this, args);
        }

        protected void RaiseError(string message)
        {
            OnError(new ErrorEventArgs(new PollerException(message)));
        }

        private void PerformPolling(object state)
        {
            StartPolling();
        }

        private void StartPolling()
        {
            var start = DateTime.Now;
            try
            {
	            var files = GetFiles();

                // If any file has a positive SubmissionId, the cache is skipped and every listed
                // file is raised. If the cache was never built, the null result ends the poll
                // below without an event.
                if (!files.Any(e => e.SubmissionId > 0))
                {
                    files = FileCache?.GetNewFiles(files);
                }

                if (files == null)
                {
                    return;
                }
                
                // EnableRaisingEvents is rechecked before each file, so turning events off
                // mid-poll stops the remaining notifications.
                foreach (var file in files.TakeWhile(_ => EnableRaisingEvents))
                {
                    ProcessFile(file);
                }
            }
            catch (Exception ex)
            {
                OnError(new ErrorEventArgs(ex));
            }
            finally
            {
                // Because the interval counts from the start of a poll, a 30-second interval with
                // a 10-second poll allows the next one 20 seconds after this finishes.
                _lastPolled = start;
                _currentlyPolling = false;
            }
        }

        private void ProcessFile(FileInfoWrapper arrivedFileInfo)
        {
            FileSystemEventArgs args =
                new FileSystemEventArgs(WatcherChangeTypes.Created, arrivedFileInfo.Directory, arrivedFileInfo.Name);
            OnCreated(args);
        }

        #region IFileSystemMonitor Properties

        public string Path { get; set; }

        public bool IncludeSubdirectories { get; set; }

        public NotifyFilters NotifyFilter { get; set; }

        public string Filter { get; set; }

        public bool EnableRaisingEvents
        {
            get => _enableRaisingEvents;
            set
            {
                _enableRaisingEvents = value;
                // Any change, on or off, restarts the clock, so the first poll after enabling
                // waits a full interval.
                _lastPolled = DateTime.Now;
                OnEneableRaisingEventsChanged();
            }
        }

        protected virtual void OnEneableRaisingEventsChanged()
        {
            EnsureCache();
        }

        protected virtual void EnsureCache()
        {
            try
            {
                // The cache is built only once, from the listing at enable time. If GetFiles
                // throws, the error is raised and FileCache stays null.
                FileCache ??= new FileCache(GetFiles());
            }
            catch (Exception ex)
            {
                OnError(new ErrorEventArgs(ex));
            }
        }

        #endregion

        #region IFileSystemMonitor Events

        public event FileSystemEventHandler Created;
        public event FileSystemEventHandler Changed;
        public event FileSystemEventHandler Deleted;
        public event RenamedEventHandler Renamed;
        public event ErrorEventHandler Error;

        #endregion

        /// <summary>
        /// Subclasses narrow this to reject paths they cannot list.
        /// </summary>
        protected virtual bool CanPoll => true;

        public void Poll()
        {
            // A cheap exit without taking the lock. The same flag is tested again inside the lock.
            if (_currentlyPolling)
            {
                return;
            }

            lock (_locker)
            {
                if (!CanPoll || !EnableRaisingEvents || _currentlyPolling)
                {
                    return;
                }

                // The default interval of 0 lets every call through this check.
                if ((DateTime.Now - _lastPolled).TotalSeconds < PollingIntervalInSeconds)
                {
                    return;
                }

                _currentlyPolling = true;
                // Poll returns at once; listing and events run on a pool thread.
                ThreadPool.QueueUserWorkItem(PerformPolling);
            }
        }
    }
}
