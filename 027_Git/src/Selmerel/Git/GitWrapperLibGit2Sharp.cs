using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using LibGit2Sharp;
using LibGit2Sharp.Handlers;
using Repository = LibGit2Sharp.Repository;

namespace Selmerel.Git;

/// <summary>
/// Manages Git operations using LibGit2Sharp.
/// </summary>
public class GitWrapperLibGit2Sharp : GitWrapperBase
{
    #region Private Methods

    /// <summary>
    /// Gets the repository.
    /// </summary>
    private Repository Repo
    {
        // Every read of this property opens a new Repository over the working directory. Nothing
        // here keeps one between calls, so two reads in one method work on separate instances.
        get
        {
            try
            {
                return new Repository(_WorkingDirectory);
            }
            catch (RepositoryNotFoundException ex)
            {
                // Only a missing repository is turned into the application's exception; other
                // errors from opening the repository pass through unchanged.
                throw new GitRepositoryNotFoundException(_WorkingDirectory, ex);
            }
        }
    }

    /// <summary>
    /// Gets the signature based on the connection information.
    /// </summary>
    private Signature Sign => new Signature(_ConnectInfo.CommitterInfo.Name, _ConnectInfo.CommitterInfo.Email, DateTimeOffset.Now);

    /// <summary>
    /// Gets the merge conflicts found on the repository.
    /// </summary>
    private ConflictCollection Conflicts => Repo.Index.Conflicts;

    /// <summary>
    /// Gets the remote repositories.
    /// </summary>
    private RemoteCollection Remotes => Repo.Network.Remotes;

    /// <summary>
    /// Gets the branches for the repository.
    /// </summary>
    private BranchCollection Branches => Repo.Branches;

    #endregion

    #region Delegates

    /// <summary>
    /// When overridden, provides progress information on cloning the repository.
    /// </summary>
    public override event IGitProvider.TransferProgressDelegate CloneProgress;

    /// <summary>
    /// When overridden, provides progress information on fetching the repository.
    /// </summary>
    public override event IGitProvider.TransferProgressDelegate FetchProgress;

    /// <summary>
    /// When overridden, provides progress information on pulling the repository.
    /// </summary>
    public override event IGitProvider.TransferProgressDelegate PullProgress;

    /// <summary>
    /// When overridden, provides progress information on pushing the repository.
    /// </summary>
    public override event IGitProvider.TransferProgressDelegate PushProgress;

    #endregion

    #region Public Methods

    /// <summary>
    /// Initializes a new instance of the Git Wrapper using LibGit2Sharp NuGet Package.
    /// </summary>
    public GitWrapperLibGit2Sharp(GitConnectInfo connectInfo, string workingDirectory, string url, string remote = "origin") : base(connectInfo, workingDirectory, url, remote: remote)
    {
    }

    /// <summary>
    /// Updates the files and head to the specified branch.
    /// </summary>
    /// <param name="branchName"> Name of the branch to checkout.</param>
    /// <exception cref="BranchNotFoundException">The branch specified was not found.</exception>
    /// <exception cref="GitCheckoutConflictException">
    /// The local state of the working directory conflicts with the branch to be
    /// checked out, and a conflict-free checkout cannot be completed.
    /// </exception>
    public override void Checkout(string branchName)
    {
        try
        {
            // The flag is set before the lookup and cleared in finally, so it is false again even
            // when the branch is missing or the checkout conflicts.
            CheckingOut = true;

            var branch = Branches[branchName];

            if (branch == null)
            {
                throw new BranchNotFoundException(branchName);
            }

            // Without a Force modifier, local changes that clash with the target branch raise
            // CheckoutConflictException instead of being overwritten.
            Commands.Checkout(Repo, branch);
        }
        catch (CheckoutConflictException ex)
        {
            throw new GitCheckoutConflictException(branchName, ex);
        }
        finally
        {
            CheckingOut = false;
        }
    }

    /// <summary>
    /// Updates the files and head to the specified tracking branch.
    /// </summary>
    /// <param name="branchName"> Name of the branch to checkout.</param>
    /// <exception cref="BranchNotFoundException">The branch specified was not found.</exception>
    /// <exception cref="GitCheckoutConflictException">
    /// The local state of the working directory conflicts with the branch to be
    /// checked out, and a conflict-free checkout cannot be completed.
    /// </exception>
    public override void CheckoutRemoteBranch(string branchName)
    {
        try
        {
            // As in Checkout, the flag is cleared in finally on every exit path.
            CheckingOut = true;

            // Remote tracking branch: (e.g: origin/master)
            // Get local branch name
            var localBranchName = branchName.Split("/").LastOrDefault();

            // Only the part after the last slash is kept, so "origin/feature/login" becomes the
            // local name "login". An input ending in "/" gives an empty name and is rejected here.
            if (string.IsNullOrEmpty(localBranchName))
            {
                throw new ArgumentNullException("BranchName");
            }

            // Get remote branch from gitprovider using the whole remote tracking branch name
            var trackedBranch = Branches[branchName];

            // The lookup uses the full remote-tracking name, such as "origin/master", not the
            // shortened local name.
            if (trackedBranch == null)
            {
                throw new BranchNotFoundException(branchName);
            }

            // Get local branch from gitprovider|| Create local branch using the parsed local branch name
            // using the remote tracking branch tip
            var localBranch = Branches[localBranchName] ?? Repo.CreateBranch(localBranchName, trackedBranch.Tip);

            // Make the remote tracking branch be the tracked by local branch
            localBranch = Branches.Update(localBranch, b => b.TrackedBranch = trackedBranch.CanonicalName);

            // Checkout local branch, for remote tracking branches you must first checkout the local branch
            Commands.Checkout(Repo, localBranch);
        }
        catch (CheckoutConflictException ex)
        {
            throw new GitCheckoutConflictException(branchName, ex);
        }
        finally
        {
            CheckingOut = false;
        }
    }

