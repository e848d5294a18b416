/*
 * Contract for providers that cache entities: rebuild one entity's cache, read summary or detailed
 * cache info for one entity, or list infos for a database.
 */
using System.Data;

namespace Selmerel.Core
{
	public interface ISupportsCaching
	{
		void RepopulateCache(IDbConnection connection, string databaseName, string entityName);

		EntityCacheInfo GetCacheInfo(IDbConnection connection, string databaseName, string entityName);

		EntityCacheInfoDetailed GetCacheInfoDetailed(IDbConnection connection, string databaseName, string entityName);

		EntityCacheInfo[] GetCacheInfos(IDbConnection connection, string databaseName);
	}
}
