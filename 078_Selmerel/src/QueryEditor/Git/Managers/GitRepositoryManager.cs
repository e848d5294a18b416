/*
 * Opens, closes, creates and clones Git repositories, keeping the shared Git controller, the
 * recent list, the dock windows and a file watcher in step. Opening validates the folder and
 * closes any open repository. It then installs a new controller for the path, records the path in
 * the recent list, shows and refreshes the dock windows, and starts a watcher. Create and clone do
 * their Git work through the async engine and then reuse OpenRepository; on failure they hide the
 * progress bar with the error message and rethrow. Dispose stops the watcher.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.IO;
using System.Threading.Tasks;
using Selmerel.Core.Versioning.Git;
using Selmerel.Git;
using Selmerel.IDE;

namespace Selmerel.QueryEditor.Git.Managers
{
    public class GitRepositoryManager : DisposableBase
    {
        private readonly GitBrowsersManager _BrowsersManager;
        private readonly GitControllerFactory _ControllerFactory;
        private readonly GitFileManager _FileManager;
        private readonly GitMruManager _MruManager;
        /// <summary>
        /// Null while no repository is open; AttachRepositoryWatcher sets it and
        /// DetachRepositoryWatcher clears it.
        /// </summary>
        private GitRepositoryWatcher _RepositoryWatcher;
        public ProgressBarController ProgressBarUpdate = ProgressBarController.GetInstance();
        public GitRepositoryManager()
        {
            _MruManager = new GitMruManager();
            _BrowsersManager = new GitBrowsersManager();
            _FileManager = new GitFileManager();
            // The factory receives this manager, and the controllers it creates are installed into
            // the shared JaldaLinContext.GitController.
            _ControllerFactory = new GitControllerFactory(this);
        }

        private GitConnectInfo ConnectInfo => JaldaLinContext.GitConnectInfo;
        
        public async Task OpenRepository(string path)
        {
            // The checks run in order: empty path, missing folder, then no .git folder. Each
            // throws with its own message before any state changes.
            _FileManager.ThrowIfPathEmpty(path);
            _FileManager.ThrowIfDirNotExists(path);
            ThrowIfNotAGitRepository(path);

            // The browsers stay visible because the new repository is shown in them straight
            // afterwards.
            if (JaldaLinContext.GitController.IsRepositoryOpen) 
                await CloseRepository(hideBrowsers: false);

            JaldaLinContext.GitController = _ControllerFactory.CreateInstance(path);

            _MruManager.AddGitRepositoryToMru(path);

            _BrowsersManager.ActivateGitDockWindows();
            await _BrowsersManager.RefreshGitDockWindows();
            AttachRepositoryWatcher(path);
        }

        public async Task CloseRepository(bool hideBrowsers = true)
        {
            // A controller with no path replaces the current one, and the browsers are refreshed
            // against it before they are hidden.
            JaldaLinContext.GitController = _ControllerFactory.CreateInstance();
            await _BrowsersManager.RefreshGitDockWindows();

            if (hideBrowsers) _BrowsersManager.HideGitDockWindows();
            DetachRepositoryWatcher();
        }

        public async Task CreateRepository(string path)
        {
            try
            {
                _FileManager.ThrowIfDirNotExists(path);
                ThrowIfAlreadyAGitRepository(path);

                // The README is written first so that the initial commit has a file to stage.
                var readMeFile = await CreateReadMeFileAsync(path);

                IGitProvider provider = new GitProvider(ConnectInfo, path);
                // Init, stage and commit run together in the engine under the creating message, in
                // that order.
                await new GitAsyncEngineNoParamMethod().PerformAsync(() =>
                               {
                                   provider.Init();
                                   provider.Stage(new[] { readMeFile });
                                   provider.Commit("Initial Commit");

                               }, Strings.GitCreatingEmptyRepository);

                // Validation, the watcher and the dock windows all come from OpenRepository, so
                // the new repository is handled like any other opened one.
                await OpenRepository(path);

                ToastNotification.ShowSuccess(Messages.GitCreateRepositoryOnSuccessMessage.Text);
            }
            catch (Exception exception)
            {
                // The progress bar is hidden with the error text, and the exception is rethrown so
                // the caller still sees the failure.
                ProgressBarUpdate.HideProgressBar(exception.Message);
                throw;
            }
        }

        public async Task CloneRepository(string path, GitRemote remote)
        {
            try
            {
                ThrowIfAlreadyAGitRepository(path);

                IGitProvider provider = new GitProvider(ConnectInfo, path, remote.Url, remote.Name);
                var engine = new GitAsyncEngineNoParamMethod();

                // Forwards the object counts to the progress bar under the cloning message; for
                // example, 250 processed objects out of 1000 are reported as such.
                provider.CloneProgress += (processedObjects, totalObjects) =>
                    engine.UpdateProgressBar(Strings.GitCloningProgress,
                        processedObjects,
                        totalObjects);

                await engine.PerformAsync(provider.Clone, Strings.GitCloningProgress);

                await OpenRepository(path);

                ToastNotification.ShowSuccess(Messages.GitCloneOnSuccessMessage.Text);
            }
            catch (Exception exception)
            {
                ProgressBarUpdate.HideProgressBar(exception.Message);
                throw;
            }
        }

        public bool IsGitRepository(string path)
        {
            // Only a .git directory inside the path makes it a repository.
            return FilePath.DirectoryExists(FilePath.Combine(path, ".git"));
        }

        protected override void Dispose(bool disposing)
        {
            DetachRepositoryWatcher();
            base.Dispose(disposing);
        }

        private void AttachRepositoryWatcher(string path)
        {
            _RepositoryWatcher = new GitRepositoryWatcher(path);
            _RepositoryWatcher.StartWatcher();
        }
        
        private void DetachRepositoryWatcher()
        {
            // Safe to call when no watcher is attached, so CloseRepository and Dispose can both
            // call it.
            if (_RepositoryWatcher == null) return;
            _RepositoryWatcher.StopWatcher();
            _RepositoryWatcher = null;
        }

        private async Task<string> CreateReadMeFileAsync(string rootDir)
        {
            // The file work runs on the thread pool. The stream writer is closed before the
            // stream, so its buffered text is flushed.
            return await Task.Run(() =>
            {
                var path = FilePath.Combine(rootDir, "README.md");

                var stream = FilePath.Create(path);

                var streamWriter = new StreamWriter(stream);
                streamWriter.WriteLine(Messages.GitInitialRepositoryWelcomeReadMeMessage.Text);
                streamWriter.Close();
                stream.Close();

                return path;
            });
        }

        public void ThrowIfNotAGitRepository(string path)
        {
            if (!IsGitRepository(path))
                throw new Exception(Strings.NotAValidGitRepository);
        }

        public void ThrowIfAlreadyAGitRepository(string path)
        {
            if (IsGitRepository(path))
                throw new Exception(Messages.GitAlreadyGitRepoExceptionMessage.Text);
        }
    }
}
