/*
 * Exposes a FileSystemWatcher through the monitor interfaces. The constructor builds a watcher for
 * the path and hooks its five events, and each handler re-raises the matching public event with
 * the watcher's own sender and arguments. The configuration properties read and write the watcher
 * directly, so nothing is reported until EnableRaisingEvents is set to true. Disposal releases the
 * watcher before the base disposal runs.
 */
using System.IO;
using Selmerel.Core;

namespace Selmerel.DataContracts.Files
{
    public class FileSystemWatcherWrapper : DisposableBase, IFileSystemMonitor, IFileArrivalMonitor, IFileArrivalPoller
    {
        private readonly FileSystemWatcher Watcher;

        public event FileSystemEventHandler Created;

        public event FileSystemEventHandler Changed;

        public event FileSystemEventHandler Deleted;

        public event RenamedEventHandler Renamed;

        public event ErrorEventHandler Error;

        public FileSystemWatcherWrapper(string path)
        {
            // FileSystemWatcher's constructor throws if the path is null, empty or not an existing
            // directory, so the wrapper cannot be built for a missing folder.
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

        /// <summary>
        /// The handlers are virtual so subclasses can intercept them; an override that skips the
        /// base call stops the public event. When there are no subscribers, the null-conditional
        /// call does nothing.
        /// </summary>
        protected virtual void WatcherOnCreated(object sender, FileSystemEventArgs e)
        {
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
            Watcher?.Dispose();
            base.Dispose(disposing);
        }

        public bool EnableRaisingEvents
        {
            get { return Watcher.EnableRaisingEvents; }
            set { Watcher.EnableRaisingEvents = value; }
        }

        public string Filter
        {
            get { return Watcher.Filter; }
            set { Watcher.Filter = value; }
        }

        public bool IncludeSubdirectories
        {
            get { return Watcher.IncludeSubdirectories; }
            set { Watcher.IncludeSubdirectories = value; }
        }

        public NotifyFilters NotifyFilter
        {
            get { return Watcher.NotifyFilter; }
            set { Watcher.NotifyFilter = value; }
        }

        public string Path
        {
            get { return Watcher.Path; }
            set { Watcher.Path = value; }
        }

        /// <summary>
        /// Polling does nothing here, because changes arrive as watcher events instead of being
        /// fetched on demand.
        /// </summary>
        void IFileArrivalPoller.Poll()
        {
        }
    }
}
