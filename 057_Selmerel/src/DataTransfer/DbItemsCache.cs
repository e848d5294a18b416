/*
 * Keeps a cache of rows for one table class in step with the database. CheckAndReload does nothing
 * when no database is set. Otherwise it holds a background connection while LoadItemsFromDb asks
 * the persister for new rows and for which cached Ids were deleted. It then applies both lists to
 * the DbItems store and raises OnItemsReloaded with the same lists. The base class exposes the
 * cache and its items as object.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.DataTransfer
{
	public abstract class DbItemsCacheBase
	{
		public delegate void ItemsReloaded(IEnumerable<object> newItems, IEnumerable<object> deletedItems);

		protected readonly ICreatesConnection Host;

		public ItemsReloaded? OnItemsReloaded;

		protected DbItemsCacheBase(ICreatesConnection host)
		{
			Host = host;
		}

		public abstract void CheckAndReload(DateTime lastLoadTime);

		public abstract object GetItem(long id);
	}

	internal class DbItemsCache<TTableClass>(ICreatesConnection host, IDbPersister2<TTableClass> persister)
		: DbItemsCacheBase(host)
		where TTableClass : PersistableTableBase
	{
		private readonly DbItems<TTableClass> _DbItems = new();

		public override object GetItem(long id)
		{
			return _DbItems[id];
		}

		public override void CheckAndReload(DateTime lastLoadTime)
		{
			if (Host.DbInfo.IsNotSet)
			{
				return;
			}

			using var _ = Host.CreateAndOpenConnection(HostConnectionUsage.Background);
			LoadItemsFromDb(lastLoadTime);
		}

		private void LoadItemsFromDb(DateTime now)
		{
			using var connection = Host.CreateAndOpenConnection();

			var newDbItems = persister.GetNewItems(now, connection).ToArray();
			var deletedDbItems = GetDeletedItems().ToArray();

			_DbItems.Synchronize(newDbItems, deletedDbItems);
			OnItemsReloaded?.Invoke(newDbItems, deletedDbItems);
		}

		private IEnumerable<TTableClass> GetDeletedItems()
		{
			var dbItems = _DbItems;
			using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Background);
			var deletedIds = persister.GetDeletedItems(dbItems.Select(i => i.Id), connection, schema: Host.DbInfo?.Schema);
			// Keeps only the cached rows whose Id the persister reported as deleted, so
			// Synchronize and the event receive full rows rather than bare Ids.
			return dbItems.Where(dbItem => deletedIds.Any(id => id == dbItem.Id));
		}
	}
}
