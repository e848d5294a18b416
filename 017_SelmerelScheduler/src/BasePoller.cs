/*
 * Polls a source for files on a thread-pool thread and raises Created for each file that was not
 * in the previous listing, reporting every failure through the Error event rather than throwing.
 * Poll is the entry point: it checks a lock, an in-progress flag, CanPoll, EnableRaisingEvents and
 * the time since LastPolled, then queues StartPolling. StartPolling lists files through the
 * abstract GetFiles and filters them through FileCache unless some entry carries a submission id.
 * It then raises Created for each file while raising stays enabled. Setting EnableRaisingEvents
 * seeds the cache once, so files already present at that moment raise no events.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Scheduler
{
    abstract class BasePoller : DisposableBase, IFileSystemMonitor
    {
        protected BasePoller(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Seconds that must pass since the start of the previous pass, or since
        /// EnableRaisingEvents was last set. For example, with 30, a pass that started at 10:00:00
        /// makes a Poll at 10:00:20 return, while a Poll at 10:00:31 queues a new pass.
        /// </summary>
        public int PollingIntervalInSeconds { get; set; }

        /// <summary>
        /// Carries the submission id of the file; it is 0 when the entry came from a plain
        /// directory listing.
        /// </summary>
        public class ExtendedFileSystemEventArgs : FileSystemEventArgs
        {
            public ExtendedFileSystemEventArgs(WatcherChangeTypes changeType, string directory, string name, long subMissionId = 0)
                : base(changeType, directory, name)
            {
                SubmissionId = subMissionId;
            }

            public long SubmissionId { get; }
        }

        protected virtual void OnCreated(FileSystemEventArgs args)
        {
            Created?.Invoke(this, args);
        }

        protected virtual void OnError(ErrorEventArgs args)
        {
            Error?.Invoke(this, args);
        }

        /// <summary>
        /// Wraps the message in a SchedulerException and goes through OnError, so subclasses that
        /// override OnError see these errors too.
        /// </summary>
        protected void RaiseError(string message)
        {
            OnError(new ErrorEventArgs(new SchedulerException(message)));
        }

        void PerformPolling(object state)
        {
            StartPolling();
        }

        protected virtual void StartPolling()
        {
            // Captured before listing, so the interval is measured from the start of this pass,
            // not its end.
            DateTime start = DateTime.Now;

            try
            {
                var directoryListing = GetFiles();

                // If any entry has a submission id, the whole listing bypasses the cache and every
                // entry is raised. Otherwise only paths absent from the previous listing remain.
                // While _FileCache is null, the null-conditional yields null and the pass ends
                // without events.
                if (!directoryListing.Any(e => e.SubmissionID > 0))
                {
                    directoryListing = _FileCache?.GetNewFiles(directoryListing);
                }

                if (directoryListing == null) return;

                // Setting EnableRaisingEvents to false stops processing of the remaining files.
                foreach (var fileInfo in directoryListing.TakeWhile(fileInfo => EnableRaisingEvents))
                {
                    ProcessFile(fileInfo);
                }
            }
            catch (Exception ex)
            {
                OnError(new ErrorEventArgs(ex));
            }
            finally
            {
                LastPolled = start;
                _CurrentlyPolling = false;
            }
        }

        private bool ProcessFile(FileInfoWrapper fileInfo)
        {
            var e = new ExtendedFileSystemEventArgs(WatcherChangeTypes.Created, fileInfo.Directory, fileInfo.Name, fileInfo.SubmissionID);
            OnCreated(e);

            return true;
        }

        /// <summary>
        /// Set under _Locker in Poll and cleared by the worker thread; Poll first reads it without
        /// the lock as a cheap early exit.
        /// </summary>
        private bool _CurrentlyPolling;

        private readonly object _Locker = new object();

        public class FileInfoWrapper
        {
            public FileInfoWrapper(string filePath, long subMissionId = 0)
            {
                FullName = filePath;
                SubmissionID = subMissionId;
            }

            public string Name => FilePath.GetFileName(FullName);

            public long SubmissionID { get; set; }

            public string FullName { get; }

            public string Directory => FilePath.GetDirectoryName(FullName, true);
        }

        /// <summary>
        /// Remembers the previous listing keyed by upper-cased full path, so paths that differ only
        /// in case count as one file.
        /// </summary>
        public class FileCache
        {
            private readonly object _Locker = new object();
            private Dictionary<string, string> _CachedList = new Dictionary<string, string>();

            public FileCache(FileInfoWrapper[] infos)
            {
                foreach (var info in infos)
                    AddFileToCache(info);
            }

            private void AddFileToCache(FileInfoWrapper info)
            {
                var key = info.FullName.ToUpper();
                if(!_CachedList.ContainsKey(key))
                    _CachedList.Add(key, info.FullName);
            }

            /// <summary>
            /// Returns entries whose key was not in the previous listing and replaces the
            /// remembered listing with this one, so a file that vanishes for one pass and then
            /// returns is reported again. Example: cache {A, B}, listing [B, C, c] gives [C],
            /// because c repeats key C, and the cache becomes {B, C}.
            /// </summary>
            public FileInfoWrapper[] GetNewFiles(FileInfoWrapper[] directoryListing)
            {
                lock (_Locker)
                {
                    var newCachedList = new Dictionary<string, string>();
                    var newFiles = new List<FileInfoWrapper>();
                    foreach (var current in directoryListing)
                    {
                        var key = current.FullName.ToUpper();
                        if (!newCachedList.ContainsKey(key))
                        {
                            newCachedList.Add(key, current.FullName);

                            if (!_CachedList.ContainsKey(current.FullName.ToUpper()))
                            {
                                newFiles.Add(current);
                            }

                        }
                    }
                    _CachedList = newCachedList;
                    directoryListing = newFiles.ToArray();
                }
                return directoryListing;
            }
        }

        protected FileCache _FileCache { get; set; }

        protected abstract FileInfoWrapper[] GetFiles();

        public string Path
        {
            get; set;
        }

        public bool IncludeSubdirectories
        {
            get;
            set;
        }

        public NotifyFilters NotifyFilter
        {
            get;
            set;
        }

        public string Filter
        {
            get;
            set;
        }

        private bool _EnableRaisingEvents;

        /// <summary>
        /// Starts at construction time, so the first pass waits a full interval.
        /// </summary>
        private DateTime LastPolled = DateTime.Now;

        public bool EnableRaisingEvents
        {
            get
            {
                return _EnableRaisingEvents;
            }
            // Every set, including false, restarts the interval and runs the hook; setting false
            // during a pass stops the TakeWhile before the next file.
            set
            {
                _EnableRaisingEvents = value;
                LastPolled = DateTime.Now;
                OnEneableRaisingEventsChanged();
            }
        }

        protected virtual void OnEneableRaisingEventsChanged()
        {
            EnsureCache();
        }

        /// <summary>
        /// Builds the cache only once, from the current listing. If GetFiles throws, the error is
        /// reported and the cache stays null, so passes raise nothing until a later set of
        /// EnableRaisingEvents succeeds.
        /// </summary>
        protected void EnsureCache()
        {
            try
            {
                if (_FileCache == null)
                {
                    _FileCache = new FileCache(GetFiles());
                }
            }
            catch (Exception ex)
            {
                OnError(new ErrorEventArgs(ex));
            }
        }

        public event FileSystemEventHandler Created;

        public event ErrorEventHandler Error;

        /// <summary>
        /// Subclasses return false to block Poll, for example when no path is set.
        /// </summary>
        protected virtual bool CanPoll => true;

        public void Poll()
        {
            if (_CurrentlyPolling)
            {
                return;
            }

            // Rechecks the flag inside the lock, so two concurrent callers cannot both queue a
            // pass.
            lock (_Locker)
            {
                if (!CanPoll || !EnableRaisingEvents || _CurrentlyPolling)
                {
                    return;
                }

                if ((DateTime.Now - LastPolled).TotalSeconds < PollingIntervalInSeconds)
                {
                    return;
                }
                // Set before queueing and inside the lock, so a caller arriving before the worker
                // starts sees it.
                _CurrentlyPolling = true;
                ThreadPool.QueueUserWorkItem(PerformPolling);
            }
        }
    }
}
