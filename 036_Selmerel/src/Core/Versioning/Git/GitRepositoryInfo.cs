/*
 * Settable snapshot of a repository's state: current operation, message, paths, and whether it is
 * bare, shallow, detached or unborn.
 */
namespace Selmerel.Core.Versioning.Git
{
	public class GitRepositoryInfo
	{
		public GitCurrentOperation CurrentOperation { get; set; }

		public string? Message { get; set; }

		public string? Path { get; set; }

		public string? WorkingDirectory { get; set; }

		public bool IsBare { get; set; }

		public bool IsShallow { get; set; }

		public bool IsHeadDetached { get; set; }

		public bool IsHeadUnborn { get; set; }
	}
}
