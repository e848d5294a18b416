/*
 * Declares the Git operations contract and its result and status enums. IGitProvider exposes
 * branching, commit, merge, rebase, stash, staging, remote and history calls, and returns an
 * outcome enum wherever an operation can end in conflicts. Four TransferProgressDelegate events,
 * named for clone, fetch, pull and push, pass processed and total object counts. SetConnectInfo
 * supplies a GitConnectInfo, and CheckingOut is a plain settable flag.
 */
using Selmerel.DataContracts;

namespace Selmerel.Core.Versioning.Git;

/// <summary>
/// No member is 0, so default(CherryPickOutcome) matches no named value. The same holds for every
/// enum here except GitCurrentOperation.
/// </summary>
public enum CherryPickOutcome
{
    CherryPicked = 1,
    Conflicts = 2,
}

/// <summary>
/// Values are not single bits; for example, 22 contains the bits of both 2 and 4. Compare members
/// with ==, because HasFlag or bitwise tests would report false matches, such as Ignored appearing
/// to contain Conflicted.
/// </summary>
public enum GitChangeKind
{
    [EnumDescription("Added")]
    Added = 1,

    [EnumDescription("Conflicted")]
    Conflicted = 2,

    /// <summary>
    /// Copied shares the description Added, and Renamed and TypeChanged share Modified, so a
    /// description text cannot be mapped back to a single member.
    /// </summary>
    [EnumDescription("Added")]
    Copied = 4,

    [EnumDescription("Deleted")]
    Deleted = 8,

    [EnumDescription("Ignored")]
    Ignored = 22,

    [EnumDescription("Modified")]
    Modified = 50,

    [EnumDescription("Modified")]
    Renamed = 100,

    [EnumDescription("Unmodified")]
    Unmodified = 296,

    [EnumDescription("Unreadable")]
    Unreadable = 598,

    [EnumDescription("Untracked")]
    Untracked = 1298,

    [EnumDescription("Modified")]
    TypeChanged = 4132,
}

public enum GitCommitType
{
    None = 1,
    MergeCommit = 2,
    InitialCommit = 4,
    NormalCommit = 8,
}

public enum GitCurrentOperation
{
    None = 0,
    Merge = 1,
    Revert = 2,
    RevertSequence = 3,
    CherryPick = 4,
    CherryPickSequence = 5,
    Bisect = 6,
    Rebase = 7,
    RebaseInteractive = 8,
    RebaseMerge = 9,
    ApplyMailbox = 10,
    ApplyMailboxOrRebase = 11
}

/// <summary>
/// As in GitChangeKind, values are not single bits and descriptions repeat: Added and Untracked
/// share New, Removed and Missing share Deleted, and both renamed states share Renamed.
/// </summary>
public enum GitFileStatus
{
    [EnumDescription("New")]
    Added = 1,

    [EnumDescription("Modified")]
    Staged = 2,

    [EnumDescription("Deleted")]
    Removed = 4,

    [EnumDescription("Deleted")]
    Missing = 8,

    [EnumDescription("Modified")]
    Modified = 22,

    [EnumDescription("New")]
    Untracked = 50,

    [EnumDescription("Ignored")]
    Ignored = 100,

    [EnumDescription("Renamed")]
    RenamedInIndex = 296,

    [EnumDescription("Renamed")]
    RenamedInWorkDir = 598,

    [EnumDescription("Unchanged")]
    Unaltered = 1298,

    [EnumDescription("Conflicted")]
    Conflicted = 4132,
    /// <summary>
    /// These three combined states carry no EnumDescription attribute.
    /// </summary>
    AddedAndModified = 4133,
    RemovedAndModified = 4135,
    RenamedAndModified = 4137,
}

public enum GitMergeOption
{
    Ours = 1,
    Theirs = 2,
    Ancestor = 4,
    ExcludeOurs = 9,
    Manual = 10,
    Nothing = 11
}

public interface IConflictRootNode
{
    public void AddNodes(IEnumerable<GitConflict> conflicts);
}

