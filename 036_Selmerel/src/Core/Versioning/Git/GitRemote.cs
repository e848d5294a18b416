/*
 * Name and URL of one Git remote, both settable after construction.
 */
namespace Selmerel.Core.Versioning.Git
{
	public class GitRemote
	{
		public GitRemote()
		{
		}

		public GitRemote(string name, string url)
		{
			Name = name;
			Url = url;
		}

		public string Name { get; set; }

		public string Url { get; set; }
	}
}
