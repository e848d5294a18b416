/*
 * Translates between LibGit2Sharp and the program's own Git types, and holds no state of its own.
 * Status, diff and commit objects are copied into the program's records. Library result and
 * operation enums are mapped one-to-one onto the program's outcome enums. Credential-carrying
 * fetch, pull, clone and push options are built from an OAuthTokenParam. Known library error
 * messages are turned into specific exceptions. One method also performs work on a repository: it
 * fetches from a remote and then sets the current branch's upstream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using LibGit2Sharp;
using LibGit2Sharp.Handlers;
using Repository = LibGit2Sharp.Repository;
using Selmerel.Core.RestApi;
using Selmerel.Core.Versioning.Git;

namespace Selmerel.Git;

public static class GitWrapperLibGit2SharpHelper
{
    /// <summary>
    /// Fetch runs before the lookup so that the remote-tracking ref exists locally. For example,
    /// remote "origin" with HEAD on "main" fetches origin's refspecs and then looks for branch
    /// "origin/main". A missing remote or a missing tracking branch throws before HEAD is changed.
    /// On success, HEAD's tracked branch is set to that branch's canonical name.
    /// </summary>
    public static void SetTrackingBranch(Repository repo, string remoteName, GitConnectInfo connectInfo)
    {
        var remote = repo.Network.Remotes[remoteName];
        if (remote is null)
        {
            throw new RemoteNotFoundException(remoteName);
        }

        // Fetches with the remote's own configured refspecs, so only what the remote is set up to
        // fetch is updated.
        var refs = remote.FetchRefSpecs.Select(x =>
            x.Specification);
        var fetchOptions = GetFetchOptionsBasedOnAuth(connectInfo.AuthenticationInfo);
        Commands.Fetch(repo, remote.Name, refs, fetchOptions, string.Empty);

        var trackedBranch = repo.Branches[remoteName + '/' + repo.Head.FriendlyName];

        if (trackedBranch is null)
        {
            throw new BranchNotFoundException(remoteName + '/' + repo.Head.FriendlyName);
        }

        repo.Branches.Update(repo.Head,
            b => b.TrackedBranch = trackedBranch.CanonicalName);
    }

    /// <summary>
    /// An absent branch name is allowed and yields null, meaning no branch was given. A non-empty
    /// name that does not resolve throws instead of returning null. So null comes back only when
    /// the name itself was null or empty.
    /// </summary>
    public static Branch GetRebaseOptionalParam(Repository repo, string branchName)
    {
        var branch = string.IsNullOrEmpty(branchName) ? null : repo.Branches[branchName];

        if (branch is null && !string.IsNullOrEmpty(branchName))
        {
            throw new BranchNotFoundException(branchName);
        }

        return branch;
    }
    /// <summary>
    /// Each status bucket is copied into its own list, tagged with the matching GitFileStatus.
    /// IsDirty is copied as the library reports it.
    /// </summary>
    public static GitRepoStatusInfo GetGitRepoStatusInfo(RepositoryStatus status)
    {
        return new GitRepoStatusInfo()
        {
            AddedFiles = GetStatusEntryList(status.Added, GitFileStatus.Added),
            IgnoredFiles = GetStatusEntryList(status.Ignored, GitFileStatus.Ignored),
            MissingFiles = GetStatusEntryList(status.Missing, GitFileStatus.Missing),
            ModifiedFiles = GetStatusEntryList(status.Modified, GitFileStatus.Modified),
            RemovedFiles = GetStatusEntryList(status.Removed, GitFileStatus.Removed),
            RenamedInIndexFiles = GetStatusEntryList(status.RenamedInIndex, GitFileStatus.RenamedInIndex),
            RenamedInWorkDirFiles = GetStatusEntryList(status.RenamedInWorkDir, GitFileStatus.RenamedInWorkDir),
            StagedFiles = GetStatusEntryList(status.Staged, GitFileStatus.Staged),
            UnalteredFiles = GetStatusEntryList(status.Unaltered, GitFileStatus.Unaltered),
            UntrackedFiles = GetStatusEntryList(status.Untracked, GitFileStatus.Untracked),
            IsDirty = status.IsDirty
        };
    }

    /// <summary>
    /// The Select is deferred, so entries are converted each time the returned sequence is
    /// enumerated, not here.
    /// </summary>
    private static IEnumerable<GitStatusEntry> GetStatusEntryList(IEnumerable<StatusEntry> entries, GitFileStatus status)
    {
        return entries.Select(entry => GetGitStatusEntry(entry, status));
    }

    /// <summary>
    /// Keeps both rename stages separately: HEAD-to-index and index-to-workdir. Either may be null.
    /// </summary>
    private static GitStatusEntry GetGitStatusEntry(StatusEntry entry, GitFileStatus status)
    {
        return new GitStatusEntry(entry.FilePath, status,
            GetGitRenameDetails(entry.HeadToIndexRenameDetails),
            GetGitRenameDetails(entry.IndexToWorkDirRenameDetails));
    }

    /// <summary>
    /// Returns null when the entry has no rename at that stage, so callers must check before
    /// reading the paths or similarity.
    /// </summary>
    private static GitRenameDetails GetGitRenameDetails(RenameDetails details)
    {
        if (details is not null)
        {
            return new GitRenameDetails(details.NewFilePath, details.OldFilePath, details.Similarity);
        }

        return null;
    }
    /// <summary>
    /// The change status is passed as its enum name text, not as a mapped GitChangeKind.
    /// </summary>
    public static GitDiffChangeInfo GetGitDiffChangeInfo(PatchEntryChanges changes)
    {
        return new GitDiffChangeInfo(changes.Status.ToString(), changes.Path, changes.OldPath, changes.Patch,
            changes.LinesAdded, changes.LinesDeleted);
    }
    public static GitCommit GetGitCommit(Commit commit)
    {
        return new GitCommit(commit.Sha, commit.Author.Name, commit.Author.Email, commit.Author.When, commit.Message,
            GetParentCommitIds(commit));
    }

    /// <summary>
    /// Parent ids are shortened to their first seven characters, so a 40-character SHA becomes its
    /// 7-character prefix. A null Parents collection gives an empty list. The ToList makes the
    /// result a fixed snapshot.
    /// </summary>
    private static IEnumerable<string> GetParentCommitIds(Commit commit)
    {
        return commit.Parents?.Select(parent => parent.Sha[..7]).ToList() ?? new List<string>();
    }

    /// <summary>
    /// Each of the enum mappings below covers only the listed members; any other value throws
    /// NotImplementedException when converted.
    /// </summary>
    public static ResetMode GetResetMode(ResetType resetType)
    {
        return resetType switch
        {
            ResetType.Hard => ResetMode.Hard,
            ResetType.Soft => ResetMode.Soft,
            ResetType.Mixed => ResetMode.Mixed,
            _ => throw new NotImplementedException()
        };
    }
    public static CherryPickOutcome GetCherryPickResult(CherryPickStatus status)
    {
        return status switch
        {
            CherryPickStatus.CherryPicked => CherryPickOutcome.CherryPicked,
            CherryPickStatus.Conflicts => CherryPickOutcome.Conflicts,
            _ => throw new NotImplementedException()
        };
    }

    public static GitChangeKind GetGitChangeKind(ChangeKind status)
    {
        return status switch
        {
            ChangeKind.Untracked => GitChangeKind.Untracked,
            ChangeKind.TypeChanged => GitChangeKind.TypeChanged,
            ChangeKind.Conflicted => GitChangeKind.Conflicted,
            ChangeKind.Added => GitChangeKind.Added,
            ChangeKind.Modified => GitChangeKind.Modified,
            ChangeKind.Unmodified => GitChangeKind.Unmodified,
            ChangeKind.Deleted => GitChangeKind.Deleted,
            ChangeKind.Renamed => GitChangeKind.Renamed,
            ChangeKind.Ignored => GitChangeKind.Ignored,
            ChangeKind.Unreadable => GitChangeKind.Unreadable,
            ChangeKind.Copied => GitChangeKind.Copied,
            _ => throw new NotImplementedException()
        };
    }

    public static MergeOutcome GetMergeResult(MergeStatus status)
    {
        return status switch
        {
            MergeStatus.NonFastForward => MergeOutcome.NonFastForward,
            MergeStatus.Conflicts => MergeOutcome.Conflicts,
            MergeStatus.FastForward => MergeOutcome.FastForward,
            MergeStatus.UpToDate => MergeOutcome.UpToDate,
            _ => throw new NotImplementedException()
        };
    }
    public static RebaseOutcome GetRebaseResult(RebaseStatus status)
    {
        return status switch
        {
            RebaseStatus.Complete => RebaseOutcome.Complete,
            RebaseStatus.Conflicts => RebaseOutcome.Conflicts,
            RebaseStatus.Stop => RebaseOutcome.Stop,
            _ => throw new NotImplementedException()
        };
    }
    public static RevertOutcome GetRevertResult(RevertStatus status)
    {
        return status switch
        {
            RevertStatus.Reverted => RevertOutcome.Reverted,
            RevertStatus.Conflicts => RevertOutcome.Conflicts,
            RevertStatus.NothingToRevert => RevertOutcome.NothingToRevert,
            _ => throw new NotImplementedException()
        };
    }

    public static StashApplyOutcome GetStashApplyResult(StashApplyStatus status)
    {
        return status switch
        {
            StashApplyStatus.Conflicts => StashApplyOutcome.Conflicts,
            StashApplyStatus.Applied => StashApplyOutcome.Applied,
            StashApplyStatus.NotFound => StashApplyOutcome.NotFound,
            StashApplyStatus.UncommittedChanges => StashApplyOutcome.UncommittedChanges,
            _ => throw new NotImplementedException()
        };
    }
    /// <summary>
    /// Unlike the other mappings, an unknown operation throws ArgumentOutOfRangeException carrying
    /// the offending value.
    /// </summary>
    public static GitCurrentOperation GetCurrentOperation(CurrentOperation operation)
    {
        return operation switch
        {
            CurrentOperation.None => GitCurrentOperation.None,
            CurrentOperation.Merge => GitCurrentOperation.Merge,
            CurrentOperation.RevertSequence => GitCurrentOperation.RevertSequence,
            CurrentOperation.CherryPickSequence => GitCurrentOperation.CherryPickSequence,
            CurrentOperation.Bisect => GitCurrentOperation.Bisect,
            CurrentOperation.Rebase => GitCurrentOperation.Rebase,
            CurrentOperation.RebaseInteractive => GitCurrentOperation.RebaseInteractive,
            CurrentOperation.RebaseMerge => GitCurrentOperation.RebaseMerge,
            CurrentOperation.ApplyMailbox => GitCurrentOperation.ApplyMailbox,
            CurrentOperation.ApplyMailboxOrRebase => GitCurrentOperation.ApplyMailboxOrRebase,
            CurrentOperation.CherryPick => GitCurrentOperation.CherryPick,
            CurrentOperation.Revert => GitCurrentOperation.Revert,
            _ => throw new ArgumentOutOfRangeException(nameof(operation), operation, null)
        };
    }

    /// <summary>
    /// Validates the token when options are built, not when the library first asks for credentials,
    /// so an empty token fails early. The ArgumentException has an empty message and names
    /// "AccessToken" as the parameter.
    /// </summary>
    private static CredentialsHandler GetCredentialsHandler(string accessToken)
    {
        if (string.IsNullOrEmpty(accessToken))
        {
            throw new ArgumentException(string.Empty, "AccessToken");
        }

        // The token goes in as the password under a fixed user name. The callback ignores the URL,
        // the user name from the URL and the allowed credential types, and builds new credentials
        // on each call.
        return (_, _, _) => new UsernamePasswordCredentials()
        {
            Username = "Username",
            Password = accessToken
        };
    }

    /// <summary>
    /// Both values are checked up front, the user name first. Each failure names its own parameter.
    /// </summary>
    private static CredentialsHandler GetCredentialsHandler(string username, string password)
    {
        if (string.IsNullOrEmpty(username))
        {
            throw new ArgumentException(string.Empty, "Username");
        }

        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentException(string.Empty, "Password");
        }

        return (_, _, _) => new UsernamePasswordCredentials()
        {
            Username = username,
            Password = password
        };
    }

    /// <summary>
    /// NoAuth gets default options with no credentials provider. Http reads the user name and
    /// password, and ApiKey reads the token's access token. Any other scheme type throws. The same
    /// switch is repeated in the clone and push builders below.
    /// </summary>
    public static FetchOptions GetFetchOptionsBasedOnAuth(OAuthTokenParam auth)
    {
        return auth.ApiSecuritySchemeType switch
        {
            ApiSecuritySchemeType.NoAuth => new FetchOptions(),
            ApiSecuritySchemeType.Http => new FetchOptions()
            {
                CredentialsProvider = GetCredentialsHandler(auth.Username, auth.Password.Value)
            },
            ApiSecuritySchemeType.ApiKey => new FetchOptions()
            {
                CredentialsProvider = GetCredentialsHandler(auth.Token.AccessToken.Value)
            },
            _ => throw new NotImplementedException()
        };
    }
    /// <summary>
    /// All three supported schemes build the same PullOptions, wrapping the matching fetch options.
    /// An unsupported scheme throws here before fetch options are built.
    /// </summary>
    public static PullOptions GetPullOptionsBasedOnAuth(OAuthTokenParam auth)
    {
        return auth.ApiSecuritySchemeType switch
        {
            ApiSecuritySchemeType.NoAuth => new PullOptions()
            {
                FetchOptions = GetFetchOptionsBasedOnAuth(auth)
            },
            ApiSecuritySchemeType.Http => new PullOptions()
            {
                FetchOptions = GetFetchOptionsBasedOnAuth(auth)
            },
            ApiSecuritySchemeType.ApiKey => new PullOptions()
            {
                FetchOptions = GetFetchOptionsBasedOnAuth(auth)
            },
            _ => throw new NotImplementedException()
        };
    }

    /// <summary>
    /// The nested initializer assigns into the FetchOptions object the CloneOptions already holds
    /// instead of replacing it.
    /// </summary>
    public static CloneOptions GetCloneOptionsBasedOnAuth(OAuthTokenParam auth)
    {
        return auth.ApiSecuritySchemeType switch
        {
            ApiSecuritySchemeType.NoAuth => new CloneOptions(),
            ApiSecuritySchemeType.Http => new CloneOptions()
            {
                FetchOptions = { CredentialsProvider = GetCredentialsHandler(auth.Username, auth.Password.Value) }
            },
            ApiSecuritySchemeType.ApiKey => new CloneOptions()
            {
                FetchOptions = { CredentialsProvider = GetCredentialsHandler(auth.Token.AccessToken.Value) }
            },
            _ => throw new NotImplementedException()
        };
    }
    /// <summary>
    /// Push options take the credentials provider directly, with no inner FetchOptions.
    /// </summary>
    public static PushOptions GetPushOptionsBasedOnAuth(OAuthTokenParam auth)
    {
        return auth.ApiSecuritySchemeType switch
        {
            ApiSecuritySchemeType.NoAuth => new PushOptions(),
            ApiSecuritySchemeType.Http => new PushOptions()
            {
                CredentialsProvider = GetCredentialsHandler(auth.Username, auth.Password.Value)
            },
            ApiSecuritySchemeType.ApiKey => new PushOptions()
            {
                CredentialsProvider = GetCredentialsHandler(auth.Token.AccessToken.Value)
            },
            _ => throw new NotImplementedException()
        };
    }
    /// <summary>
    /// Matching compares the whole message exactly and case-sensitively, so any change in wording
    /// falls through to the generic wrapper at the end. Each mapped exception keeps the original as
    /// its argument.
    /// </summary>
    public static Exception GetSpecificException(LibGit2SharpException exception)
    {
        if (string.Equals(exception.Message, "too many redirects or authentication replays"))
        {
            return new GitInvalidUserCredentialsException(exception);
        }

        if (string.Equals(exception.Message, "request failed with status code: 404"))
        {
            return new GitRemoteRepoNotFoundException(exception);
        }

        if (string.Equals(exception.Message, "request failed with status code: 401"))
        {
            return new GitUnauthorizedAccessException(exception);
        }

        if (string.Equals(exception.Message, "unsupported URL protocol"))
        {
            return new GitUnsupportedUrlProtocolException(exception);
        }

        if (string.Equals(exception.Message,
                "failed to send request: The server name or address could not be resolved"))
        {
            return new GitServerNameNotResolvedException(exception);
        }

        // This message maps to the same exception type as the unresolved server name above.
        if (string.Equals(exception.Message, "received unexpected content-type"))
        {
            return new GitServerNameNotResolvedException(exception);
        }

        // Unmatched messages get a new LibGit2SharpException with the same message and the
        // original as inner exception.
        return new LibGit2SharpException(exception.Message, exception);
    }

    /// <summary>
    /// Walks the tree depth-first and appends to the caller's list, which must not be null. Blobs
    /// add their path, and subtrees are walked recursively. Entries of any other target type add
    /// nothing and are not entered. An empty tree leaves the list unchanged.
    /// </summary>
    public static void GetFilePathsFromCommitTree(List<string> paths, Tree commitTree)
    {
        foreach (var treeEntry in commitTree)
        {
            if (treeEntry.TargetType == TreeEntryTargetType.Blob)
            {
                paths.Add(treeEntry.Path);
            }

            if (treeEntry.TargetType == TreeEntryTargetType.Tree)
            {
                GetFilePathsFromCommitTree(paths, (Tree)treeEntry.Target);
            }
        }
    }
}
