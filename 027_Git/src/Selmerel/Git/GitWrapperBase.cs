/*
 * Holds the state shared by Git backends and declares the IGitProvider operations as abstract
 * members for a subclass to implement. The working directory is fixed at construction. The
 * connection details, remote name and URL can be replaced later through SetConnectInfo and
 * SetRemoteInfo, which assign without checks and leave validation to the caller. Url and
 * RemoteName expose the current remote so GitProvider can check it before cloning or updating a
 * remote.
 */
using System.Collections.Generic;
using System.IO;

using Selmerel.Core;
using Selmerel.Core.Versioning.Git;

namespace Selmerel.Git;

public abstract class GitWrapperBase : IGitProvider
{
    /// <summary>
    /// Readonly, so GetWorkingDirectory returns the constructor's value for the whole life of the
    /// object.
    /// </summary>
    protected readonly string _WorkingDirectory;

    /// <summary>
    /// Replaced by the reference passed to SetConnectInfo; the constructor instead stores a new
    /// GitConnectInfo built from its argument.
    /// </summary>
    protected GitConnectInfo _ConnectInfo;
    protected string _RemoteName;
    protected string _Url;

    /// <summary>
    /// Abstract, so each subclass decides how its transfer callbacks raise these events.
    /// </summary>
    public abstract event IGitProvider.TransferProgressDelegate CloneProgress;
    public abstract event IGitProvider.TransferProgressDelegate FetchProgress;
    public abstract event IGitProvider.TransferProgressDelegate PullProgress;
    public abstract event IGitProvider.TransferProgressDelegate PushProgress;

    /// <summary>
    /// A plain flag with no logic here; GitProvider reads and writes it through its own CheckingOut
    /// property.
    /// </summary>
    public bool CheckingOut { get; set; }

    /// <summary>
    /// No argument checks here; url may be null, and remote defaults to "origin".
    /// </summary>
    protected GitWrapperBase(GitConnectInfo connectInfo, string workingDirectory, string url, string remote = "origin")
    {
        _ConnectInfo = new GitConnectInfo(connectInfo);
        _WorkingDirectory = workingDirectory;
        _Url = url;
        _RemoteName = remote;
    }

    public string Url => _Url;

    public string RemoteName => _RemoteName;

    public abstract void Checkout(string branchName);

    public abstract void CheckoutRemoteBranch(string branchName);

    public abstract CherryPickOutcome CherryPick(string commitSha);

    public abstract void Clone();

    public abstract string Commit(string message);

    public abstract IEnumerable<GitCommit> GetBranchHistory(string branchName = null, int commitCount = 50);

    public abstract void DeleteBranch(string branchName);

    public abstract IEnumerable<GitDiffChangeInfo> Diff();

    public abstract void Fetch();

    public abstract GitCommit GetCommitFromId(string commitSha);

    public abstract string GetCurrentBranch();

    public abstract string Init();

    public abstract MergeOutcome Merge(string sourceBranchName);

    public abstract MergeOutcome Pull();

    public abstract void Push();

    public abstract RebaseOutcome Rebase(string branchName, string upstreamBranchName = null, string ontoBranchName = null);

    public abstract string AddRemote(string newRemoteName, string newRemoteUrl);

    public abstract string UpdateRemote(string newRemoteName, string newRemoteUrl);

    public abstract string RenameBranch(string branchName, string newBranchName);

    public abstract void Reset(ResetType resetType = ResetType.Mixed, string commitSha = null);

    public abstract IEnumerable<string> RetrieveBranches(bool isRemote);

    public abstract RevertOutcome Revert(string commitSha);

    public abstract void Stage();

    public abstract void Stage(IEnumerable<string> paths);

    public abstract void Unstage();

    public abstract void Unstage(IEnumerable<string> paths);

    public abstract void Stash(string comment = null);

    public abstract StashApplyOutcome StashPop(int index = 0);

    public abstract GitRepoStatusInfo GetRepositoryStatus();

    public abstract void UndoChanges(IEnumerable<string> filePaths);

    public abstract string CreateBranch(string newBranchName, string sourceBranchName);

    /// <summary>
    /// Assigns without validation; GitProvider rejects empty values before calling this.
    /// </summary>
    public void SetRemoteInfo(string remoteName, string remoteUrl)
    {
        _Url = remoteUrl;
        _RemoteName = remoteName;
    }

    public void SetConnectInfo(GitConnectInfo connectInfo)
    {
        _ConnectInfo = connectInfo;
    }

    public abstract IEnumerable<GitRemote> GetRemotesInfo();

    public abstract IEnumerable<GitConflict> GetConflicts();

    public abstract int GetOutgoingCommitsCount();

    public string GetWorkingDirectory()
    {
        return _WorkingDirectory;
    }

    public abstract IEnumerable<GitCommittedFile> GetCommittedFiles(string commitSha);
    
    public abstract Stream GetMergeOptionFileStream(string conflictedFilePath, GitMergeOption option);

    public abstract Stream GetCommittedFileStream(string commitSha, string filePath);

    public abstract GitCommit GetLatestCommit();

    public abstract GitRepositoryInfo GetRepositoryInfo();

    public abstract string CreateBranch(string branchName);
}
