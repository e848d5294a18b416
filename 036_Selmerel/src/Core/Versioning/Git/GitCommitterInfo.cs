/*
 * Mutable name and email pair for a commit's committer.
 */
namespace Selmerel.Core.Versioning.Git
{
	public class GitCommitterInfo
	{
		public GitCommitterInfo() { }

		public GitCommitterInfo(string name, string email)
		{
			Name = name;
			Email = email;
		}

		public string Name { get; set; }
		public string Email { get; set; }
	}
}
