/*
 * Produces IMetaObject metadata for catalog sources. The sources can be database tables, files,
 * SQL or AQL query text against a named connection, or a CatalogDataSource. It also lists the
 * tables, lookup sources and shared connections, other than cloud ones, that can feed them.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
	public interface ICatalogSourceMetaProvider
	{
		IMetaObject GetDbTableMeta(string connection, TableInfo tableInfo);
		IMetaObject GetFileMeta(FileReadInfo info);
		IMetaObject GetSqlQueryMeta(string connection, string sql);
		IMetaObject GetAqlQueryMeta(string connection, string aql);
		IMetaObject GetMeta(CatalogDataSource source);
		IEnumerable<TableInfo> GetTables(string connectionName);
		IEnumerable<ISharedItemInfo> GetLookupSources();
		IEnumerable<ISharedItemInfo> GetSharedConnectionsExceptCloudConnections();
		LookupSharedActionInfo GetLookupInfo(string itemName);
	}
}
