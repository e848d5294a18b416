/*
 * Builds a connection string from the connection details in a DatabaseInfo.
 */
namespace Selmerel.Core
{
	public interface IConnectionStringBuilder
	{
		string Build(DatabaseInfo dbInfo);
	}
}
