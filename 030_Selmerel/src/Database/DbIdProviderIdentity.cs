/*
 * Groups id providers that read and reseed a table's identity column.
 */
using Selmerel.Core;

namespace Selmerel.Database
{
	internal abstract class DbIdProviderIdentity : DbIdProvider
	{
		protected DbIdProviderIdentity(DatabaseInfo dbInfo, TableInfo tableInfo, string columnName) : base(dbInfo, tableInfo, columnName)
		{
		}
	}
}
