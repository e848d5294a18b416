/*
 * Watches a repository folder tree for name changes and writes of files and directories, and turns
 * a burst of events into one refresh of the Git changes browser. Each create, change, rename or
 * delete event that is not for a Git metadata file restarts a 2-second timer. When the timer
 * elapses, it stops itself and refreshes through GitBrowsersManager. Raising events is off until
 * StartWatcher is called; StopWatcher detaches events and disposes the timer and the watcher.
 * Watcher errors and handling errors appear as an error toast.
 */
using Selmerel.QueryEditor.Git.Managers;
using Selmerel.Scheduler;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using Selmerel.WindowsControls;
using FileSystemWatcherWrapper = Selmerel.DataContracts.Files.FileSystemWatcherWrapper;

namespace Selmerel.QueryEditor
{
    public class GitRepositoryWatcher : FileSystemWatcherWrapper
    {
        private readonly GitBrowsersManager _BrowsersManager;
        private readonly GitFileManager _FileManager;
        private readonly System.Timers.Timer RefreshTimer;

        public GitRepositoryWatcher(string repoPath) : base(repoPath)
        {
            // Off until StartWatcher, so constructing the object raises no events.
            EnableRaisingEvents = false;
            IncludeSubdirectories = true;
            NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
            RefreshTimer = new System.Timers.Timer
            {
                Interval = 2000,
            };
            RefreshTimer.Elapsed += RefreshTimerOnTick;
            _BrowsersManager = new GitBrowsersManager(false);
            _FileManager = new GitFileManager();
        }

        public void StartWatcher()
        {
            EnableRaisingEvents = true;
        }

        public void StopWatcher()
        {
            EnableRaisingEvents = false;
            DetachEvents();
            RefreshTimer.Stop();
            RefreshTimer.Dispose();
            Dispose(disposing: true);
        }

        protected override void WatcherOnCreated(object sender, FileSystemEventArgs e)
        {
            HandleWatcherEvent(e.Name);
        }

        protected override void WatcherOnChanged(object sender, FileSystemEventArgs e)
        {
            HandleWatcherEvent(e.Name);
        }

        protected override void WatcherOnRenamed(object sender, RenamedEventArgs e)
        {
            HandleWatcherEvent(e.Name);
        }

        protected override void WatcherOnDeleted(object sender, FileSystemEventArgs e)
        {
            HandleWatcherEvent(e.Name);
        }

        protected override void WatcherOnError(object sender, ErrorEventArgs e)
        {
            ToastNotification.ShowError(e.GetException());
        }

        /// <summary>
        /// The name from the event args is the path relative to the watched folder.
        /// </summary>
        private void HandleWatcherEvent(string path)
        {
            try
            {
                if (_FileManager.IsGitMetaFile(path))
                    return;

                ResetRefreshTimer();
            }
            catch (Exception ex)
            {
                // Handling errors go through the same path as watcher errors, so they also end up
                // as a toast.
                WatcherOnError(this, new ErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, and this handler is async void, so exceptions
        /// from the refresh have to be caught here.
        /// </summary>
        private async void RefreshTimerOnTick(object? sender, EventArgs e)
        {
            try
            {
                await PerformRefresh();
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        private void ResetRefreshTimer()
        {
            // Stop followed by Start restarts the interval from zero, so each new event pushes the
            // refresh back.
            RefreshTimer.Stop();
            RefreshTimer.Start();
        }

        private async Task PerformRefresh()
        {
            // System.Timers.Timer repeats by default; stopping it here gives one refresh per quiet
            // period instead of one every 2 seconds.
            RefreshTimer.Stop();
            await _BrowsersManager.RefreshGitChangesControl();
        }

    }
}