    /// <summary>
    /// Applies the changes introduced by the specified <paramref name="commitSha"/> to the current branch.
    /// </summary>
    /// <param name="commitSha">The commit sha that will be cherry picked into the current branch.</param>
    /// <returns>The outcome of the cherry pick.</returns>
    /// <exception cref="CommitNotFoundException">The commit specified was not found.</exception>
    public override CherryPickOutcome CherryPick(string commitSha)
    {
        var commit = Repo.Lookup<Commit>(commitSha);

        if (commit == null)
        {
            throw new CommitNotFoundException(commitSha);
        }

        var result = Repo.CherryPick(commit, Sign);

        return GitWrapperLibGit2SharpHelper.GetCherryPickResult(result.Status);
    }

    /// <summary>
    /// Begins cloning a repository at the <paramref name="Url"/> and writes it to the <paramref name="WorkingDirectory"/>,
    /// while in an asynchronous operation. In addition, progress information is reported throughout the process by the
    /// <paramref name="cloneProgress"/> callback.
    /// </summary>
    /// <exception cref="GitReadOnlyFileOrDirectoryException">
    /// There is a managed object blocking the deletion of the repository target path.
    /// </exception>
    /// <exception cref="GitRepositoryInvalidNameException">
    /// The name of the new repository is not valid.
    /// </exception>
    /// <exception cref="GitRepositoryNotFoundException">The remote repository does not exist.</exception>
    /// <exception cref="GitRemoteAlreadyExistsException">
    /// A remote with the same name is already defined on the repository.
    /// </exception>
    /// <exception cref="GitInvalidSpecificationException">
    /// A reference of the same name already exists on the repository.
    /// </exception>
    public override void Clone()
    {
        try
        {
            // Get clone options based on auth
            var cloneOptions = GitWrapperLibGit2SharpHelper.GetCloneOptionsBasedOnAuth(_ConnectInfo.AuthenticationInfo);

            // Set transfer progress handler
            cloneOptions.FetchOptions.OnTransferProgress = progress =>
            {
                // Progress is reported as received objects out of total objects, not bytes.
                CloneProgress?.Invoke(progress.ReceivedObjects, progress.TotalObjects);

                // Returning false here would cancel the transfer.
                return true; // indicates the fetch is continued
            };

            Repository.Clone(_Url, _WorkingDirectory, cloneOptions);
        }
        catch (NameConflictException ex)
        {
            // This filter must come before the LibGit2SharpException handler, or the general
            // mapping would catch name conflicts first.
            throw new GitNameConflictException(_WorkingDirectory, ex);
        }
        catch (LibGit2SharpException ex)
        {
            throw GitWrapperLibGit2SharpHelper.GetSpecificException(ex);
        }
    }

    /// <summary>
    /// Record changes to the repository.
    /// </summary>
    /// <param name="message">The message to be part of the commit.</param>
    /// <returns>The SHA of the commit.</returns>
    /// <exception cref="GitEmptyCommitException">
    /// The commit being created is empty, and the Commit was not explicitly configured
    /// to allow empty commits.
    /// </exception>
    /// <exception cref="GitUnmergedIndexEntriesException">
    /// The index still contains unmerged entries.
    /// </exception>
    public override string Commit(string message)
    {
        try
        {
            // Sign is read twice, and each read takes DateTimeOffset.Now, so the author and
            // committer timestamps come from two separate clock reads.
            var commit = Repo.Commit(message, Sign, Sign);

            return commit.Sha;
        }
        catch (EmptyCommitException ex)
        {
            throw new GitEmptyCommitException(ex);
        }
        catch (UnmergedIndexEntriesException ex)
        {
            throw new GitUnmergedIndexEntriesException(ex);
        }
    }

