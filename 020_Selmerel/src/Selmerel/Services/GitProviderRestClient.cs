/*
 * Forwards every Git operation of IGitProvider to the server's gitprovider REST endpoints instead
 * of opening a repository itself. Each method hands its request to the base class Helpers. Single
 * values such as branch names, commit SHAs, stash indexes and flags are placed in the URL through
 * UriTemplates.BuildUri. Operations that need several values wrap them in a request object sent as
 * the body. Most reads go through Helpers.Get, changes through Helpers.Post, and branch deletion
 * through Helpers.Delete, and nothing is cached between calls.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Sdk;
using System.Collections.Generic;
using System.IO;

namespace Selmerel.Services
{
    public class GitProviderRestClient : RestClientSelmerelServerBase, IGitProvider
    {
        public event IGitProvider.TransferProgressDelegate CloneProgress;
        public event IGitProvider.TransferProgressDelegate FetchProgress;
        public event IGitProvider.TransferProgressDelegate PullProgress;
        public event IGitProvider.TransferProgressDelegate PushProgress;

        /// <summary>
        /// The server URI is read from JaldaLinContext.Client.Servers.Current once, when the client
        /// is built. It is handed to the base class together with the api/gitprovider prefix, the
        /// timeout and the compressed flag.
        /// </summary>
        public GitProviderRestClient(int timeout = 100, bool compressed = false)
            : base(JaldaLinContext.Client.Servers.Current.ServerUri, "api/gitprovider", timeout, compressed)
        {
        }


        public bool CheckingOut { get; set; }


        public void Checkout(string branchName)
        {
            Helpers.Post<string>(UriTemplates.BuildUri("checkout/{branchName}", branchName));
        }

        public void CheckoutRemoteBranch(string branchName)
        {
            Helpers.Post<string>(UriTemplates.BuildUri("checkoutremotebranch/{branchName}", branchName));
        }


        public string Commit(string message)
        {
            // The message travels as the request body rather than in the path, and the string the
            // server replies with is returned.
            return Helpers.Post<string, string>("commit", message);
        }

        public CherryPickOutcome CherryPick(string commitSha)
        {
            // The first type argument is the reply type, so the server's answer comes back as a
            // CherryPickOutcome; no body is sent.
            return Helpers.Post<CherryPickOutcome, string>(UriTemplates.BuildUri("cherrypick/{commitSha}", commitSha));
        }

        public void Clone()
        {
            // Clone, Fetch and Push carry no arguments, so the repository and remote they work on
            // are whatever the server already holds.
            Helpers.Post<string>("clone");
        }

        public string Init()
        {
            return Helpers.Post<string, string>("init");
        }

        public void Fetch()
        {
            Helpers.Post<string>("fetch");
        }


        public MergeOutcome Merge(string sourceBranchName)
        {
            return Helpers.Post<MergeOutcome, string>(UriTemplates.BuildUri("merge/{sourceBranchName}", sourceBranchName));
        }

        /// <summary>
        /// Pull reports a MergeOutcome, like Merge, because a pull ends in merging the fetched
        /// branch.
        /// </summary>
        public MergeOutcome Pull()
        {
            return Helpers.Post<MergeOutcome, string>("pull");
        }

        public void Push()
        {
            Helpers.Post<string>("push");
        }

        public RebaseOutcome Rebase(string branchName, string upstreamBranchName = null, string ontoBranchName = null)
        {
            // All three names go in the body, so the null defaults for upstream and onto are sent
            // as null properties instead of path segments.
            var request = new RebaseRequest
            {
                BranchName = branchName,
                UpstreamBranchName = upstreamBranchName,
                OntoBranchName = ontoBranchName
            };

            return Helpers.Post<RebaseOutcome, RebaseRequest>("rebase", request);
        }

        public string AddRemote(string newRemoteName, string newRemoteUrl)
        {
            // AddRemote, UpdateRemote and SetRemoteInfo all send this same RemoteRequest shape;
            // only the endpoint differs.
            var request = new RemoteRequest
            {
                NewRemoteName = newRemoteName,
                NewRemoteUrl = newRemoteUrl
            };
            return Helpers.Post<string, RemoteRequest>("addremote", request);
        }

        public string UpdateRemote(string newRemoteName, string newRemoteUrl)
        {

            var request = new RemoteRequest
            {
                NewRemoteName = newRemoteName,
                NewRemoteUrl = newRemoteUrl
            };
            return Helpers.Post<string, RemoteRequest>("updateremote", request);
        }

        public void Reset(ResetType resetType = ResetType.Mixed, string commitSha = null)
        {
            // Called without arguments, this asks for a mixed reset with a null commit SHA in the
            // body.
            var request = new ResetRequest()
            {
                ResetType = resetType,
                CommitSha = commitSha
            };
            Helpers.Post<string, ResetRequest>("reset", request);
        }

        public RevertOutcome Revert(string commitSha)
        {
            return Helpers.Post<RevertOutcome, string>(UriTemplates.BuildUri("revert/{commitSha}", commitSha));
        }

        public void Stage()
        {
            Helpers.Post<string>("stage");
        }

        public void Stage(IEnumerable<string> paths)
        {
            // Shares the stage endpoint with the parameterless overload; the two differ only in
            // whether a list of paths is sent as the body.
            Helpers.Post<IEnumerable<string>>("stage", paths);
        }


        public void Unstage()
        {
            Helpers.Post<string>("unstage");
        }

        public void Unstage(IEnumerable<string> paths)
        {
            Helpers.Post<IEnumerable<string>>("unstage", paths);
        }

        public void Stash(string comment = null)
        {
            // The optional comment is passed as the body even when it is null.
            Helpers.Post<string>("stash", comment);
        }

        public StashApplyOutcome StashPop(int index = 0)
        {
            // The index becomes a path segment, and it is 0 when the caller omits it.
            return Helpers.Post<StashApplyOutcome, string>(UriTemplates.BuildUri("stashpop/{index}", index));
        }


        public string CreateBranch(string newBranchName, string sourceBranchName)
        {
            var request = new BranchRequest
            {
                NewBranchName = newBranchName,
                SourceBranchName = sourceBranchName
            };
            return Helpers.Post<string, BranchRequest>("createbranch", request);
        }

        public string CreateBranch(string branchName)
        {
            // Unlike the two-argument overload, only the new name is sent, in the path, with a
            // null BranchRequest body, so no source branch is named.
            return Helpers.Post<string, BranchRequest>(UriTemplates.BuildUri("createbranch/{newBranchName}", branchName), null);
        }

        public void DeleteBranch(string branchName)
        {
            // This is the only method here that calls Helpers.Delete.
            Helpers.Delete(UriTemplates.BuildUri("deletebranch/{branchName}", branchName));
        }

        public string RenameBranch(string branchName, string newBranchName)
        {
            var request = new BranchRenameRequest
            {
                BranchName = branchName,
                NewBranchName = newBranchName
            };
            return Helpers.Post<string, BranchRenameRequest>("renamebranch", request);
        }

        public IEnumerable<string> RetrieveBranches(bool isRemote)
        {
            // The flag is sent as a path segment, not as a body.
            return Helpers.Get<IEnumerable<string>>(UriTemplates.BuildUri("retrievebranches/{isRemote}", isRemote));
        }

        public IEnumerable<GitCommit> GetBranchHistory(string branchName = null, int commitCount = 50)
        {
            // Both values fill path segments, including a null branch name and the default limit
            // of 50 commits when the caller omits them.
            return Helpers.Get<IEnumerable<GitCommit>>(UriTemplates.BuildUri("getbranchhistory/{branchName}/{commitCount}", branchName, commitCount));
        }

        public IEnumerable<GitDiffChangeInfo> Diff()
        {
            return Helpers.Get<IEnumerable<GitDiffChangeInfo>>("diff");
        }

        public GitCommit GetCommitFromId(string commitSha)
        {
            return Helpers.Get<GitCommit>(UriTemplates.BuildUri("getcommitfromid/{commitSha}", commitSha));
        }

        public string GetCurrentBranch()
        {
            return Helpers.Get<string>("getcurrentbranch");
        }

        public GitRepoStatusInfo GetRepositoryStatus()
        {
            return Helpers.Get<GitRepoStatusInfo>("getrepositorystatus");
        }

        public void UndoChanges(IEnumerable<string> filePaths)
        {
            Helpers.Post<IEnumerable<string>>("undochanges", filePaths);
        }

        public IEnumerable<GitRemote> GetRemotesInfo()
        {
            return Helpers.Get<IEnumerable<GitRemote>>("getremotesinfo");
        }

        public void SetRemoteInfo(string remoteName, string remoteUrl)
        {
            var request = new RemoteRequest { NewRemoteName = remoteName, NewRemoteUrl = remoteUrl };
            Helpers.Post<string, RemoteRequest>("setremoteinfo", request);
        }

        public void SetConnectInfo(GitConnectInfo connectInfo)
        {
            Helpers.Post<string, GitConnectInfo>("setconnectinfo", connectInfo);
        }

        public IEnumerable<GitConflict> GetConflicts()
        {
            return Helpers.Get<IEnumerable<GitConflict>>("getconflicts");
        }

        public int GetOutgoingCommitsCount()
        {
            return Helpers.Get<int>("getoutgoingcommitscount");
        }

        public string GetWorkingDirectory()
        {
            return Helpers.Get<string>("getworkingdirectory");
        }

        public IEnumerable<GitCommittedFile> GetCommittedFiles(string commitSha)
        {
            return Helpers.Get<IEnumerable<GitCommittedFile>>(UriTemplates.BuildUri("getcommittedfiles/{commitSha}", commitSha));
        }

        public Stream GetMergeOptionFileStream(string conflictedFilePath, GitMergeOption option)
        {
            var request = new MergeOptionRequest { ConflictedFilePath = conflictedFilePath, Option = option };
            // File contents are fetched through Helpers.Post rather than Helpers.Get, with the
            // conflicted file path and merge option carried together in a body object.
            return Helpers.Post<Stream, MergeOptionRequest>("getmergeoptionfilestream", request);
        }

        public Stream GetCommittedFileStream(string commitSha, string filePath)
        {
            var request = new CommittedFileRequest { CommitSha = commitSha, FilePath = filePath };
            // Same pattern as above: the commit SHA and file path travel together in the body, and
            // the reply is read as a Stream.
            return Helpers.Post<Stream, CommittedFileRequest>("getcommittedfilestream", request);
        }

        public GitCommit GetLatestCommit()
        {
            return Helpers.Get<GitCommit>("getlatestcommit");
        }

        public GitRepositoryInfo GetRepositoryInfo()
        {
            return Helpers.Get<GitRepositoryInfo>("getrepositoryinfo");
        }
    }
}
