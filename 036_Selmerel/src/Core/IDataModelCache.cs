/*
 * Returns the database data model for an open connection, optionally with its DatabaseInfo.
 */
using System.Data;

namespace Selmerel.Core
{
	public interface IDataModelCache
	{
		IDbDataModel GetDataModel(IDbConnection connection);
		IDbDataModel GetDataModel(IDbConnection connection, DatabaseInfo dbInfo);
	}
}