    /// <summary>
    /// Fetch commits, branches and tags from a remote repository.
    /// </summary>
    /// <exception cref="RemoteNotFoundException">The remote with the name specified could not be found.</exception>
    public override void Fetch()
    {
        try
        {
            var remote = Remotes[_RemoteName];

            if (remote == null)
            {
                throw new RemoteNotFoundException(_RemoteName);
            }

            // The reference specification used to update our local repository.
            var refSpecs = remote.FetchRefSpecs.Select(x => x.Specification);

            // Get fetch options based on auth
            var fetchOptions = GitWrapperLibGit2SharpHelper.GetFetchOptionsBasedOnAuth(_ConnectInfo.AuthenticationInfo);

            // Set transfer progress handler
            fetchOptions.OnTransferProgress = progress =>
            {
                FetchProgress?.Invoke(progress.ReceivedObjects, progress.TotalObjects);

                return true; // indicates the fetch is continued
            };

            // The empty string is passed as the reflog message.
            Commands.Fetch(Repo, remote.Name, refSpecs, fetchOptions, string.Empty);
        }
        catch (LibGit2SharpException ex)
        {
            throw GitWrapperLibGit2SharpHelper.GetSpecificException(ex);
        }
    }

    /// <summary>
    /// Initializes a Git repository in working directory.
    /// </summary>
    /// <returns>Git repository path</returns>
    public override string Init()
    {
        // Returns the path of the created .git directory, not the working directory.
        var gitRepoGitPath = Repository.Init(_WorkingDirectory);

        return gitRepoGitPath;
    }

    /// <summary>
    /// Joins a branch with the current one.
    /// </summary>
    /// <param name="sourceBranchName"> Name of the branch.</param>
    /// <returns>Merge Outcome</returns>
    /// <exception cref="BranchNotFoundException">The branch specified was not found.</exception>
    public override MergeOutcome Merge(string sourceBranchName)
    {
        var sourceBranch = Branches[sourceBranchName];

        if (sourceBranch == null)
        {
            throw new BranchNotFoundException(sourceBranchName);
        }

        var result = Repo.Merge(sourceBranch, Sign);

        return GitWrapperLibGit2SharpHelper.GetMergeResult(result.Status);
    }

    /// <summary>
    /// Updates the current branch with it's remote tracking branch.
    /// </summary>
    /// <returns>Merge Outcome</returns>
    /// <exception cref="PullRemoteBranchNotExistException">
    /// The remote branch that needs to be merged does not exist anymore.
    /// </exception>
    /// <exception cref="GitPullCheckoutConflictException">
    /// The local state of the working directory conflicts with the branch to be
    /// checked out, and a conflict-free checkout cannot be completed.
    /// </exception>
    public override MergeOutcome Pull()
    {
        try
        {
            // If local branch is not tracking remote branch, it is required
            // to set tracking branch for local branch
            if (!Repo.Head.IsTracking)
            {
                // Pull needs HEAD to track a remote branch to know what to merge, so tracking is
                // set up before the options are built.
                GitWrapperLibGit2SharpHelper.SetTrackingBranch(Repo, _RemoteName, _ConnectInfo);
            }

            // Set as parameter to call git pull in the Wrapper.
            // Get pull options based on auth
            var pullOptions = GitWrapperLibGit2SharpHelper.GetPullOptionsBasedOnAuth(_ConnectInfo.AuthenticationInfo);

            // Set transfer progress handler
            pullOptions.FetchOptions.OnTransferProgress = progress =>
            {
                PullProgress?.Invoke(progress.ReceivedObjects, progress.TotalObjects);

                return true; // indicates the fetch is continued
            };

            var response = Commands.Pull(Repo, Sign, pullOptions);

            return GitWrapperLibGit2SharpHelper.GetMergeResult(response.Status);
        }
        catch (MergeFetchHeadNotFoundException ex)
        {
            // The catch opens the repository again to name the branch. TrackedBranch can be null
            // here, so the name passed on may be null.
            throw new PullRemoteBranchNotExistException(Repo.Head.TrackedBranch?.FriendlyName, ex);
        }
        catch (CheckoutConflictException ex)
        {
            // This filter sits before the general LibGit2SharpException handler so checkout
            // conflicts during a pull keep their own exception type.
            throw new GitPullCheckoutConflictException(Repo.Head.FriendlyName, ex);
        }
        catch (LibGit2SharpException ex)
        {
            throw GitWrapperLibGit2SharpHelper.GetSpecificException(ex);
        }
    }

    /// <summary>
    /// Updates the remote repository with local changes.
    /// </summary>
    /// <exception cref="RemoteNotFoundException">The remote with the name specified could not be found.</exception>
    /// <exception cref="GitPushNonFastForwardException">
    /// A non-fast-forward push was rejected by the remote.
    /// </exception>
    public override void Push()
    {
        try
        {
            var remote = Remotes[_RemoteName];

            if (remote == null)
            {
                throw new RemoteNotFoundException(_RemoteName);
            }

            // Get push options based on auth
            var pushOptions = GitWrapperLibGit2SharpHelper.GetPushOptionsBasedOnAuth(_ConnectInfo.AuthenticationInfo);

            // Set transfer progress handler
            pushOptions.OnPushTransferProgress = (int current, int total, long bytes) =>
            {
                // The byte count is dropped. Current and total are the object counts being pushed.
                PushProgress?.Invoke(current, total);

                return true; // indicates the push is continued
            };

            // Only the current branch is pushed, to the ref with the same name on the remote.
            Repo.Network.Push(remote, Repo.Head.CanonicalName, pushOptions);
        }
        catch (NonFastForwardException ex)
        {
            throw new GitPushNonFastForwardException(Repo.Head.FriendlyName, ex);
        }
        catch (LibGit2SharpException ex)
        {
            throw GitWrapperLibGit2SharpHelper.GetSpecificException(ex);
        }
    }

