/*
 * Abstracts work on one Git working copy behind a single contract: staging, committing, branch
 * management, remote sync, history, conflict handling and reset or revert. Push, Pull and Fetch
 * each come in both a blocking form and a Task-returning form. CheckOutBranch exists only as a
 * Task, and IsCheckoutCompleted is offered beside it as a separate query.
 */
using Selmerel.Core.Versioning.Git;

namespace Selmerel.Core;

public interface IGitController
{
    bool IsRepositoryOpen { get; }

    void Commit(string message);
    void Push();
    public Task PushAsync();
    void Stage();
    void Stage(IEnumerable<string> paths);
    void Unstage();
    void Unstage(IEnumerable<string> paths);
    GitRepoStatusInfo GetRepositoryStatus();
    void UndoChanges(IEnumerable<string> filePaths);
    void DeleteFiles(IEnumerable<string> filePaths);
    IEnumerable<string> GetBranches(bool isRemote);
    void MergeFromBranch(string sourceBranchs);
    void Pull();

    public Task PullAsync();

    void Fetch();
    public Task FetchAsync();
    void CreateNewBranch(string newBranchName, string sourceBranchName);
    void DeleteBranch(string branchName);
    string GetCurrentBranch();
    Task CheckOutBranch(string branchName, bool isRemote);
    void AddOrUpdateRemoteInfo(string newRemoteName, string newRemoteUrl);
    IEnumerable<GitRemote> GetRemotesInfo();
    /// <summary>
    /// When omitted, branchName defaults to null and commitCount defaults to 50.
    /// </summary>
    IEnumerable<GitCommit> GetBranchHistory(string branchName = null, int commitCount = 50);
    IEnumerable<GitConflict> GetConflicts();
    void UpdateConnectInfoInProvider(GitConnectInfo connectInfo);
    int GetOutgoingCommitsCount();
    string GetWorkingDirectory();
    IEnumerable<GitCommittedFile> GetCommittedFiles(string commitSha);
    /// <summary>
    /// Unlike the other branch operations, this one returns a string.
    /// </summary>
    string RenameBranch(string branchName, string newBranchName);
    void ResolveFileMergeConflict(string conflictedFilePath, GitMergeOption option);
    void PreviewFileMergeConflict(string conflictedFilePath, GitMergeOption option);
    void Revert(string commitSha);
    void Reset(ResetType type);
    /// <summary>
    /// Returns the content of one file at the given commit as a Stream.
    /// </summary>
    Stream GetCommittedFileStream(string commitSha, string filePath);
    GitCommit GetLatestCommit();
    GitRepositoryInfo GetRepositoryInfo();
    bool IsCheckoutCompleted();
}
