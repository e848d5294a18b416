/*
 * Adapts a FileSystemWatcher to the program's monitor and poller interfaces. The constructor hooks
 * each watcher event to a virtual handler, which raises the wrapper's own event of the same kind.
 * The properties read and write straight through to the watcher. FileInfoWrapper is a small holder
 * for a file's path, creation time and submission id.
 */
using Selmerel.Core;
using System;
using System.IO;

namespace Selmerel.DataContracts
{
    public class FileInfoWrapper
    {
        public FileInfoWrapper(string filePath, DateTime timeCreated, long subMissionId = 0)
        {
            SubmissionId = subMissionId;
            FullName = filePath;
            TimeCreated = timeCreated;
        }
        /// <summary>
        /// Name and Directory are worked out from FullName on each read, so they always follow the
        /// path given at construction.
        /// </summary>
        public string Name { get => FilePath.GetFileName(FullName); }
        public long SubmissionId { get; set; } = 0;
        public string FullName { get; }
        public string Directory { get => FilePath.GetDirectoryName(FullName, true); }
        public DateTime TimeCreated { get; set; }
    }
    public class FileSystemWatcherWrapper : DisposableBase, IFileSystemMonitor, IFileArrivalMonitor, IFileArrivalPoller
    {
        public event FileSystemEventHandler Created;
        public event FileSystemEventHandler Changed;
        public event FileSystemEventHandler Deleted;
        public event RenamedEventHandler Renamed;
        public event ErrorEventHandler Error;

        private readonly FileSystemWatcher Watcher;

        public FileSystemWatcherWrapper(string path)
        {
            // FileSystemWatcher raises nothing until EnableRaisingEvents is set to true, so that
            // must be set after subscribing.
            Watcher = new FileSystemWatcher(path);
            AttachEvents();
        }

        protected void AttachEvents()
        {
            Watcher.Created += WatcherOnCreated;
            Watcher.Changed += WatcherOnChanged;
            Watcher.Renamed += WatcherOnRenamed;
            Watcher.Deleted += WatcherOnDeleted;
            Watcher.Error += WatcherOnError;
        }

        protected void DetachEvents()
        {
            Watcher.Created -= WatcherOnCreated;
            Watcher.Changed -= WatcherOnChanged;
            Watcher.Renamed -= WatcherOnRenamed;
            Watcher.Deleted -= WatcherOnDeleted;
            Watcher.Error -= WatcherOnError;
        }

        protected virtual void WatcherOnCreated(object sender, FileSystemEventArgs e)
        {
            // The sender passed on is the inner FileSystemWatcher, not this wrapper. If nobody has
            // subscribed, the event is dropped.
            Created?.Invoke(sender, e);
        }

        protected virtual void WatcherOnChanged(object sender, FileSystemEventArgs e)
        {
            Changed?.Invoke(sender, e);
        }

        protected virtual void WatcherOnRenamed(object sender, RenamedEventArgs e)
        {
            Renamed?.Invoke(sender, e);
        }

        protected virtual void WatcherOnDeleted(object sender, FileSystemEventArgs e)
        {
            Deleted?.Invoke(sender, e);
        }

        protected virtual void WatcherOnError(object sender, ErrorEventArgs e)
        {
            Error?.Invoke(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the inner watcher stops it from raising further events, so no wrapper
            // event fires afterwards.
            Watcher?.Dispose();
            base.Dispose(disposing);
        }

        public bool EnableRaisingEvents
        {
            get => Watcher.EnableRaisingEvents;
            set => Watcher.EnableRaisingEvents = value;
        }

        public string Filter
        {
            get => Watcher.Filter;
            set => Watcher.Filter = value;
        }

        public bool IncludeSubdirectories
        {
            get => Watcher.IncludeSubdirectories;
            set => Watcher.IncludeSubdirectories = value;
        }

        public NotifyFilters NotifyFilter
        {
            get => Watcher.NotifyFilter;
            set => Watcher.NotifyFilter = value;
        }

        /// <summary>
        /// Changing Path points the same watcher and its subscriptions at another directory.
        /// </summary>
        public string Path
        {
            get => Watcher.Path;
            set => Watcher.Path = value;
        }
        /// <summary>
        /// The watcher pushes events as they happen, so polling has no work to do.
        /// </summary>
        void IFileArrivalPoller.Poll()
        {
            // Nothing to do
        }
    }
}
