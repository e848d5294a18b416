/*
 * Implements IGitController for the case where no repository is available. IsRepositoryOpen
 * reports false, and GetRepositoryStatus and GetBranches return empty results. Every other member
 * throws NullGitRepositoryException. Status and branch-list queries therefore succeed with empty
 * data, while any call that would read or change a repository fails at once. Checking
 * IsRepositoryOpen first lets a caller avoid those exceptions.
 */
using Selmerel.Core.Versioning.Git;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Selmerel.Core
{
    public class GitNullController : IGitController
    {
        /// <summary>
        /// Constant false, so a caller can test it before calling any of the members below that
        /// throw.
        /// </summary>
        public bool IsRepositoryOpen => false;

        public void Commit(string message) =>
            throw new NullGitRepositoryException();

        public void Push() =>
            throw new NullGitRepositoryException();

        /// <summary>
        /// The Task-returning members are not declared async, so the exception is thrown at the
        /// call itself rather than stored in a returned Task, and no await is ever reached.
        /// </summary>
        public Task PushAsync() =>
            throw new NullGitRepositoryException();

        public void Stage() =>
            throw new NullGitRepositoryException();

        public void Stage(IEnumerable<string> paths) =>
            throw new NullGitRepositoryException();

        public void Unstage() =>
            throw new NullGitRepositoryException();

        public void Unstage(IEnumerable<string> paths) =>
            throw new NullGitRepositoryException();

        /// <summary>
        /// Returns the shared Empty status instead of throwing, so status queries succeed with no
        /// repository.
        /// </summary>
        public GitRepoStatusInfo GetRepositoryStatus() => GitRepoStatusInfo.Empty;

        public void UndoChanges(IEnumerable<string> filePaths) =>
            throw new NullGitRepositoryException();

        public void DeleteFiles(IEnumerable<string> filePaths) =>
            throw new NullGitRepositoryException();

        /// <summary>
        /// Yields an empty sequence for both local and remote requests, whatever isRemote is.
        /// Array.Empty returns a cached instance, so repeated calls allocate nothing.
        /// </summary>
        public IEnumerable<string> GetBranches(bool isRemote) => Array.Empty<string>();

        public void MergeFromBranch(string sourceBranchs) =>
            throw new NullGitRepositoryException();

        public void Pull() =>
            throw new NullGitRepositoryException();

        public Task PullAsync() =>
            throw new NullGitRepositoryException();

        public void Fetch() =>
            throw new NullGitRepositoryException();

        public Task FetchAsync() =>
            throw new NullGitRepositoryException();

        public void CreateNewBranch(string newBranchName, string sourceBranchName) =>
            throw new NullGitRepositoryException();

        public void DeleteBranch(string branchName) =>
            throw new NullGitRepositoryException();

        /// <summary>
        /// Unlike the status and branch queries, reading the current branch throws, so a caller
        /// that lists branches without error can still fail here.
        /// </summary>
        public string GetCurrentBranch() =>
            throw new NullGitRepositoryException();

        public Task CheckOutBranch(string branchName, bool isRemote) =>
            throw new NullGitRepositoryException();

        public void AddOrUpdateRemoteInfo(string newRemoteName, string newRemoteUrl) =>
            throw new NullGitRepositoryException();

        public IEnumerable<GitRemote> GetRemotesInfo() =>
            throw new NullGitRepositoryException();

        /// <summary>
        /// The defaults for branchName and commitCount are never read, because the body throws
        /// before using any argument.
        /// </summary>
        public IEnumerable<GitCommit> GetBranchHistory(string branchName = null, int commitCount = 50) =>
            throw new NullGitRepositoryException();

        public IEnumerable<GitConflict> GetConflicts() => throw new NullGitRepositoryException();

        public void UpdateConnectInfoInProvider(GitConnectInfo connectInfo) =>
            throw new NullGitRepositoryException();

        public int GetOutgoingCommitsCount() => throw new NullGitRepositoryException();

        public string GetWorkingDirectory() =>
            throw new NullGitRepositoryException();

        public IEnumerable<GitCommittedFile> GetCommittedFiles(string commitSha) =>
            throw new NullGitRepositoryException();

        public string RenameBranch(string branchName, string newBranchName) =>
            throw new NullGitRepositoryException();

        public void ResolveFileMergeConflict(string conflictedFilePath, GitMergeOption option) =>
            throw new NullGitRepositoryException();

        public void PreviewFileMergeConflict(string conflictedFilePath, GitMergeOption option) =>
            throw new NullGitRepositoryException();
        public void Revert(string commitSha) =>
            throw new NullGitRepositoryException();

        public void Reset(ResetType type) => throw new NullGitRepositoryException();
        /// <summary>
        /// Throws instead of returning a Stream, so no stream is ever created that a caller would
        /// need to dispose.
        /// </summary>
        public Stream GetCommittedFileStream(string commitSha, string filePath) => 
            throw new NullGitRepositoryException();

        public GitCommit GetLatestCommit() => throw new NullGitRepositoryException();

        public GitRepositoryInfo GetRepositoryInfo() => throw new NullGitRepositoryException();

        public bool IsCheckoutCompleted() => throw new NullGitRepositoryException();
    }
}