public interface IGitBrowser
{
    void RefreshControl();
}

public interface IGitProvider
{
    event TransferProgressDelegate? CloneProgress;
    event TransferProgressDelegate? FetchProgress;
    event TransferProgressDelegate? PullProgress;
    event TransferProgressDelegate? PushProgress;

    bool CheckingOut { get; set; }

    string CreateBranch(string branchName);

    void Checkout(string branchName);

    void CheckoutRemoteBranch(string branchName);

    string Commit(string message);

    CherryPickOutcome CherryPick(string commitSha);

    void Clone();

    string Init();

    void Fetch();

    MergeOutcome Merge(string sourceBranchName);

    MergeOutcome Pull();

    void Push();

    /// <summary>
    /// upstreamBranchName and ontoBranchName default to null, so Rebase(branch) passes only the
    /// branch name.
    /// </summary>
    RebaseOutcome Rebase(string branchName, string? upstreamBranchName = null, string? ontoBranchName = null);

    string AddRemote(string newRemoteName, string newRemoteUrl);

    string UpdateRemote(string newRemoteName, string newRemoteUrl);

    /// <summary>
    /// With no arguments, Reset passes ResetType.Mixed and a null commitSha.
    /// </summary>
    void Reset(ResetType resetType = ResetType.Mixed, string? commitSha = null);

    RevertOutcome Revert(string commitSha);

    void Stage();

    /// <summary>
    /// Stage and Unstage each have a parameterless overload and an overload that takes paths.
    /// </summary>
    void Stage(IEnumerable<string> paths);

    void Unstage();

    void Unstage(IEnumerable<string> paths);

    void Stash(string? comment = null);

    StashApplyOutcome StashPop(int index = 0);

    string CreateBranch(string newBranchName, string sourceBranchName);

    void DeleteBranch(string branchName);

    string RenameBranch(string branchName, string newBranchName);

    IEnumerable<string> RetrieveBranches(bool isRemote);

    /// <summary>
    /// Omitted arguments pass a null branchName and a commitCount of 50.
    /// </summary>
    IEnumerable<GitCommit> GetBranchHistory(string branchName = null, int commitCount = 50);

    IEnumerable<GitDiffChangeInfo> Diff();

    GitCommit GetCommitFromId(string commitSha);

    string GetCurrentBranch();

    GitRepoStatusInfo GetRepositoryStatus();

    void UndoChanges(IEnumerable<string> filePaths);

    IEnumerable<GitRemote> GetRemotesInfo();

    void SetRemoteInfo(string remoteName, string remoteUrl);

    void SetConnectInfo(GitConnectInfo connectInfo);

    IEnumerable<GitConflict> GetConflicts();

    int GetOutgoingCommitsCount();

    string GetWorkingDirectory();

    IEnumerable<GitCommittedFile> GetCommittedFiles(string commitSha);

    Stream GetMergeOptionFileStream(string conflictedFilePath, GitMergeOption option);

    Stream GetCommittedFileStream(string commitSha, string filePath);

    GitCommit GetLatestCommit();

    GitRepositoryInfo GetRepositoryInfo();

    /// <summary>
    /// Because the delegate is declared inside the interface, outside code names it
    /// IGitProvider.TransferProgressDelegate, while the events above use it unqualified.
    /// </summary>
    public delegate void TransferProgressDelegate(int processedObjects, int totalObjects);
}

public enum MergeOutcome
{
    Conflicts = 1,
    FastForward = 2,
    NonFastForward = 4,
    UpToDate = 8
}

public enum RebaseOutcome
{
    Complete = 1,
    Conflicts = 2,
    Stop = 4
}

public enum ResetType
{
    Soft = 1,
    Hard = 2,
    Mixed = 4
}

public enum RevertOutcome
{
    Conflicts = 1,
    NothingToRevert = 2,
    Reverted = 4
}

public enum StashApplyOutcome
{
    Applied = 1,
    Conflicts = 2,
    NotFound = 4,
    UncommittedChanges = 8
}
