/*
 * Exposes Git operations behind IGitProvider by checking arguments and passing each call on to a
 * GitWrapperLibGit2Sharp created in the constructor. Most methods first run a local
 * VerifyParameters, so bad input fails with an argument exception before the wrapper is touched.
 * They then call the wrapper inside a try block that rethrows any GitException as a new
 * GitException with the same message and the original as its inner exception. Clone, Fetch, Pull
 * and Push subscribe to the wrapper's progress events and raise this class's matching events.
 * Remote and committer details live only in the wrapper, so SetRemoteInfo must come before Clone
 * when no URL was given at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;

namespace Selmerel.Git;

public class GitProvider : IGitProvider
{
    /// <summary>
    /// The only backing object: every operation and all remote, URL, connection and
    /// working-directory state go through it. It is typed as the abstract base, so the methods here
    /// use only that base's members, although the constructor always creates
    /// GitWrapperLibGit2Sharp.
    /// </summary>
    private readonly GitWrapperBase _GitWrapper;

    /// <summary>
    /// Holds no state of its own; reads and writes go straight to the wrapper's auto-property, so
    /// this flag is the wrapper's flag.
    /// </summary>
    public bool CheckingOut
    {
        get => _GitWrapper.CheckingOut;
        set => _GitWrapper.CheckingOut = value;
    }

    /// <summary>
    /// Validation runs before the wrapper exists, so a bad argument throws before any wrapper is
    /// created. url may be null here, in which case Clone and UpdateRemote fail until SetRemoteInfo
    /// supplies one; remote defaults to "origin".
    /// </summary>
    public GitProvider(GitConnectInfo connectInfo, string workingDirectory, string url = null, string remote = "origin")
    {
        VerifyBaseParameters();

        _GitWrapper = new GitWrapperLibGit2Sharp(connectInfo, workingDirectory, url, remote);
        return;

        void VerifyBaseParameters()
        {
            if (string.IsNullOrEmpty(workingDirectory))
                throw new ArgumentNullException("Path");
            
            // Only reached for a non-empty path, since the check above handles null and empty; the
            // path is the single argument to the localized format string.
            if (!Directory.Exists(workingDirectory))
                throw new DirectoryNotFoundException(string.Format(Localizable.Messages.GitPathNotFoundExceptionMessageP0.Text, workingDirectory));

            // Must come before the CommitterInfo lookups below, which dereference connectInfo.
            if (connectInfo == null)
                throw new ArgumentNullException("ConnectInfo");

            // Name and Email must both be non-empty; an empty string is reported as
            // ArgumentNullException, the same as null.
            if (string.IsNullOrEmpty(connectInfo.CommitterInfo.Name))
                throw new ArgumentNullException("Name");

            if (string.IsNullOrEmpty(connectInfo.CommitterInfo.Email))
                throw new ArgumentNullException("Email");
        }
    }

    /// <summary>
    /// Each event is fed by a handler that Clone, Fetch, Pull or Push attaches to the wrapper's
    /// matching event just before starting the transfer.
    /// </summary>
    public event IGitProvider.TransferProgressDelegate CloneProgress;
    public event IGitProvider.TransferProgressDelegate FetchProgress;
    public event IGitProvider.TransferProgressDelegate PullProgress;
    public event IGitProvider.TransferProgressDelegate PushProgress;

    public void Checkout(string branchName)
    {
        VerifyParameters();

        // Validation exceptions are thrown before this try, so only a GitException from the
        // wrapper is rewrapped; any other exception type passes through unchanged.
        try
        {
            _GitWrapper.Checkout(branchName);
        }
        catch (GitException e)
        {
            // The new exception keeps e's message and holds e as InnerException, so the wrapper's
            // stack trace stays reachable from what the caller catches.
            throw new GitException(e.Message,e);
        }
        return;

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(branchName)) 
                throw new ArgumentNullException("BranchName");
        }
    }

    public void CheckoutRemoteBranch(string branchName)
    {
        VerifyParameters();

        try
        {
            _GitWrapper.CheckoutRemoteBranch(branchName);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
        return;

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(branchName)) 
                throw new ArgumentNullException("BranchName");
        }
    }

    /// <summary>
    /// The wrapper's outcome is returned as is; only a null or empty SHA is rejected here, and its
    /// format is not checked.
    /// </summary>
    public CherryPickOutcome CherryPick(string commitSha)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.CherryPick(commitSha);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(commitSha)) 
                throw new ArgumentNullException("CommitSha");
        }
    }

    public void Clone()
    {
        VerifyParameters();

        try
        {
            // Subscribes before Clone starts, so progress from the first object on reaches
            // CloneProgress; the null-conditional invoke means no listener is required.
            _GitWrapper.CloneProgress += (receivedObjects, totalObjects) => CloneProgress?.Invoke(receivedObjects, totalObjects);
            _GitWrapper.Clone();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
        return;
        
        void VerifyParameters()
        {
            // Url and RemoteName are read from the wrapper, which got them from the constructor or
            // the last SetRemoteInfo call; a provider built with a null url fails here.
            if(string.IsNullOrEmpty(_GitWrapper.Url))
                throw new ArgumentNullException("Url");

            if(string.IsNullOrEmpty(_GitWrapper.RemoteName))
                throw new ArgumentNullException("Remote");
        }
    }

    /// <summary>
    /// Returns the wrapper's string result unchanged; an empty message is refused before the
    /// wrapper is called.
    /// </summary>
    public string Commit(string message)
    {
        VerifyParameters();
        
        try
        {
            return _GitWrapper.Commit(message);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(message)) 
                throw new ArgumentNullException("Message");
        }
    }

    /// <summary>
    /// Unlike Clone, Pull and Push, this forwards progress through the named method
    /// GitWrapperOnFetchProgress instead of a lambda. There is no argument check because the remote
    /// details come from the wrapper.
    /// </summary>
    public void Fetch()
    {
        try
        {
            _GitWrapper.FetchProgress += GitWrapperOnFetchProgress;
            _GitWrapper.Fetch();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    /// <summary>
    /// Called outside any try block, so a GitException from Init reaches the caller without being
    /// rewrapped.
    /// </summary>
    public string Init()
    {
        return _GitWrapper.Init();
    }

    /// <summary>
    /// Only the source branch name is checked; the merge target is left to the wrapper.
    /// </summary>
    public MergeOutcome Merge(string sourceBranchName)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.Merge(sourceBranchName);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(sourceBranchName)) 
                throw new ArgumentNullException("BranchName");
        }
    }

    public MergeOutcome Pull()
    {
        try
        {
            // Subscription happens inside the try and before the pull starts, so PullProgress sees
            // the whole transfer.
            _GitWrapper.PullProgress += (processedObjects, totalObjects) => PullProgress?.Invoke(processedObjects, totalObjects);
            return _GitWrapper.Pull();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    public void Push()
    {
        try
        {
            _GitWrapper.PushProgress += (processedObjects, totalObjects) => PushProgress?.Invoke(processedObjects, totalObjects);
            _GitWrapper.Push();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    /// <summary>
    /// Only branchName is required; upstreamBranchName and ontoBranchName may be null and are
    /// passed to the wrapper as given.
    /// </summary>
    public RebaseOutcome Rebase(string branchName, string upstreamBranchName = null, string ontoBranchName = null)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.Rebase(branchName, upstreamBranchName, ontoBranchName);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(branchName)) 
                throw new ArgumentNullException("BranchName");
        }
    }

    /// <summary>
    /// Unlike UpdateRemote, this checks only the new name and URL, not whether the wrapper already
    /// has a remote.
    /// </summary>
    public string AddRemote(string newRemoteName, string newRemoteUrl)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.AddRemote(newRemoteName, newRemoteUrl);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if(string.IsNullOrEmpty(newRemoteUrl))
                throw new ArgumentNullException("Url");

            if(string.IsNullOrEmpty(newRemoteName))
                throw new ArgumentNullException("Remote");
        }
    }

    /// <summary>
    /// Requires a remote name and URL already set on the wrapper as well as the new values, so a
    /// provider built with a null url fails here until SetRemoteInfo runs; both
    /// missing-current-value cases report "Remote".
    /// </summary>
    public string UpdateRemote(string newRemoteName, string newRemoteUrl)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.UpdateRemote(newRemoteName, newRemoteUrl);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if(string.IsNullOrEmpty(_GitWrapper.RemoteName))
                throw new ArgumentNullException("Remote");

            if(string.IsNullOrEmpty(_GitWrapper.Url))
                throw new ArgumentNullException("Remote");
            
            if (string.IsNullOrEmpty(newRemoteUrl)) 
                throw new ArgumentNullException("NewRemoteUrl");
            
            if (string.IsNullOrEmpty(newRemoteName)) 
                throw new ArgumentNullException("NewRemoteName");
        }
    }

    /// <summary>
    /// No checks: the defaults are a mixed reset and a null commitSha, and the wrapper decides what
    /// a null SHA means.
    /// </summary>
    public void Reset(ResetType resetType = ResetType.Mixed, string commitSha = null)
    {
        try
        {
            _GitWrapper.Reset(resetType, commitSha);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    public RevertOutcome Revert(string commitSha)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.Revert(commitSha);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(commitSha)) 
                throw new ArgumentNullException("CommitSha");
        }
    }

    /// <summary>
    /// The parameterless overload passes no paths, leaving the choice of files to the wrapper.
    /// </summary>
    public void Stage()
    {
        try
        {
            _GitWrapper.Stage();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    /// <summary>
    /// paths is enumerated by Any here and then handed to the wrapper, so it must be a sequence
    /// that can be read more than once.
    /// </summary>
    public void Stage(IEnumerable<string> paths)
    {
        VerifyParameters();

        try
        {
            _GitWrapper.Stage(paths);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
        return;

        void VerifyParameters()
        {
            // Both a null and an empty sequence are reported as ArgumentNullException.
            if (paths == null || !paths.Any())
                throw new ArgumentNullException("PathsToStage");
        }
    }

    public void Unstage()
    {
        try
        {
            _GitWrapper.Unstage();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    public void Unstage(IEnumerable<string> paths)
    {
        VerifyParameters();

        try
        {
            _GitWrapper.Unstage(paths);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
        return;

        void VerifyParameters()
        {
            if (paths == null || !paths.Any())
                throw new ArgumentNullException("PathsToUnstage");
        }
    }

    /// <summary>
    /// comment is optional and is passed on as is, null included.
    /// </summary>
    public void Stash(string comment = null)
    {
        try
        {
            _GitWrapper.Stash(comment);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    /// <summary>
    /// Only a negative index is rejected here; an index past the last stash entry is left to the
    /// wrapper.
    /// </summary>
    public StashApplyOutcome StashPop(int index = 0)
    {
        VerifyParameters();
        
        try
        {
            return _GitWrapper.StashPop(index);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (index < 0) 
                throw new ArgumentOutOfRangeException("Index");
        }
    }

    public void DeleteBranch(string branchName)
    {
        VerifyParameters();

        try
        {
            _GitWrapper.DeleteBranch(branchName);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
        return;

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(branchName)) 
                throw new ArgumentNullException("BranchName");
        }
    }

    /// <summary>
    /// Both the old and new names must be non-empty; the wrapper's string result is returned
    /// unchanged.
    /// </summary>
    public string RenameBranch(string branchName, string newBranchName)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.RenameBranch(branchName, newBranchName);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(branchName)) 
                throw new ArgumentNullException("BranchName");

            if (string.IsNullOrEmpty(newBranchName)) 
                throw new ArgumentNullException("NewBranchName");
        }
    }

    /// <summary>
    /// The wrapper's sequence is returned directly; if it is lazy, errors raised while enumerating
    /// it happen after this try has exited and are not rewrapped.
    /// </summary>
    public IEnumerable<string> RetrieveBranches(bool isRemote)
    {
        try
        {
            return _GitWrapper.RetrieveBranches(isRemote);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    /// <summary>
    /// branchName may be null and is not checked; commitCount defaults to 50, and 0 passes because
    /// only negative counts are rejected.
    /// </summary>
    public IEnumerable<GitCommit> GetBranchHistory(string branchName = null, int commitCount = 50)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.GetBranchHistory(branchName,commitCount);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (commitCount < 0) 
                throw new ArgumentOutOfRangeException("Count");
        }

    }

    public IEnumerable<GitDiffChangeInfo> Diff()
    {
        try
        {
            return _GitWrapper.Diff();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    public GitCommit GetCommitFromId(string commitSha)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.GetCommitFromId(commitSha);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(commitSha)) 
                throw new ArgumentNullException("CommitSha");
        }

    }

    public string GetCurrentBranch()
    {
        try
        {
            return _GitWrapper.GetCurrentBranch();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    public GitRepoStatusInfo GetRepositoryStatus()
    {
        try
        {
            return _GitWrapper.GetRepositoryStatus();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    /// <summary>
    /// filePaths is turned into an array first, so the emptiness check and the wrapper see the same
    /// items and the input is enumerated once; a null filePaths throws ArgumentNullException from
    /// ToArray before VerifyParameters runs.
    /// </summary>
    public void UndoChanges(IEnumerable<string> filePaths)
    {
        var paths = filePaths.ToArray();
        
        VerifyParameters();

        try
        {
            _GitWrapper.UndoChanges(paths);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
        return;

        void VerifyParameters()
        {
            // An empty array throws ArgumentException with a localized message, whereas the paths
            // overloads of Stage and Unstage throw ArgumentNullException for empty input.
            if (!paths.Any())
                throw new ArgumentException(Localizable.Messages.GitUndoNoFilesProvidedExceptionMessage.Text);
        }
    }

    /// <summary>
    /// Both names are required; the one-argument overload at the end of the class takes only the
    /// new name and leaves the source to the wrapper.
    /// </summary>
    public string CreateBranch(string newBranchName, string sourceBranchName)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.CreateBranch(newBranchName, sourceBranchName);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(newBranchName)) 
                throw new ArgumentNullException("NewBranchName");

            if (string.IsNullOrEmpty(sourceBranchName)) 
                throw new ArgumentNullException("BranchName");
        }
    }

    /// <summary>
    /// Not wrapped in try: the base class only assigns the two fields, and later Clone and
    /// UpdateRemote checks read these values.
    /// </summary>
    public void SetRemoteInfo(string remoteName, string remoteUrl)
    {
        VerifyParameters();

        _GitWrapper.SetRemoteInfo(remoteName, remoteUrl);
        return;

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(remoteName)) 
                throw new ArgumentNullException("RemoteName");

            if (string.IsNullOrEmpty(remoteUrl)) 
                throw new ArgumentNullException("RemoteUrl");
        }
    }

    /// <summary>
    /// The wrapper stores the passed object itself, whereas the constructor builds a new
    /// GitConnectInfo from its argument. After this call the wrapper therefore sees later changes
    /// the caller makes to this object.
    /// </summary>
    public void SetConnectInfo(GitConnectInfo connectInfo)
    {
        VerifyParameters();
        
        _GitWrapper.SetConnectInfo(connectInfo);
        
        return;

        void VerifyParameters()
        {
            if (connectInfo == null)
                throw new ArgumentNullException("ConnectInfo");

            // nameof yields just "Name" and "Email", the same parameter names the constructor's
            // checks report.
            if (string.IsNullOrEmpty(connectInfo.CommitterInfo.Name))
                throw new ArgumentNullException(nameof(connectInfo.CommitterInfo.Name));

            if (string.IsNullOrEmpty(connectInfo.CommitterInfo.Email)) 
                throw new ArgumentNullException(nameof(connectInfo.CommitterInfo.Email));
        }
    }

    public IEnumerable<GitRemote> GetRemotesInfo()
    {
        try
        {
            return _GitWrapper.GetRemotesInfo();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    public IEnumerable<GitConflict> GetConflicts()
    {
        try
        {
            return _GitWrapper.GetConflicts();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    public int GetOutgoingCommitsCount()
    {
        try
        {
            return _GitWrapper.GetOutgoingCommitsCount();
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }
    }

    public string GetWorkingDirectory()
    {
        return _GitWrapper.GetWorkingDirectory();
    }

    public IEnumerable<GitCommittedFile> GetCommittedFiles(string commitSha)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.GetCommittedFiles(commitSha);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(commitSha)) 
                throw new ArgumentNullException("CommitSha");
        }
    }

    /// <summary>
    /// Only the path is checked; option is passed through as given.
    /// </summary>
    public Stream GetMergeOptionFileStream(string conflictedFilePath, GitMergeOption option)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.GetMergeOptionFileStream(conflictedFilePath, option);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(conflictedFilePath)) 
                throw new ArgumentNullException("File Path");
        }
    }

    /// <summary>
    /// Both the commit SHA and the file path must be non-empty before the wrapper is asked for the
    /// stream.
    /// </summary>
    public Stream GetCommittedFileStream(string commitSha, string filePath)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.GetCommittedFileStream(commitSha, filePath);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(commitSha))
                throw new ArgumentNullException("CommitSha");

            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("File Path");
        }
    }

    /// <summary>
    /// Like Init and GetWorkingDirectory, this call and GetRepositoryInfo are not wrapped, so
    /// wrapper exceptions surface unchanged.
    /// </summary>
    public GitCommit GetLatestCommit()
    {
        return _GitWrapper.GetLatestCommit();
    }

    public GitRepositoryInfo GetRepositoryInfo()
    {
        return _GitWrapper.GetRepositoryInfo();
    }

    /// <summary>
    /// Handler attached by Fetch; it forwards both counts unchanged to FetchProgress when that
    /// event has subscribers.
    /// </summary>
    private void GitWrapperOnFetchProgress(int processedObjects, int totalObjects)
    {
        FetchProgress?.Invoke(processedObjects,totalObjects);
    }

    /// <summary>
    /// Overload with no source branch; only the new name is checked.
    /// </summary>
    public string CreateBranch(string branchName)
    {
        VerifyParameters();

        try
        {
            return _GitWrapper.CreateBranch(branchName);
        }
        catch (GitException e)
        {
            throw new GitException(e.Message,e);
        }

        void VerifyParameters()
        {
            if (string.IsNullOrEmpty(branchName))
                throw new ArgumentNullException("BranchName");
        }
    }
}
