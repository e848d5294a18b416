/*
 * Keeps in-memory caches of database tables up to date and reports which rows were reloaded.
 * ServerComponentDbItemCache owns a dedicated Deployment cache plus a DbItemCacheWithLoader, which
 * holds one cache per other registered table type. On each Pulse it reloads deployments, then
 * every registered table, passing each the time of its previous pass. Reload events from any table
 * are forwarded with the table name to the loader's own OnItemsReloaded and to the owning
 * component's OnItemsReloaded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Server
{
    public sealed class DbItemCacheWithLoader : IEnumerable<DbItemsCacheBase>, IDisposable
    {
        private readonly ICreatesConnection _host;

        // Event signature: (string tableName, IEnumerable<object> newItems, IEnumerable<object> deletedItems)
        public delegate void ItemsReloaded(string tableName, IEnumerable<object> newItems, IEnumerable<object> deletedItems);

        /// <summary>
        /// Receives the reloads of every registered table, tagged with the table's type name.
        /// </summary>
        public ItemsReloaded OnItemsReloaded;

        /// <summary>
        /// Keyed by the short type name of the table class, so two classes with the same short name
        /// cannot both register.
        /// </summary>
        private readonly ConcurrentDictionary<string, DbItemsCacheBase> _dbItems
            = new ConcurrentDictionary<string, DbItemsCacheBase>();

        // Keep track of handlers per table so we can unsubscribe on Dispose
        private readonly ConcurrentDictionary<string, DbItemsCacheBase.ItemsReloaded> _subscriptions
            = new ConcurrentDictionary<string, DbItemsCacheBase.ItemsReloaded>();

        /// <summary>
        /// Starts 30 years back so the first pass gets a cutoff far in the past.
        /// </summary>
        private DateTime _lastLoadTime = DateTime.UtcNow.AddYears(-30);

        private bool _disposed;

        public DbItemCacheWithLoader(ICreatesConnection host)
        {
            _host = host;
        }

        /// <summary>
        /// Passing the owning component lets reload events reach its OnItemsReloaded too.
        /// </summary>
        public DbItemCacheWithLoader(IServerComponentHost host, ServerComponentDbItemCache serverComponentDbItemCache) : this(host)
        {
            this.serverComponentDbItemCache = serverComponentDbItemCache;
        }


        public IEnumerator<DbItemsCacheBase> GetEnumerator() => _dbItems.Values.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        private DbItemsCacheBase this[string key] => _dbItems[key];
        private ServerComponentDbItemCache serverComponentDbItemCache;

        public bool Register<TTableClass>(IDbPersister2<TTableClass> persister)
            where TTableClass : PersistableTableBase
        {
            // Deployments are cached separately by ServerComponentDbItemCache
            if (persister.GetTableType() == typeof(Deployment))
                return false;

            // The cache is built before the duplicate check and is dropped if the name is already
            // taken.
            var dbItemsCache = new DbItemsCache<TTableClass>(_host, persister);
            var typeName = typeof(TTableClass).Name;

            if (_dbItems.ContainsKey(typeName))
                return false;

            // Insert, or refuse if another registration for the same type name got there first
            if (!_dbItems.TryAdd(typeName.ToString(), dbItemsCache))
                return false;

            // Create and store the handler so we can unsubscribe in Dispose
            DbItemsCacheBase.ItemsReloaded handler =
                (IEnumerable<object> newItems, IEnumerable<object> deletedItems) =>
                {
                    // Each sequence is turned into an array at most once, so both listeners
                    // receive the same arrays.
                    var newArr = newItems as object[] ?? newItems.ToArray();
                    var delArr = deletedItems as object[] ?? deletedItems.ToArray();

                    OnItemsReloaded?.Invoke(typeName, newArr, delArr);
                    serverComponentDbItemCache?.InvokeOnItemsReloaded(typeName, newArr, delArr);
                };

            this[typeName].OnItemsReloaded += handler;
            _subscriptions.TryAdd(typeName, handler);

            // Returns true only for a newly registered, non-Deployment type.
            return true;
        }

        public void CheckAndReloadItems()
        {
            // The time is taken before the tables are checked and stored only after all checks
            // return.
            var loadTime = DateTime.Now.ToUniversalTime();
            this.ForEach(dbItemsCacheBase => dbItemsCacheBase.CheckAndReload(_lastLoadTime));
            _lastLoadTime = loadTime;
        }

        public void Dispose()
        {
            // A second call returns at once.
            if (_disposed)
                return;

            // Unsubscribe all child-table handlers
            foreach (var kvp in _subscriptions)
            {
                if (_dbItems.TryGetValue(kvp.Key, out var table))
                    table.OnItemsReloaded -= kvp.Value;
            }
            _subscriptions.Clear();

            // Break references so GC can collect
            _dbItems.Clear();
            OnItemsReloaded = null;

            _disposed = true;
        }
    }


    /// <summary>
    /// This is a singleton object (per process) to monitor the loaded Components in the Server
    /// </summary>
    public class ServerComponentDbItemCache : ServerComponentBase, IServerComponentDbItemCache
    {
        private readonly DbItemsCache<Deployment> DeploymentCache;
        private readonly DbItemCacheWithLoader _dbItemCacheWithLoader;

        public IServerComponentDbItemCache.ItemsReloaded OnItemsReloaded { get; set; }


        public ServerComponentDbItemCache(IServerComponentHost host)
            : base(host)
        {
            DeploymentCache = new DbItemsCache<Deployment>(host, new DeploymentPersister(host));

            InitializeDeploymentCache();

            // Created after the Deployment cache is wired, with this instance as the target for
            // forwarded table reloads.
            _dbItemCacheWithLoader = new DbItemCacheWithLoader(Host,this);
        }

        private void InitializeDeploymentCache()
        {
            // Deployment reloads are reported under the fixed name "Deployment".
            DeploymentCache.OnItemsReloaded += (newItems, deletedItems) =>
            {
                OnItemsReloaded?.Invoke("Deployment", newItems, deletedItems);
            };
        }

        /// <summary>
        /// Identifies this component to the base class as the DbItem cache type.
        /// </summary>
        protected override ServerComponentTypes ComponentType => ServerComponentTypes.DbItemCache;


        private DateTime _lastDeploymentLoadTime = DateTime.UtcNow.AddYears(-30);

        public bool Register<TTableClass>(IDbPersister2<TTableClass> persister)
         where TTableClass : PersistableTableBase
        {
            // Deployment persisters are refused with false, since deployments already have their
            // own cache.
            return _dbItemCacheWithLoader.Register(persister);
        }

        protected override void Pulse()
        {
            try
            {
                // An exception in the deployment reload skips the table reloads for that pulse;
                // only its message is reported, as an info event.
                CheckAndReloadDeployments();
                _dbItemCacheWithLoader.CheckAndReloadItems();
            }
            catch (Exception ex)
            {
                RaiseInfoEvent(ex.Message);
            }
        }

        private void CheckAndReloadDeployments()
        {
            var loadTime = DateTime.Now.ToUniversalTime();
            DeploymentCache.CheckAndReload(_lastDeploymentLoadTime);
            // The time moves forward only when the reload succeeds, so changes made before a
            // failed reload are found again on the next pass.
            _lastDeploymentLoadTime = loadTime;
        }

        /// <summary>
        /// Called by the loader so table reloads surface through this component's callback.
        /// </summary>
        public void InvokeOnItemsReloaded(string name, object[] newItemArray, object[] deletedItemsArray)
        {
            OnItemsReloaded?.Invoke(name, newItemArray, deletedItemsArray);
        }
    }
}
