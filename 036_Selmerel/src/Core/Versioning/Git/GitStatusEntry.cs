/*
 * Immutable status of one file: its path and status, plus optional rename details from HEAD to
 * index and from index to working directory. The rename details stay null when not given.
 */
using System.Diagnostics;

namespace Selmerel.Core.Versioning.Git
{
    [DebuggerDisplay("{FileStatus}: {FilePath}")]
	public class GitStatusEntry
	{
		public readonly string FilePath;
		public readonly GitFileStatus FileStatus;
      	public readonly GitRenameDetails HeadToIndexRenameDetails;
      	public readonly GitRenameDetails IndexToWorkDirRenameDetails;

		public GitStatusEntry(string filePath, GitFileStatus status,
			GitRenameDetails headToIndexRenameDetails = null, GitRenameDetails indexToWorkDirRenameDetails = null)
		{
			FilePath = filePath;
			FileStatus = status;
			HeadToIndexRenameDetails = headToIndexRenameDetails;
			IndexToWorkDirRenameDetails = indexToWorkDirRenameDetails;
		}
	}
}