    /// <summary>
    /// Rebase the specified branch on top of the current branch.
    /// </summary>
    /// <param name="branchName">The branch that will be rebased into the current branch.</param>
    /// <param name="upstreamBranchName">The upstream branch name. If it's null the repo current branch is used.</param>
    /// <param name="ontoBranchName">The onto branch name.</param>
    /// <returns>The outcome of the rebase operation.</returns>
    /// <exception cref="BranchNotFoundException">The branch specified was not found.</exception>
    public override RebaseOutcome Rebase(string branchName, string upstreamBranchName = null, string ontoBranchName = null)
    {
        var branch = Branches[branchName];

        if (branch == null)
        {
            throw new BranchNotFoundException(branchName);
        }

        // A null or empty name is resolved by the helper, which the summary says means the current
        // branch for upstream.
        var upstreamBranch = GitWrapperLibGit2SharpHelper.GetRebaseOptionalParam(Repo, upstreamBranchName);
        var ontoBranch = GitWrapperLibGit2SharpHelper.GetRebaseOptionalParam(Repo, ontoBranchName);

        // Rebase takes an Identity without a timestamp, unlike the Signature used elsewhere.
        var identity = new Identity(_ConnectInfo.CommitterInfo.Name, _ConnectInfo.CommitterInfo.Email);

        // An empty RebaseOptions means library defaults apply. The returned status tells whether
        // the rebase finished or stopped partway.
        var result = Repo.Rebase.Start(branch, upstreamBranch, ontoBranch, identity, new RebaseOptions());

        return GitWrapperLibGit2SharpHelper.GetRebaseResult(result.Status);
    }

    /// <summary>
    /// Creates a new remote with the specified name and url.
    /// </summary>
    /// <param name="newRemoteName">The name of the new remote.</param>
    /// <param name="newRemoteUrl">The url of the new remote.</param>
    /// <returns>the newly created remote name.</returns>
    public override string AddRemote(string newRemoteName, string newRemoteUrl)
    {
        var remote = Remotes.Add(newRemoteName, newRemoteUrl);

        // The cached remote info is switched to the new remote, so later fetch, push and pull
        // calls target it.
        SetRemoteInfo(newRemoteName, newRemoteUrl);

        return remote.Name;
    }

    /// <summary>
    /// Updates a specific remote.
    /// </summary>
    /// <param name="newRemoteName">The name of the updated remote.</param>
    /// <param name="newRemoteUrl">The url of the updated remote.</param>
    /// <returns>the updated remote name.</returns>
    /// <exception cref="RemoteNotFoundException">The remote specified was not found.</exception>
    public override string UpdateRemote(string newRemoteName, string newRemoteUrl)
    {
        if (Remotes[_RemoteName] == null)
        {
            throw new RemoteNotFoundException(_RemoteName);
        }

        // First update the remote url
        Remotes.Update(_RemoteName, r => r.Url = newRemoteUrl);

        // Second update the remote name
        if (!string.Equals(_RemoteName, newRemoteName))
        {
            Remotes.Rename(_RemoteName, newRemoteName);
        }

        // The cached remote name and url are updated only after the repository changes succeed.
        SetRemoteInfo(newRemoteName, newRemoteUrl);

        return newRemoteName;
    }

    /// <summary>
    /// Resets the current HEAD state to the specified commit sha, setting the working directory, index, and HEAD
    /// depending on the reset mode provided.
    /// </summary>
    /// <param name="resetType">The mode of the Reset.</param>
    /// <param name="commitSha">The commit sha that the current HEAD state will be set to. If it's null, defaults to the current HEAD tip.</param>
    /// <exception cref="CommitNotFoundException">The commitSha found doesn't belong to the current HEAD.</exception>
    public override void Reset(ResetType resetType = ResetType.Hard, string commitSha = null)
    {
        var resetMode = GitWrapperLibGit2SharpHelper.GetResetMode(resetType);

        // Reset to tip
        if (string.IsNullOrEmpty(commitSha))
        {
            // A null or empty sha resets to the current HEAD tip using the mapped mode. With the
            // default Hard mode, this discards index and working tree changes.
            Repo.Reset(resetMode);

            return;
        }

        // The sha is looked up anywhere in the object database, not only among commits reachable
        // from HEAD.
        var commit = Repo.Lookup<Commit>(commitSha);

        // Point the current HEAD to commitSha
        if (commit != null)
        {
            Repo.Reset(resetMode, commit);

            return;
        }

        throw new CommitNotFoundException(commitSha);
    }

