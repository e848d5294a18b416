namespace Selmerel.Core.Versioning
{
	/// <summary>
	/// A project on the version-control server, with the server path of its root.
	/// </summary>
	public class VcProject
	{
		public string Name { get; set; }
		public string ServerItem { get; set; }
	}
}
