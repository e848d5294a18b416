/*
 * Keeps the SQLite full-text search index in step with project changes. Each handler first checks
 * cancellation and whether advanced search is available, then works out file paths on the calling
 * thread. It then starts a fire-and-forget async method that waits on a one-slot semaphore and
 * runs the index calls in thread-pool tasks, so only one index operation runs at a time. Handlers
 * return true once the work has started, not once the index is updated. When an index call reports
 * a deleted search database, advanced search is set up again for the open project; other errors go
 * to the output window.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    public class ProjectObserverSQLiteFullTextSearch: ProjectObserverBase
    {
        /// <summary>
        /// Shared by every handler and index task. After Dispose cancels it, waiting index tasks
        /// stop and handlers return false.
        /// </summary>
        readonly CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// One slot, so two index updates never work on the index at the same time.
        /// </summary>
        readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Read on each use, so it always reflects the client's current search component.
        /// </summary>
        IFTSProvider FTSSearch => JaldaLinContext.Client.FullTextSearchComponent;
        private ProjectController Controller => (ProjectController)JaldaLinContext.ProjectController;
        
        /// <summary>
        /// Setup errors are logged here rather than rethrown, because the callers are async void
        /// index methods with no caller to catch them.
        /// </summary>
        private void HandleDatabaseFileDeleted()
        {
            try
            {
                // Setup runs again only when a project is open and the feature is on, using the
                // project file path.
                if (Controller.Project != null && Controller.IsAdvancedSearchFeatureEnabled)
                {
                    Controller.AdvancedSearchSetup(Controller.ProjectFilePath);
                }
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
            }
        }
        private bool IsAdvancedSearchAvailable()
        {
            // NullFullTextSearch stands for no provider; in that case the handlers return true
            // without doing anything.
            return Controller.IsAdvancedSearchFeatureEnabled && FTSSearch is not NullFullTextSearch;
        }

        public override bool Added(ProjectItem[] items, ProjectItemFolder container)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if (!IsAdvancedSearchAvailable())
                {
                    return true;
                }

                // Collects the item paths themselves plus the top-level files of any folder items,
                // resolved now, before indexing starts.
                var filePaths = items.Select(x => x.GetItemPath())
                    .Concat(items.GetFileNamesFromFolders())
                    .ToArray();

                AddFilesToIndex(filePaths);
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
                return false;
            }
        }

        /// <summary>
        /// Being async void, this method gives the caller nothing to await, so every failure is
        /// caught and reported inside it.
        /// </summary>
        private async void AddFilesToIndex(string[] filePaths)
        {
            bool acquired = false;
            try
            {
                // A cancelled wait lands in the general catch below and is logged.
                await _semaphore.WaitAsync(_cts.Token);
                acquired = true;
                // The blocking index call runs on a thread-pool thread while the semaphore is
                // held.
                await Task.Run(() =>
                {
                    FTSSearch.PopulateIndex(filePaths);
                }, _cts.Token);
            }
            catch(AdvancedSearchDatabaseDeletedException)
            {
                // A deleted database is not logged as an error; search setup is run again instead.
                HandleDatabaseFileDeleted();
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
            }
            finally
            {
                // Release runs only when WaitAsync has acquired the semaphore.
                if (acquired)
                {
                    _semaphore.Release();
                }
            }
        }

        public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if (!IsAdvancedSearchAvailable())
                {
                    return true;
                }

                // Removed items are located from the container's path plus each item name, and
                // folder contents are listed recursively under those paths.
                var filePaths = items.Select(x => (container.GetDeletedItemPath(x.Name)))
                    .Concat(items.GetFileNamesFromFolders(container))
                    .ToArray();

                // Started without awaiting, so a true result only means the removal was started.
                DeleteFilesFromIndex(filePaths);
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
                return false;
            }
        }

        private async void DeleteFilesFromIndex(string[] filePaths)
        {
            bool acquired = false;
            try
            {
                await _semaphore.WaitAsync(_cts.Token);
                acquired = true;
                await Task.Run(() =>
                {
                    FTSSearch.DeleteFromIndex(filePaths);
                }, _cts.Token);
            }
            catch (AdvancedSearchDatabaseDeletedException)
            {
                HandleDatabaseFileDeleted();
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
            }
            finally
            {
                if (acquired)
                {
                    _semaphore.Release();
                }
            }
        }

        public override bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if (!IsAdvancedSearchAvailable())
                {
                    return true;
                }

                // The old path is rebuilt from the container and the previous name; the new path
                // comes from the item as it is now.
                var previousFilePath = container.GetDeletedItemPath(previousName);
                var updatedFilePath = item.GetItemPath();

                RenameItemInIndex(updatedFilePath, previousFilePath);
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
                return false;
            }
        }

        private async void RenameItemInIndex(string newFilePath, string previousFilePath)
        {
            bool acquired = false;
            try
            {
                await _semaphore.WaitAsync(_cts.Token);
                acquired = true;
                // The path update runs first and the file-name update second; each inner task is
                // awaited before the next one starts.
                await Task.Run(async () =>
                {
                    await Task.Run(() =>
                    {
                        FTSSearch.UpdateFilePathInIndex(newFilePath, previousFilePath);
                    }, _cts.Token);

                    await Task.Run(() =>
                    {
                        // The new file name is the text after the last backslash, for example
                        // C:\proj\flows\load.flow gives load.flow.
                        FTSSearch.UpdateFileNameInIndex(newFilePath, newFilePath.Split('\\').Last());
                    }, _cts.Token);
                }, _cts.Token);
            }
            catch (AdvancedSearchDatabaseDeletedException)
            {
                HandleDatabaseFileDeleted();
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
            }
            finally
            {
                if (acquired)
                {
                    _semaphore.Release();
                }
            }
        }

        public override bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if (!IsAdvancedSearchAvailable())
                {
                    return true;
                }

                // The old path uses the previous container with the item's current name, because a
                // move does not change the name.
                var previousFilePath = previousContainer.GetDeletedItemPath(item.Name);
                var updatedFilePath = item.GetItemPath();

                MoveItemInIndex(updatedFilePath, previousFilePath);
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
                return false;
            }
        }

        private async void MoveItemInIndex(string newFilePath, string previousFilePath)
        {
            bool acquired = false;
            try
            {
                await _semaphore.WaitAsync(_cts.Token);
                acquired = true;
                // Only the stored path is updated, unlike a rename, which also updates the stored
                // file name.
                await Task.Run(() =>
                {
                    FTSSearch.UpdateFilePathInIndex(newFilePath, previousFilePath);
                }, _cts.Token);
            }
            catch (AdvancedSearchDatabaseDeletedException)
            {
                HandleDatabaseFileDeleted();
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
            }
            finally
            {
                if (acquired)
                {
                    _semaphore.Release();
                }
            }
        }

        public override bool Modified(ProjectItem item)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if(!IsAdvancedSearchAvailable())
                {
                    return true;
                }

                var filePath = item.GetItemPath();

                // A modified file is reindexed as a batch of one.
                ReindexItems(new[] { filePath });
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
                return false;
            }
        }

        private async void ReindexItems(string[] filePaths)
        {
            bool acquired = false;
            try
            {
                await _semaphore.WaitAsync(_cts.Token);
                acquired = true;
                await Task.Run(async () =>
                {
                    // Deletion finishes before repopulation starts, because the inner tasks are
                    // awaited one after the other.
                    await Task.Run(() =>
                    {
                        FTSSearch.DeleteFromIndex(filePaths);
                    }, _cts.Token);

                    await Task.Run(() =>
                    {
                        FTSSearch.PopulateIndex(filePaths);
                    }, _cts.Token);
                }, _cts.Token);
            }
            catch (AdvancedSearchDatabaseDeletedException)
            {
                HandleDatabaseFileDeleted();
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectSearch, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
            }
            finally
            {
                if (acquired)
                {
                    _semaphore.Release();
                }
            }
        }

        public override bool Excluded(ProjectItem[] items, ProjectItemFolder container)
        {
            // Exclusion removes the files from the index in the same way as a deletion, and
            // un-exclusion below indexes them in the same way as an addition.
            return Deleted(items, container);
        }

        public override bool Unexcluded(ProjectItem[] items, ProjectItemFolder container)
        {
            return Added(items, container);
        }

        /// <summary>
        /// Cancels any waiting index tasks before disposing the token. The semaphore is not
        /// disposed, because a running index task still releases it when it ends.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancelling makes any waiting WaitAsync throw, and the general catch logs it;
                // later handler calls return false.
                _cts.Cancel();
                _cts.Dispose();
            }

            base.Dispose(disposing);
        }

    }
}