    /// <summary>
    /// Reverts the specified commit sha, by creating a new reverse commit.
    /// </summary>
    /// <param name="commitSha">The sha of the commit to be reverted.</param>
    /// <returns>The outcome of the revert.</returns>
    /// <exception cref="CommitNotFoundException">The commit specified could not be found.</exception>
    public override RevertOutcome Revert(string commitSha)
    {
        var commit = Repo.Lookup<Commit>(commitSha);

        if (commit == null)
        {
            throw new CommitNotFoundException(commitSha);
        }

        var result = Repo.Revert(commit, Sign);

        return GitWrapperLibGit2SharpHelper.GetRevertResult(result.Status);
    }

    /// <summary>
    /// Stages all changed files.
    /// </summary>
    public override void Stage()
        => Commands.Stage(Repo, "*");

    /// <summary>
    /// Stages the files with the specified paths.
    /// </summary>
    /// <param name="paths"> The file paths to stage.</param>
    public override void Stage(IEnumerable<string> paths) => Commands.Stage(Repo, paths);

    /// <summary>
    /// Unstages all the changed files in the staging area.
    /// </summary>
    public override void Unstage()
        => Commands.Unstage(Repo, "*");

    /// <summary>
    /// Unstages the staged files of the specified paths.
    /// </summary>
    /// <param name="paths"> The file paths to unstage.</param>
    public override void Unstage(IEnumerable<string> paths)
        => Commands.Unstage(Repo, paths);

    /// <summary>
    /// Stashes the current working changes.
    /// </summary>
    /// <param name="comment">The message with which to tag the stash. Defaults to null.</param>
    /// <exception cref="StashInitialCommitNotFoundException">
    /// A stash operation requires an initial commit to save pending changes.
    /// </exception>
    public override void Stash(string comment = null)
    {
        // Check if there are any commits, this is needed because a stash cannot be done if there are no commits
        if (!Repo.Commits.Any())
        {
            throw new StashInitialCommitNotFoundException();
        }

        // Stash Current working changes
        Repo.Stashes.Add(Sign, comment);
    }

    /// <summary>
    /// Removes the stashed state in the stash list and reapplies it onto the current working directory.
    /// </summary>
    /// <param name="index">The zero-based index of the stash to be popped.</param>
    /// <returns>A stash application result object.</returns>
    public override StashApplyOutcome StashPop(int index = 0)
    {
        // An index past the end of the stash list is handled by the library; the helper only maps
        // the returned status.
        var stashApplyStatus = Repo.Stashes.Pop(index);

        return GitWrapperLibGit2SharpHelper.GetStashApplyResult(stashApplyStatus);
    }

    /// <summary>
    /// Creates a new local branch with specified name from the current HEAD.
    /// </summary>
    /// <param name="branchName"> Name for the new branch.</param>
    /// <returns>the name of the new created branch.</returns>
    /// <exception cref="BranchCreateInitialCommitNotFoundException">
    /// A branch operation requires an initial commit to create a local branch from it.
    /// </exception>
    public override string CreateBranch(string branchName)
    {
        // Check if there are any commits, this is needed because
        // you cannot create a branch when there are no commits and it'll throw a libgit2exception
        if (!Repo.Commits.Any())
        {
            throw new BranchCreateInitialCommitNotFoundException();
        }

        // The new branch starts at HEAD and is not checked out.
        var newBranch = Repo.CreateBranch(branchName);

        return newBranch.FriendlyName;
    }

    /// <summary>
    /// Creates a new local branch with specified name from the current HEAD.
    /// </summary>
    /// <param name="newBranchName"> Name for the new branch.</param>
    /// <param name="sourceBranchName">Name of the existing branch head that the new branch will point to.</param>
    /// <returns>The name of the created branch.</returns>
    /// <exception cref="BranchCreateInitialCommitNotFoundException">
    /// A branch operation requires an initial commit to create a local branch from it.
    /// </exception>
    /// <exception cref="BranchNotFoundException">The branch to create the new branch from, was not found.</exception>
    /// <exception cref="BranchAlreadyExistsException">
    /// The new branch name specified belongs to an already existing branch.
    /// </exception>
    public override string CreateBranch(string newBranchName, string sourceBranchName)
    {
        // Check if there are any commits, this is needed because
        // you cannot create a branch when there are no commits and it'll throw a libgit2exception
        if (!Repo.Commits.Any())
        {
            throw new BranchCreateInitialCommitNotFoundException();
        }

        // The existence check comes first, so a duplicate name is reported even when the source
        // branch is also missing.
        if (Branches[newBranchName] != null)
        {
            throw new BranchAlreadyExistsException(newBranchName);
        }

        var sourceBranch = Branches[sourceBranchName];

        if (sourceBranch == null)
        {
            throw new BranchNotFoundException(sourceBranchName);
        }

        // The new branch points at the source branch tip. HEAD does not move.
        var newBranch = Repo.CreateBranch(newBranchName, sourceBranch.Tip);

        return newBranch.FriendlyName;
    }

