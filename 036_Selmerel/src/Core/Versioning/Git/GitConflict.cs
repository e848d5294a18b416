/*
 * Describes one merge conflict by the file's path on the ancestor, ours and theirs sides. Null
 * sides become empty, so both methods can pick the first non-empty side in the order ours, theirs,
 * ancestor.
 */
namespace Selmerel.Core.Versioning.Git
{
	public class GitConflict
	{
		public GitConflict(string ancestorPath, string oursPath, string theirsPath)
		{
			AncestorPath = ancestorPath ?? string.Empty;
			OursPath = oursPath ?? string.Empty;
			TheirsPath = theirsPath ?? string.Empty;
		}

		public string AncestorPath { get; }
		public string OursPath { get; }
		public string TheirsPath { get; }

		public string GetFilePath()
		{
			if (string.IsNullOrEmpty(OursPath))
			{
				if (string.IsNullOrEmpty(TheirsPath))
				{
					return AncestorPath;
				}

				return TheirsPath;
			}

			return OursPath;
		}

		/// <summary>
		/// Returns the side that GetFilePath chose; for example, an empty ours with a theirs path
		/// gives Theirs.
		/// </summary>
		public GitMergeOption GetConflictType()
		{
			if (string.IsNullOrEmpty(OursPath))
			{
				if (string.IsNullOrEmpty(TheirsPath))
				{
					return GitMergeOption.Ancestor;
				}

				return GitMergeOption.Theirs;
			}

			return GitMergeOption.Ours;
		}
	}
}
