/*
 * Immutable record of a detected rename: old and new path plus a similarity score. The debugger
 * shows it as old -> new.
 */
using System.Diagnostics;

namespace Selmerel.Core.Versioning.Git
{
	[DebuggerDisplay("{OldFilePath} -> {NewFilePath}")]
	public class GitRenameDetails
	{
		public readonly string NewFilePath;
		public readonly string OldFilePath;
		public readonly int Similarity;

		public GitRenameDetails(string newFilePath, string oldFilePath, int similarity)
		{
			NewFilePath = newFilePath;
			OldFilePath = oldFilePath;
			Similarity = similarity;
		}
	}
}