    /// <summary>
    /// Deletes a local or remote branch.
    /// </summary>
    /// <param name="branchName"> Name of the branch.</param>
    /// <exception cref="BranchNotFoundException">The branch specified was not found.</exception>
    /// <exception cref="RemoteNotFoundException">The remote with the name specified could not be found.</exception>
    /// <exception cref="InvalidArgumentException">The branch name is not valid.</exception>
    public override void DeleteBranch(string branchName)
    {
        try
        {
            var branch = Branches[branchName];

            if (branch == null)
            {
                throw new BranchNotFoundException(branchName);
            }

            var remote = branch.IsRemote;

            Branches.Remove(branch);

            // A local branch needs only the removal above. Only remote-tracking branches go on to
            // the server.
            if (!remote)
            {
                return;
            }

            // The remote-tracking ref has already been removed from the local repository before
            // the server is asked to delete the branch.
            var localBranchName = branchName.Split("/", 2).LastOrDefault();

            if (string.IsNullOrEmpty(localBranchName))
            {
                throw new InvalidArgumentException("BranchName", localBranchName);
            }

            // The deletion is pushed to _RemoteName, not to the remote named in the branch prefix.
            // For example, "upstream/apple" still deletes "apple" on _RemoteName.
            var gitRemote = Remotes[_RemoteName];

            if (gitRemote == null)
            {
                throw new RemoteNotFoundException(_RemoteName);
            }

            // Advanced API to delete branch from remote
            var pushOptions = GitWrapperLibGit2SharpHelper.GetPushOptionsBasedOnAuth(_ConnectInfo.AuthenticationInfo);

            // refs/heads/apple is the remote ref (*) Deletes branch named apple on remote
            Repo.Network.Push(gitRemote, $":refs/heads/{localBranchName}", pushOptions);
        }
        catch (LibGit2SharpException ex)
        {
            throw GitWrapperLibGit2SharpHelper.GetSpecificException(ex);
        }
    }

    /// <summary>
    /// Renames a branch.
    /// </summary>
    /// <param name="branchName"> Name of the current branch.</param>
    /// <param name="newBranchName"> New name of the branch.</param>
    /// <returns>the branch with the name replaced.</returns>
    /// <exception cref="BranchNotFoundException">The branch specified was not found.</exception>
    /// <exception cref="BranchNotLocalException">The branch specified is not a local branch.</exception>
    public override string RenameBranch(string branchName, string newBranchName)
    {
        var branch = Branches[branchName];

        if (branch == null)
        {
            throw new BranchNotFoundException(branchName);
        }

        // Remote-tracking branches are rejected. Only local branch refs are renamed.
        if (branch.IsRemote)
        {
            throw new BranchNotLocalException(branchName);
        }

        var newBranch = Branches.Rename(branch, newBranchName);

        return newBranch.FriendlyName;
    }

    /// <summary>
    /// Gets the merge conflicts found on the repository.
    /// </summary>
    /// <returns>Collection of merge conflicts.</returns>
    public override IEnumerable<GitConflict> GetConflicts()
    {
        // When the index reports conflicts, each one is mapped with null-safe paths. Ancestor is
        // null when both sides added the file, and Ours or Theirs is null when that side deleted
        // it.
        if (Conflicts != null)
        {
            return Conflicts.Select(conflict => new GitConflict(conflict.Ancestor?.Path, conflict.Ours?.Path, conflict.Theirs?.Path));
        }

        // When there is no conflict collection, an empty sequence is returned rather than null.
        IEnumerable<GitConflict> res = [];

        return res;
    }

    /// <summary>
    /// Gets the number of outgoing commits, the ones that are present in the local branch but that were not pushed into the remote branch.
    /// </summary>
    /// <returns>The number of outgoing commits.</returns>
    public override int GetOutgoingCommitsCount()
    {
        var currentBranch = Repo.Head;

        if (!currentBranch.IsTracking)
        {
            // Any failure while setting up tracking is swallowed, and the count is reported as 0.
            try
            {
                GitWrapperLibGit2SharpHelper.SetTrackingBranch(Repo, _RemoteName, _ConnectInfo);

                // HEAD is read again so that the newly configured tracking details are picked up.
                currentBranch = Repo.Head;
            }
            catch
            {
                return 0;
            }
        }

        // AheadBy is null when ahead/behind cannot be computed, and default then gives 0.
        return currentBranch.TrackingDetails.AheadBy ?? default;
    }

