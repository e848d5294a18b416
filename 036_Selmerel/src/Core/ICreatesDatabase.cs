namespace Selmerel.Core
{
	/// <summary>
	/// This interface defines an object that can engage in the process of creating a database from the supplied metadata
	/// </summary>
	public interface ICreatesDatabase
	{
		/// <summary>
		/// By default the database is created with exclusive access; dbInfo may be left null.
		/// </summary>
		void CreateDatabase(string filePath, DatabaseInfo dbInfo = null, bool isExclusive = true);
	}
}
