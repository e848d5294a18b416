namespace Selmerel.Database
{
	/// <summary>
	/// Declariations for the Database DataProvider Assembly
	/// </summary>
	public struct Declarations
	{
		/// <summary>
		/// The schema version is an empty constant.
		/// </summary>
		public const string SchemaVersion = "";
	}
}
