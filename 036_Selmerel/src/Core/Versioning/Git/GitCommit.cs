/*
 * Immutable view of one Git commit. The full constructor stores the hash, committer, time, message
 * and parent hashes, then classifies the commit by its parent count. ToString renders it as
 * labelled lines, using the GitConstants labels and commit time format. GitCommittedFile pairs a
 * path with its change kind.
 */
using System.Globalization;
using System.Text;

namespace Selmerel.Core.Versioning.Git
{
	public class GitCommit
	{
		public GitCommit() { }

		public GitCommit(
			string commitSha,
			string name,
			string email,
			DateTimeOffset commitTime,
			string message,
			IEnumerable<string>? parentCommits = null)
		{
			CommitSha = commitSha;
			CommitterInfo = new GitCommitterInfo(name, email);
			CommitTime = commitTime;
			Message = message;
			ParentCommits = parentCommits ?? new List<string>();
			// Must run after ParentCommits is set, because GetCommitType counts it: no parents
			// gives InitialCommit, one gives NormalCommit, and two or more give MergeCommit.
			CommitType = GetCommitType();
		}

		public string CommitSha { get; }
		public GitCommitterInfo CommitterInfo { get; } = new();
		public DateTimeOffset CommitTime { get; }
		public string Message { get; }
		public IEnumerable<string> ParentCommits { get; } = new List<string>();
		public GitCommitType CommitType { get; }

		/// <summary>
		/// Takes the first seven characters of the hash. A hash shorter than seven characters
		/// throws, as does the null hash left by the parameterless constructor.
		/// </summary>
		public string GetShortCommitId() => CommitSha[..7];

		public override string ToString()
		{
			StringBuilder gitCommitString = new();

			gitCommitString.AppendLine($"{GitConstants.STR_Commit}: {CommitSha}");

			// A commit with no parents gets no parent line at all.
			if (ParentCommits.Any())
			{
				gitCommitString.AppendLine($"{GitConstants.STR_ParentCommits}: {string.Join(", ", ParentCommits.ToArray())}");
			}

			gitCommitString.AppendLine($"{GitConstants.STR_Author}: {CommitterInfo.Name} <{CommitterInfo.Email}>");
			gitCommitString.AppendLine($"{GitConstants.STR_Date}:   {CommitTime.ToString(GitConstants.CommitTimeFormat, CultureInfo.InvariantCulture)}");
			gitCommitString.AppendLine($"{GitConstants.STR_Message}: {Message}");

			return gitCommitString.ToString();
		}

		private GitCommitType GetCommitType()
		{
			int parentCommitsCount = ParentCommits.Count();

			return parentCommitsCount switch
			{
				0 => GitCommitType.InitialCommit,
				1 => GitCommitType.NormalCommit,
				>= 2 => GitCommitType.MergeCommit,
				_ => GitCommitType.None
			};
		}
	}

	public class GitCommittedFile
	{
		public string FilePath { get; set; } = string.Empty;

		public GitCommittedFile()
		{
		}

		public GitCommittedFile(string filePath, GitChangeKind status)
		{
			FilePath = filePath;
			Status = status;
		}

		public GitChangeKind Status { get; set; }
	}
}
