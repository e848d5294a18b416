/*
 * Groups a repository's status entries into one sequence per state and records whether the working
 * tree is dirty.
 */
namespace Selmerel.Core.Versioning.Git
{
	public class GitRepoStatusInfo
	{
		public IEnumerable<GitStatusEntry> AddedFiles { get; set; }
		public IEnumerable<GitStatusEntry> StagedFiles { get; set; }
		public IEnumerable<GitStatusEntry> RemovedFiles { get; set; }
		public IEnumerable<GitStatusEntry> MissingFiles { get; set; }
		public IEnumerable<GitStatusEntry> ModifiedFiles { get; set; }
		public IEnumerable<GitStatusEntry> UntrackedFiles { get; set; }
		public IEnumerable<GitStatusEntry> IgnoredFiles { get; set; }
		public IEnumerable<GitStatusEntry> RenamedInIndexFiles { get; set; }
		public IEnumerable<GitStatusEntry> RenamedInWorkDirFiles { get; set; }
		public IEnumerable<GitStatusEntry> UnalteredFiles { get; set; }

		public bool IsDirty { get; set; }

		/// <summary>
		/// Builds a fresh instance on every read, with all ten sequences set to zero-length arrays
		/// and IsDirty left false, so callers can enumerate it without null checks. A plain new
		/// GitRepoStatusInfo leaves the sequences null.
		/// </summary>
		public static GitRepoStatusInfo Empty
		{
			get
			{
				return new GitRepoStatusInfo
				{
					AddedFiles = new GitStatusEntry[0],
					StagedFiles = new GitStatusEntry[0],
					RemovedFiles = new GitStatusEntry[0],
					MissingFiles = new GitStatusEntry[0],
					ModifiedFiles = new GitStatusEntry[0],
					UntrackedFiles = new GitStatusEntry[0],
					IgnoredFiles = new GitStatusEntry[0],
					RenamedInIndexFiles = new GitStatusEntry[0],
					RenamedInWorkDirFiles = new GitStatusEntry[0],
					UnalteredFiles = new GitStatusEntry[0]
				};
			}
		}
	}
}
