/*
 * Mutable record of one changed file in a diff: its status text, new and old path, patch text, and
 * counts of added and deleted lines. All of these are set through the constructor or the setters.
 */
namespace Selmerel.Core.Versioning.Git
{
	public class GitDiffChangeInfo
	{
		public GitDiffChangeInfo() { }

		public GitDiffChangeInfo(string status, string path, string oldPath, string patch, int linesAdded, int linesDeleted)
		{
			Status = status;
			Path = path;
			OldPath = oldPath;
			Patch = patch;
			LinesAdded = linesAdded;
			LinesDeleted = linesDeleted;
		}

		public string Status { get; set; }
		public string Path { get; set; }
		public string OldPath { get; set; }
		public string Patch { get; set; }
		public int LinesAdded { get; set; }
		public int LinesDeleted { get; set; }
	}
}
