/*
 * Controller for one repository path, built around a Git provider that is created in the
 * constructor. Most methods pass straight through to that provider. Push, pull and fetch run
 * through a background engine while the provider's progress events drive the shared progress bar.
 * If one of them fails, the bar is hidden with the error message and the exception is rethrown.
 * Merge and pull conflicts become exceptions. Conflict previews are written to temporary files
 * that are deleted when their document closes.
 */
using Selmerel.Core;
using Selmerel.QueryEditor.Git.Managers;
using Selmerel.Git;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core.Versioning.Git;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Used to provide an instance of <see cref="GitProvider"/>. Contains all Git Operations
    /// for any API Git needs
    /// </summary>
    public class GitController : IGitController
    {
        /// <summary>
        /// The provider is fixed for the controller's lifetime, so every operation acts on the
        /// repository path given to the constructor.
        /// </summary>
        private IGitProvider GitProvider { get; }
        private readonly GitFileManager _FileManager;
        /// <summary>
        /// This is the same singleton the engines use. It is needed here only to hide the bar when
        /// an async operation fails.
        /// </summary>
        public ProgressBarController ProgressBarUpdate = ProgressBarController.GetInstance();

        /// <summary>
        /// This is constant: the factory builds this class only for a non-empty path it has
        /// checked, and returns GitNullController otherwise.
        /// </summary>
        public bool IsRepositoryOpen => true;


        public GitController(string path)
        {
            _FileManager = new GitFileManager();

            GitProvider = new GitProvider(JaldaLinContext.GitConnectInfo, path);

            // Only the first remote is made active. With no remotes, no remote is set on the
            // provider.
            var remote = GitProvider.GetRemotesInfo().FirstOrDefault();

            if (remote != null)
            {
                GitProvider.SetRemoteInfo(remote.Name, remote.Url);
            }
        }

        public void UpdateConnectInfoInProvider(GitConnectInfo connectInfo)
        {
            if (connectInfo == null)
            {
                // A null connect info is rejected before it reaches the provider, so the previous
                // settings stay in place.
                throw new Exception(Messages.GitConnectInfoNullExceptionMessage.Text);
            }

            GitProvider.SetConnectInfo(connectInfo);
        }

        public void Commit(string message)
        {
            GitProvider.Commit(message);
        }

        public IEnumerable<GitCommit> GetBranchHistory(string branchName = null, int commitCount = 50)
        {
            return GitProvider.GetBranchHistory(branchName, commitCount);
        }

        public void Push()
        {
            GitProvider.Push();
        }

        /// <summary>
        /// Performs the push as a background task and updates the progress bar.
        /// </summary>
        /// <returns>The <see cref="Task">.</returns>
        /// <exception cref="Exception">Any <see cref="Exception"/> what may have been thrown in the process.</exception>
        public async Task PushAsync()
        {
            try
            {
                // The engine's constructor shows the progress bar. The handler is attached before
                // the push starts, so early progress events reach the bar.
                var engine = new GitAsyncEngineNoParamMethod();
                GitProvider.PushProgress += OnPushOperation;
                await engine.PerformAsync(Push, Strings.GitPushingProgress);
                GitProvider.PushProgress -= OnPushOperation;

                // The local function captures this call's engine. For example, 30 of 120 objects
                // is reported as 25%.
                void OnPushOperation(int processedObjects, int totalObjects)
                {
                    engine.UpdateProgressBar(Strings.GitPushingProgress, processedObjects, totalObjects);
                }
            }
            catch (Exception e)
            {
                // The bar is hidden with the error text. The bare throw keeps the original stack
                // for the calling command's error toast.
                ProgressBarUpdate.HideProgressBar(e.Message);
                throw;
            }
        }

        public void Pull()
        {
            var result = GitProvider.Pull();

            // Only a conflict outcome is turned into an exception; any other merge outcome counts
            // as success.
            if(result == MergeOutcome.Conflicts)
            {
                throw new Exception(Messages.GitPullConflictsException.Text);
            }
        }

        /// <summary>
        /// Performs the pull as a background task and updates the progress bar.
        /// </summary>
        /// <returns>The <see cref="Task">.</returns>
        /// <exception cref="Exception">Any <see cref="Exception"/> what may have been thrown in the process.</exception>
        public async Task PullAsync()
        {
            try
            {
                // This follows the same pattern as PushAsync, with the pull progress event and the
                // pulling message.
                var engine = new GitAsyncEngineNoParamMethod();
                GitProvider.PullProgress += OnPullOperation;
                await engine.PerformAsync(Pull, Strings.GitPullingProgress);
                GitProvider.PullProgress -= OnPullOperation;

                void OnPullOperation(int processedObjects, int totalObjects)
                {
                    engine.UpdateProgressBar(Strings.GitPullingProgress, processedObjects, totalObjects);
                }
            }
            catch (Exception e)
            {
                ProgressBarUpdate.HideProgressBar(e.Message);
                throw;
            }
        }

        public void Fetch()
        {
            GitProvider.Fetch();
        }

        /// <summary>
        /// Performs the fetch as a background task and updates the progress bar.
        /// </summary>
        /// <returns>The <see cref="Task">.</returns>
        /// <exception cref="Exception">Any <see cref="Exception"/> what may have been thrown in the process.</exception>
        public async Task FetchAsync()
        {
            try
            {
                // This follows the same pattern as PushAsync, with the fetch progress event and
                // the fetching message.
                var engine = new GitAsyncEngineNoParamMethod();
                GitProvider.FetchProgress += OnFetchOperation;
                await engine.PerformAsync(Fetch, Strings.GitFetchingProgress);
                GitProvider.FetchProgress -= OnFetchOperation;

                void OnFetchOperation(int processedObjects, int totalObjects)
                {
                    engine.UpdateProgressBar(Strings.GitFetchingProgress, processedObjects, totalObjects);
                }
            }
            catch (Exception e)
            {
                ProgressBarUpdate.HideProgressBar(e.Message);
                throw;
            }
        }

        public void Stage()
        {
            GitProvider.Stage();
        }

        public void Stage(IEnumerable<string> paths)
        {
            GitProvider.Stage(paths);
        }

        public void Unstage()
        {
            GitProvider.Unstage();
        }

        public void Unstage(IEnumerable<string> paths)
        {
            GitProvider.Unstage(paths);
        }

        public GitRepoStatusInfo GetRepositoryStatus()
        {
            return GitProvider.GetRepositoryStatus();
        }

        public void UndoChanges(IEnumerable<string> filePaths)
        {
            GitProvider.UndoChanges(filePaths);
        }

        public void DeleteFiles(IEnumerable<string> filePaths)
        {
            // Paths are relative to the working directory and are joined with it before each file
            // is deleted.
            filePaths.ForEach(filePath => 
                              FilePath.DeleteFile(FilePath.Combine(GitProvider.GetWorkingDirectory(), filePath)));
        }

        public string GetCurrentBranch()
        {
            return GitProvider.GetCurrentBranch();
        }

        public IEnumerable<string> GetBranches(bool isRemote)
        {
            // The list is fetched once. For remote branches it is then filtered lazily by the
            // local function.
            var branches = GitProvider.RetrieveBranches(isRemote);

            if (isRemote)
            {
                return RetrieveBranchesExceptHead();
            }

            return branches;

            IEnumerable<string> RetrieveBranchesExceptHead()
            {
                return branches.Where(branch =>
                {
                    // Only the last path segment is compared, and case-sensitively: "origin/HEAD"
                    // is dropped, while "origin/feature/HEADER" and "origin/head" are kept.
                    var lastBranchName = branch.Split("/").LastOrDefault();
                    return lastBranchName?.Equals("HEAD") == false;
                });
            }
        }

        public Task CheckOutBranch(string branchName, bool isRemote)
        {
            // The checkout runs on the thread pool. If the provider throws, the returned task
            // faults instead of the call throwing.
            return Task.Run(() =>
            {
                if (isRemote)
                {
                    GitProvider.CheckoutRemoteBranch(branchName);
                    return;
                }

                GitProvider.Checkout(branchName);
            });
        }

        public void CreateNewBranch(string newBranchName, string sourceBranchName)
        {
            GitProvider.CreateBranch(newBranchName, sourceBranchName);
        }

        public void DeleteBranch(string branchName)
        {
            GitProvider.DeleteBranch(branchName);
        }

        public void MergeFromBranch(string sourceBranch)
        {
            var result = GitProvider.Merge(sourceBranch);
            
            if(result == MergeOutcome.Conflicts)
            {
                throw new Exception(Messages.GitMergeConflictsException.Text);
            }
        }

        public IEnumerable<GitConflict> GetConflicts()
        {
            return GitProvider.GetConflicts();
        }

        public void AddOrUpdateRemoteInfo(string newRemoteName, string newRemoteUrl)
        {
            // Whether a remote already exists decides between adding and updating. The first
            // remote's own name is not compared with the new name.
            var firstRemote = GitProvider.GetRemotesInfo().FirstOrDefault();

            if (firstRemote is null)
            {
                GitProvider.AddRemote(newRemoteName, newRemoteUrl);
                return;
            }

            GitProvider.UpdateRemote(newRemoteName, newRemoteUrl);
        }

        public IEnumerable<GitRemote> GetRemotesInfo()
        {
            return GitProvider.GetRemotesInfo();
        }

        public int GetOutgoingCommitsCount()
        {
            return GitProvider.GetOutgoingCommitsCount();
        }

        public string GetWorkingDirectory()
        {
            return GitProvider.GetWorkingDirectory();
        }

        public IEnumerable<GitCommittedFile> GetCommittedFiles(string commitSha)
        {
            // A null or empty sha returns an empty sequence without calling the provider.
            if (!string.IsNullOrEmpty(commitSha))
            {
                return GitProvider.GetCommittedFiles(commitSha);
            }

            return Enumerable.Empty<GitCommittedFile>();
        }

        public string RenameBranch(string branchName, string newBranchName)
        {
            return GitProvider.RenameBranch(branchName, newBranchName);
        }

        public void ResolveFileMergeConflict(string conflictedFilePath, GitMergeOption option)
        {
            if (string.IsNullOrEmpty(conflictedFilePath))
            {
                // A missing path throws an exception that carries the chosen option.
                throw new GitMergeOptionFileContentNullException(option);
            }

            // For any option except Manual, the provider's version of the file overwrites the
            // working copy. With Manual the user's edits are kept. In both cases the file is then
            // staged, which marks the conflict as resolved.
            if (option != GitMergeOption.Manual)
            {
                var fileStream = GitProvider.GetMergeOptionFileStream(conflictedFilePath, option);
                var conflictedFile = _FileManager.GetConflictedFileForResolve(GitProvider.GetWorkingDirectory(), conflictedFilePath);
                conflictedFile = _FileManager.OverwriteConflictedFile(conflictedFile, fileStream);
                // The overwritten file is closed before the path is staged.
                conflictedFile.Close();
            }

            GitProvider.Stage(new[] { conflictedFilePath });
        }

        /// <summary>
        /// Opens the given file (Ours/Theirs) in readonly mode for previewing
        /// </summary>
        /// <param name="conflictedFilePath">The file path with which to preview, must exist in the repo</param>
        /// <param name="option">The option which is either theirs or ours</param>
        public void PreviewFileMergeConflict(string conflictedFilePath, GitMergeOption option)
        {
            if (string.IsNullOrEmpty(conflictedFilePath))
            {
                return;
            }

            var stream = GitProvider.GetMergeOptionFileStream(conflictedFilePath, option);
            var fullFilePath = FilePath.Combine(GitProvider.GetWorkingDirectory(), conflictedFilePath);
            // Ours is labelled "Current", and every other option "Incoming".
            var tag = option == GitMergeOption.Ours ? "Current" : "Incoming";
            var name = FilePath.GetFileNameWithoutExtension(fullFilePath);
            name = name + " Readonly";
            // The temp name has no GUID. Previewing the same file with the same option therefore
            // reuses one path, and any document already open on it is closed first so the file can
            // be rewritten.
            var tmp = TempFileManager.GetTempFileNameNoGuid(name, tag, FilePath.GetExtension(fullFilePath));
            IdeManager.Instance.GetDocumentIfAlreadyOpen(tmp)?.CloseHolder();
            var tempFile = FilePath.OpenWrite(tmp);
            // The file is truncated first, so a shorter version does not leave the tail of an
            // earlier preview behind.
            tempFile.SetLength(0);
            stream.CopyTo(tempFile);
            tempFile.Close();
            IdeManager.Instance.CreateFileDocumentAndOpen(tmp);
            // The temp file is deleted when the document showing it is closed.
            IdeManager.Instance.DocumentClosed += (sender, e) =>
            {
                if (e.Window.FileName == tmp)
                {
                    FilePath.DeleteFileIfExists(tmp);
                }
            };
        }

        public void Revert(string commitSha)
        {
            GitProvider.Revert(commitSha);
        }

        public void Reset(ResetType type)
        {
            GitProvider.Reset(type);
        }

        public Stream GetCommittedFileStream(string commitSha, string filePath) => GitProvider.GetCommittedFileStream(commitSha, filePath);

        public GitCommit GetLatestCommit() => GitProvider.GetLatestCommit();
        public GitRepositoryInfo GetRepositoryInfo() => GitProvider.GetRepositoryInfo();
        
        public bool IsCheckoutCompleted() => GitProvider.CheckingOut;
    };
}
