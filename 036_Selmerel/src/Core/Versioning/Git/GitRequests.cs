/*
 * Plain request bodies for Git operations on remotes, reset, branches, merge-conflict choices,
 * committed files and rebase. Every string is nullable, so a property that is not supplied stays
 * null.
 */
namespace Selmerel.Core.Versioning.Git
{
	public class RemoteRequest
	{
		public string? NewRemoteName { get; set; }
		public string? NewRemoteUrl { get; set; }
	}

	public class ResetRequest
	{
		public ResetType ResetType { get; set; }
		public string? CommitSha { get; set; }
	}

	public class BranchRequest
	{
		public string? NewBranchName { get; set; }
		public string? SourceBranchName { get; set; }
	}

	public class BranchRenameRequest
	{
		public string? BranchName { get; set; }
		public string? NewBranchName { get; set; }
	}

	public class MergeOptionRequest
	{
		public string? ConflictedFilePath { get; set; }
		public GitMergeOption Option { get; set; }
	}

	public class CommittedFileRequest
	{
		public string? CommitSha { get; set; }
		public string? FilePath { get; set; }
	}

	public class RebaseRequest
	{
		public string? BranchName { get; set; }
		public string? UpstreamBranchName { get; set; }
		public string? OntoBranchName { get; set; }
	}
}
