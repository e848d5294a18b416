/*
 * Exposes Git operations over HTTP under api/gitprovider. Each action hands its route or body
 * values to one shared IGitProvider and wraps the result in a 200 response. The constructor builds
 * that provider: it gets an access token from GitAuthenticationService, puts the token into OAuth
 * connection info with a fixed username, and points the provider at TempFileManager.TempDirectory
 * with "origin". Actions whose provider call returns a value send that value back. Calls that
 * return nothing reply with a fixed success message, and the file-content actions stream bytes
 * instead. ASP.NET Core requires both authorization policies to succeed before any action runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Core.Versioning.Git;
using Selmerel.Git;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

[ApiController]
[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Route("api/gitprovider")]
public class GitProviderController : ApiControllerBaseWithTenant
{
    /// <summary>
    /// Built once in the constructor and used by every action of this controller instance, so all
    /// of them share its connection info and directory.
    /// </summary>
    private readonly IGitProvider _gitProvider;
    private readonly GitAuthenticationService _gitAuthenticationService;

    public GitProviderController(TenantService tenantService, ServiceProvider serviceProvider,
        GitAuthenticationService gitAuthenticationService) : base(tenantService, serviceProvider)
    {
        _gitAuthenticationService = gitAuthenticationService;

        // A constructor cannot await, so the task is blocked on with Result; the token must exist
        // before the connection info below is built. If the token task faults, Result throws an
        // AggregateException and the request fails before any action runs.
        var authToken = _gitAuthenticationService.GetAccessTokenAsync(false).Result;
        
        // Only AuthenticationInfo is filled: the token goes in the Password slot, wrapped as an
        // EncryptedString, beside a fixed username.
        var gitConnectInfo = new GitConnectInfo
        {
            AuthenticationInfo = new OAuthTokenParam
            {
                Username = "Lorlavia",
                Password = new EncryptedString { Value = authToken }
            },
        };

        // ASP.NET Core creates controllers per request by default, so a token is fetched and a
        // provider is built here for every request.
        _gitProvider = new Selmerel.Git.GitProvider(gitConnectInfo, TempFileManager.TempDirectory, null, "origin");
    }

    /// <summary>
    /// isRemote is bound from the route, so the last segment must parse as a bool; other text fails
    /// model binding, and [ApiController] returns 400 without calling the provider.
    /// </summary>
    [HttpGet("retrievebranches/{isRemote}")]
    public ActionResult<IEnumerable<string>> RetrieveBranches(bool isRemote)
    {
        var branches = _gitProvider.RetrieveBranches(isRemote);

        return Ok(branches);
    }

    /// <summary>
    /// A non-numeric commitCount is rejected with 400 during binding, while zero or negative
    /// numbers reach GetBranchHistory unchecked.
    /// </summary>
    [HttpGet("getbranchhistory/{branchName}/{commitCount}")]
    public ActionResult<IEnumerable<GitCommit>> GetBranchHistory(string branchName, int commitCount)
    {
        var history = _gitProvider.GetBranchHistory(branchName, commitCount);

        return Ok(history);
    }

    [HttpGet("diff")]
    public ActionResult<IEnumerable<GitDiffChangeInfo>> Diff()
    {
        var diffInfo = _gitProvider.Diff();

        return Ok(diffInfo);
    }

    [HttpGet("getcommitfromid/{commitSha}")]
    public ActionResult<GitCommit> GetCommitFromId(string commitSha)
    {
        var commit = _gitProvider.GetCommitFromId(commitSha);

        return Ok(commit);
    }

    [HttpGet("getcurrentbranch")]
    public ActionResult<string> GetCurrentBranch()
    {
        var branch = _gitProvider.GetCurrentBranch();

        return Ok(branch);
    }

    [HttpGet("getrepositorystatus")]
    public ActionResult<GitRepoStatusInfo> GetRepositoryStatus()
    {
        var repoInfo = _gitProvider.GetRepositoryStatus();

        return Ok(repoInfo);
    }

    /// <summary>
    /// Unlike Stage and Unstage, an empty array here is still passed to UndoChanges rather than
    /// being turned into a parameterless call.
    /// </summary>
    [HttpPost("undochanges")]
    public IActionResult UndoChanges([FromBody] IEnumerable<string> filePaths)
    {
        _gitProvider.UndoChanges(filePaths);

        return Ok("Changes have been undone successfully.");
    }

    [HttpGet("getremotesinfo")]
    public ActionResult<IEnumerable<GitRemote>> GetRemotesInfo()
    {
        var remotesInfo = _gitProvider.GetRemotesInfo();

        return Ok(remotesInfo);
    }

    /// <summary>
    /// Reads only NewRemoteName and NewRemoteUrl from RemoteRequest, the same two fields AddRemote
    /// and UpdateRemote use.
    /// </summary>
    [HttpPost("setremoteinfo")]
    public IActionResult SetRemoteInfo([FromBody] RemoteRequest request)
    {
        _gitProvider.SetRemoteInfo(request.NewRemoteName, request.NewRemoteUrl);

        return Ok("Remote information has been updated.");
    }

    /// <summary>
    /// Replaces the token-based connection info only on this instance's provider; the next request
    /// gets a new controller built from a fresh token.
    /// </summary>
    [HttpPost("setconnectinfo")]
    public IActionResult SetConnectInfo([FromBody] GitConnectInfo connectInfo)
    {
        _gitProvider.SetConnectInfo(connectInfo);

        return Ok("Connection information has been set.");
    }

    [HttpGet("getconflicts")]
    public ActionResult<IEnumerable<GitConflict>> GetConflicts()
    {
        var conflicts = _gitProvider.GetConflicts();

        return Ok(conflicts);
    }

    [HttpGet("getoutgoingcommitscount")]
    public ActionResult<int> GetOutgoingCommitsCount()
    {
        var outgoingCommitsCount = _gitProvider.GetOutgoingCommitsCount();

        return Ok(outgoingCommitsCount);
    }

    [HttpGet("getworkingdirectory")]
    public ActionResult<string> GetWorkingDirectory()
    {
        var workingDirectory = _gitProvider.GetWorkingDirectory();

        return Ok(workingDirectory);
    }

    [HttpGet("getcommittedfiles/{commitSha}")]
    public ActionResult<IEnumerable<GitCommittedFile>> GetCommittedFiles(string commitSha)
    {
        var committedFiles = _gitProvider.GetCommittedFiles(commitSha);

        return Ok(committedFiles);
    }

    /// <summary>
    /// POST is used because the conflicted path and option arrive in a JSON body. File() wraps the
    /// stream in a FileStreamResult, which disposes it after writing the response.
    /// </summary>
    [HttpPost("getmergeoptionfilestream")]
    public IActionResult GetMergeOptionFileStream([FromBody] MergeOptionRequest request)
    {
        var fileStream = _gitProvider.GetMergeOptionFileStream(request.ConflictedFilePath, request.Option);

        return File(fileStream, "application/octet-stream");
    }

    /// <summary>
    /// Same streaming pattern as GetMergeOptionFileStream, keyed by commit SHA and file path from
    /// the body.
    /// </summary>
    [HttpPost("getcommittedfilestream")]
    public IActionResult GetCommittedFileStream([FromBody] CommittedFileRequest request)
    {
        var fileStream = _gitProvider.GetCommittedFileStream(request.CommitSha, request.FilePath);

        return File(fileStream, "application/octet-stream");
    }

    [HttpGet("getlatestcommit")]
    public ActionResult<GitCommit> GetLatestCommit()
    {
        var latestCommit = _gitProvider.GetLatestCommit();

        return Ok(latestCommit);
    }

    [HttpGet("getrepositoryinfo")]
    public ActionResult<GitRepositoryInfo> GetRepositoryInfo()
    {
        var repositoryInfo = _gitProvider.GetRepositoryInfo();

        return Ok(repositoryInfo);
    }

    [HttpPost("checkout/{branchName}")]
    public IActionResult Checkout(string branchName)
    {
        _gitProvider.Checkout(branchName);

        return Ok($"Checked out to branch {branchName} successfully.");
    }

    [HttpPost("checkoutremotebranch/{branchName}")]
    public IActionResult CheckoutRemoteBranch(string branchName)
    {
        _gitProvider.CheckoutRemoteBranch(branchName);

        return Ok($"Checked out to remote branch {branchName} successfully.");
    }

    /// <summary>
    /// The body is a bare JSON string, for example "Update readme" with its quotes; whatever string
    /// Commit returns is sent back.
    /// </summary>
    [HttpPost("commit")]
    public ActionResult<string> Commit([FromBody] string message)
    {
        var commit = _gitProvider.Commit(message);

        return Ok(commit);
    }

    [HttpPost("cherrypick/{commitSha}")]
    public ActionResult<CherryPickOutcome> CherryPick(string commitSha)
    {
        var cherryPickOutcome = _gitProvider.CherryPick(commitSha);

        return Ok(cherryPickOutcome);
    }

    [HttpPost("clone")]
    public IActionResult Clone()
    {
        _gitProvider.Clone();

        return Ok("Repository cloned successfully.");
    }

    [HttpPost("init")]
    public ActionResult<string> Init()
    {
        var repoInit = _gitProvider.Init();

        return Ok(repoInit);
    }

    [HttpPost("fetch")]
    public IActionResult Fetch()
    {
        _gitProvider.Fetch();

        return Ok("Repository fetched successfully.");
    }

    [HttpPost("merge/{sourceBranchName}")]
    public ActionResult<MergeOutcome> Merge(string sourceBranchName)
    {
        var mergeOutcome = _gitProvider.Merge(sourceBranchName);

        return Ok(mergeOutcome);
    }

    [HttpPost("pull")]
    public ActionResult<MergeOutcome> Pull()
    {
        var mergeOutcome = _gitProvider.Pull();

        return Ok(mergeOutcome);
    }

    [HttpPost("push")]
    public IActionResult Push()
    {
        _gitProvider.Push();

        return Ok("Pushed to remote repository successfully.");
    }

    /// <summary>
    /// BranchName, UpstreamBranchName and OntoBranchName are passed in that order, and the outcome
    /// is returned with 200 whatever it reports.
    /// </summary>
    [HttpPost("rebase")]
    public ActionResult<RebaseOutcome> Rebase([FromBody] RebaseRequest request)
    {
        var rebaseOutcome = _gitProvider.Rebase(request.BranchName, request.UpstreamBranchName, request.OntoBranchName);

        return Ok(rebaseOutcome);
    }

    [HttpPost("addremote")]
    public ActionResult<string> AddRemote([FromBody] RemoteRequest request)
    {
        var remoteName = _gitProvider.AddRemote(request.NewRemoteName, request.NewRemoteUrl);

        return Ok(remoteName);
    }

    [HttpPost("updateremote")]
    public ActionResult<string> UpdateRemote([FromBody] RemoteRequest request)
    {
        var remoteName = _gitProvider.UpdateRemote(request.NewRemoteName, request.NewRemoteUrl);

        return Ok(remoteName);
    }

    /// <summary>
    /// ResetType and CommitSha both come from the body; the reply text is fixed and does not echo
    /// either value.
    /// </summary>
    [HttpPost("reset")]
    public IActionResult Reset([FromBody] ResetRequest request)
    {
        _gitProvider.Reset(request.ResetType, request.CommitSha);

        return Ok("Repository reset successfully.");
    }

    [HttpPost("revert/{commitSha}")]
    public ActionResult<RevertOutcome> Revert(string commitSha)
    {
        var outcome = _gitProvider.Revert(commitSha);

        return Ok(outcome);
    }

    /// <summary>
    /// A null or empty list calls the parameterless Stage, and any other list stages just those
    /// paths. For example, [] goes to Stage(), while ["a.txt"] goes to Stage(paths).
    /// </summary>
    [HttpPost("stage")]
    public IActionResult Stage([FromBody] IEnumerable<string>? paths = null)
    {
        if (paths == null || !paths.Any())
        {
            _gitProvider.Stage();
        }
        else
        {
            _gitProvider.Stage(paths);
        }

        return Ok("Files staged successfully.");
    }

    /// <summary>
    /// Same null-or-empty rule as Stage: no paths means the parameterless Unstage.
    /// </summary>
    [HttpPost("unstage")]
    public IActionResult Unstage([FromBody] IEnumerable<string>? paths = null)
    {
        if (paths == null || !paths.Any())
        {
            _gitProvider.Unstage();
        }
        else
        {
            _gitProvider.Unstage(paths);
        }

        return Ok("Files unstaged successfully.");
    }

    /// <summary>
    /// comment may be null and is forwarded unchanged.
    /// </summary>
    [HttpPost("stash")]
    public IActionResult Stash([FromBody] string? comment = null)
    {
        _gitProvider.Stash(comment);

        return Ok("Changes stashed successfully.");
    }

    [HttpPost("stashpop/{index}")]
    public ActionResult<StashApplyOutcome> StashPop(int index)
    {
        var outcome = _gitProvider.StashPop(index);

        return Ok(outcome);
    }

    /// <summary>
    /// The route holds the new branch name and the body holds the source branch as a bare JSON
    /// string. The extra segment separates this route from plain createbranch.
    /// </summary>
    [HttpPost("createbranch/{newBranchName}")]
    public ActionResult<string> CreateBranchWithSource(string newBranchName, [FromBody] string sourceBranchName)
    {
        var branchName = _gitProvider.CreateBranch(newBranchName, sourceBranchName);

        return Ok(branchName);
    }

    /// <summary>
    /// Creates the branch from a name in the body alone, using the single-argument CreateBranch
    /// overload.
    /// </summary>
    [HttpPost("createbranch")]
    public ActionResult<string> CreateBranch([FromBody] string branchName)
    {
        var branch = _gitProvider.CreateBranch(branchName);

        return Ok(branch);
    }

    [HttpPost("deletebranch/{branchName}")]
    public IActionResult DeleteBranch(string branchName)
    {
        _gitProvider.DeleteBranch(branchName);

        return Ok($"Branch {branchName} deleted successfully.");
    }

    /// <summary>
    /// BranchName is the existing branch and NewBranchName the target; the provider's returned name
    /// is sent back.
    /// </summary>
    [HttpPost("renamebranch")]
    public ActionResult<string> RenameBranch([FromBody] BranchRenameRequest request)
    {
        var branch = _gitProvider.RenameBranch(request.BranchName, request.NewBranchName);

        return Ok(branch);
    }
}