    /// <summary>
    /// Returns the committed files of a given commit.
    /// </summary>
    /// <param name="commitSha">The commit sha.</param>
    /// <returns>The list of committed files on a given commit.</returns>
    /// <exception cref="CommitNotFoundException">The commit specified was not found.</exception>
    public override IEnumerable<GitCommittedFile> GetCommittedFiles(string commitSha)
    {
        var commit = Repo.Lookup<Commit>(commitSha);

        if (commit == null)
        {
            throw new CommitNotFoundException(commitSha);
        }

        var currentTree = commit.Tree;

        // In case it's the first commit we need to get all the files on the tree
        var parents = commit.Parents;
        // A root commit has no parent to diff against, so every file in its tree is reported as
        // Added.
        if (parents == null || parents.Count() == 0)
        {
            List<string> paths = [];
            GitWrapperLibGit2SharpHelper.GetFilePathsFromCommitTree(paths, currentTree);

            // Select all the files added as the needed information
            return paths.Select(path => new GitCommittedFile(path, GitChangeKind.Added));
        }

        // Merge commits are compared only against their first parent, so changes brought in from
        // other parents are not listed.
        var parentTree = commit.Parents.First().Tree;

        // Compare the parent tree with the commit tree to get the added, changed and deleted files
        var patch = Repo.Diff.Compare<Patch>(parentTree, currentTree);

        // If Compare returns null, an empty sequence is returned instead.
        return patch?.Select(entry =>
        {
            var kind = GitWrapperLibGit2SharpHelper.GetGitChangeKind(entry.Status);

            return new GitCommittedFile(entry.Path, kind);
        }) ?? [];
    }

    /// <summary>
    /// Returns the available branches.
    /// </summary>
    /// <returns>The list of available branches.</returns>
    public override IEnumerable<string> RetrieveBranches(bool isRemote)
        => Branches
            .Where(branch => branch.IsRemote == isRemote)
            .Select(branch => branch.FriendlyName);

    /// <summary>
    /// Gets the history of the specified branch. If branch name is not specified, it's the current branch.
    /// Use integer 0 to indicate you want to retrieve all the commits. Otherwise, a positive integer must be supplied.
    /// Defaults to 50.
    /// </summary>
    /// <param name="branchName">The name of the branch.</param>
    /// <param name="commitCount">Default commit count is 50.</param>
    /// <returns>Commit history of a branch.</returns>
    /// <exception cref="BranchNotFoundException">The branch specified was not found.</exception>
    public override IEnumerable<GitCommit> GetBranchHistory(string branchName = null, int commitCount = 50)
    {
        // A null or empty name means the current HEAD. In that case the exception below receives
        // the empty name.
        var branch = string.IsNullOrEmpty(branchName) ? Repo.Head : Repo.Branches[branchName];

        if (branch == null)
        {
            throw new BranchNotFoundException(branchName);
        }

        var filter = new CommitFilter
        {
            IncludeReachableFrom = branch
        };

        // 0 means the full history. A negative count passed to Take yields an empty sequence. Both
        // branches return lazy queries that run when the caller enumerates them.
        return commitCount switch
        {
            0 => Repo.Commits.QueryBy(filter).Select(commit => GitWrapperLibGit2SharpHelper.GetGitCommit(commit)),
            _ => Repo.Commits.QueryBy(filter).Take(commitCount).Select(commit => GitWrapperLibGit2SharpHelper.GetGitCommit(commit))
        };
    }

    /// <summary>
    /// Gets information about all the diffs between the current working directory and the index on the current branch.
    /// </summary>
    /// <returns>The list of all the differences between the repo and the index.</returns>
    public override IEnumerable<GitDiffChangeInfo> Diff()
    {
        // With no arguments, Compare diffs the index against the working directory. Untracked
        // files are not included by default.
        var result = Repo.Diff.Compare<Patch>();

        return result.Select(patch => GitWrapperLibGit2SharpHelper.GetGitDiffChangeInfo(patch));
    }

    /// <summary>
    /// Gets the generic information of the commit specified.
    /// </summary>
    /// <param name="commitSha">The commit sha.</param>
    /// <returns>The details of the specified commit.</returns>
    /// <exception cref="CommitNotFoundException">The commit specified was not found.</exception>
    public override GitCommit GetCommitFromId(string commitSha)
    {
        var commit = Repo.Lookup<Commit>(commitSha);

        if (commit == null)
        {
            throw new CommitNotFoundException(commitSha);
        }

        var gitCommit = GitWrapperLibGit2SharpHelper.GetGitCommit(commit);

        return gitCommit;
    }

    /// <summary>
    /// Gets the current repository branch.
    /// </summary>
    /// <returns>Name of the branch.</returns>
    public override string GetCurrentBranch()
    {
        var currentBranch = Repo.Head.FriendlyName;

        return currentBranch;
    }

    /// <summary>
    /// Gets information about all the different file kinds (for ex: Modified, Conflicted...) existing in the main git repo.
    /// </summary>
    /// <returns>Information about all the different file kinds (for ex: Modified, Conflicted...) existing in the main git repo.</returns>
    public override GitRepoStatusInfo GetRepositoryStatus()
    {
        var result = Repo.RetrieveStatus();

        return GitWrapperLibGit2SharpHelper.GetGitRepoStatusInfo(result);
    }

    /// <summary>
    /// Reverts the file changes and restores the last commit state.
    /// </summary>
    /// <param name="filePaths">The file paths to be restored.</param>
    public override void UndoChanges(IEnumerable<string> filePaths)
    {
        // Force overwrites local modifications in the listed paths without asking.
        var checkoutOptions = new CheckoutOptions
        {
            CheckoutModifiers = CheckoutModifiers.Force
        };

        // Files are restored from the tip of the current branch, looked up by its friendly name.
        Repo.CheckoutPaths(Repo.Head.FriendlyName, filePaths, checkoutOptions);
    }

    /// <summary>
    /// Gets a dictionary consisting of the remote's name and its associated Url.
    /// </summary>
    /// <returns>The remotes and associated urls.</returns>
    public override IEnumerable<GitRemote> GetRemotesInfo()
        => Remotes
            .Select(remote => new GitRemote(remote.Name, remote.Url));

    /// <summary>
    /// Gets result of the specified merge option in the data stream.
    /// </summary>
    /// <param name="conflictedFilePath">Path of the file which contains the conflict.</param>
    /// <param name="option">The merge option.</param>
    /// <returns>The merge option result in data stream.</returns>
    public override Stream GetMergeOptionFileStream(string conflictedFilePath, GitMergeOption option)
    {
        if (Conflicts == null)
        {
            throw new GitMergeConflictsNullException();
        }

        var conflict = Conflicts[conflictedFilePath];

        if (conflict == null)
        {
            throw new GitConflictedFileNotExistsException(conflictedFilePath);
        }

        // Any option other than Ours takes the incoming side, "theirs".
        var indexEntry = option == GitMergeOption.Ours ? conflict.Ours : conflict.Theirs;

        // A side is null when the file does not exist on that side, for example when one branch
        // deleted it.
        if (indexEntry == null)
        {
            throw new GitMergeOptionFileContentNullException(option);
        }

        var blob = Repo.Lookup<Blob>(indexEntry.Id);

        if (blob == null)
        {
            throw new GitMergeOptionFileContentNullException(option);
        }

        return blob.GetContentStream();
    }

    /// <summary>
    /// Gets the contents of the file with the given path.
    /// </summary>
    /// <param name="commitSha">The sha of the commit for which the contents of the file will be retrieved.</param>
    /// <param name="filePath">The 'file with path' name for which the content is required.</param>
    /// <exception cref="CommitNotFoundException">The commit sha provided was not found.</exception>
    /// <returns>Returns the file content.</returns>
    public override Stream GetCommittedFileStream(string commitSha, string filePath)
    {
        var commit = Repo.Lookup<Commit>(commitSha);

        if (commit == null)
        {
            throw new CommitNotFoundException(commitSha);
        }

        var treeEntry = commit[filePath];

        // The path can name a tree (directory) or a submodule link. Only blobs have content to
        // stream.
        if (treeEntry == null
            || treeEntry.TargetType != TreeEntryTargetType.Blob)
        {
            throw new GitCommittedFileNotBlobException(filePath);
        }

        var blob = (Blob)treeEntry.Target;

        return blob.GetContentStream();
    }

    /// <summary>
    /// Returns the latest commit under the current repository.
    /// </summary>
    /// <returns>The repository's latest commit.</returns>
    public override GitCommit GetLatestCommit()
    {
        // HEAD has no tip in a repository without commits, so the sha is null there.
        var commitSha = Repo.Head?.Tip?.Sha;

        if (string.IsNullOrEmpty(commitSha))
        {
            throw new GitInitialCommitNotFoundException();
        }

        // The commit is fetched again by sha, so it goes through the same not-found check and
        // mapping as GetCommitFromId.
        var gitCommit = GetCommitFromId(commitSha);

        return gitCommit;
    }

    #endregion

    #region libgit2sharp specific functionality

    /// <summary>
    /// Gets a collection of information about the git repo.
    /// </summary>
    /// <returns>The git repo information.</returns>
    public override GitRepositoryInfo GetRepositoryInfo()
    {
        var gitRepo = Repo.Info;

        // This takes a snapshot of repository state at the time of the call. It is not updated
        // afterwards.
        var gitRepositoryInfo = new GitRepositoryInfo
        {
            CurrentOperation = GitWrapperLibGit2SharpHelper.GetCurrentOperation(gitRepo.CurrentOperation),
            Message = gitRepo.Message,
            Path = gitRepo.Path,
            IsBare = gitRepo.IsBare,
            IsShallow = gitRepo.IsShallow,
            WorkingDirectory = gitRepo.WorkingDirectory,
            IsHeadDetached = gitRepo.IsHeadDetached,
            IsHeadUnborn = gitRepo.IsHeadUnborn,
        };

        return gitRepositoryInfo;
    }

    #endregion
}
