/*
 * Keeps the tenant set current and announces changes. On initialize it registers a TenantInfo
 * loader with an item cache, and on start it runs CheckAndReload on a repeating timer. The cache's
 * reload callback then raises OnTenantsDeleted and OnTenantsAdded. Outside cloud deployments,
 * reloading stops once a successful load has set JaldaLinContext.IsReady. Termination and disposal
 * unhook the timer and release the cache.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.Server;
using Selmerel.Oql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.DataTransfer
{
    public class MultitenantServer : Processor, ICreatesConnection, IReceivesTenantInfo
    {
        #region Events

        public delegate void TenantsChanged(IEnumerable<TenantInfo> deletedTenants);

        #endregion

        private readonly SelmerelTimer _timer = new SelmerelTimer(10 * 1000);
        public TenantsChanged OnTenantsDeleted;
        public TenantsChanged OnTenantsAdded;
        public DatabaseInfo DbInfo { get; init; }
        /// <summary>
        /// Read from JaldaLinContext.MultitenantConfig on each access; null when that config is
        /// null.
        /// </summary>
        public IDbProvider Provider => JaldaLinContext.MultitenantConfig?.TenantDbInfo.GetProvider();
        DbItemCacheWithLoader _dbItemCacheWithLoader;
        public IDbConnection CreateAndOpenConnection(HostConnectionUsage usage)
        {
            // The usage argument is not passed on; the connection is always opened for
            // HostConnectionUsage.Metadata.
            return DbInfo.CreateAndOpenConnection(HostConnectionUsage.Metadata);
        }

        /// <summary>
        /// A new persister is built on every read, from the current tenant database info.
        /// </summary>
        private TenantPersister TenantPersister => new(JaldaLinContext.MultitenantConfig?.TenantDbInfo);

        protected override void OnInitialize()
        {
            InitializeDbItemCache();
        }

        /// <summary>
        /// CheckAndReload calls the cache created here, so OnInitialize must have run before the
        /// timer fires.
        /// </summary>
        void InitializeDbItemCache()
        {
            _dbItemCacheWithLoader = new DbItemCacheWithLoader(this);
            _dbItemCacheWithLoader.Register<TenantInfo>(TenantPersister);
            _dbItemCacheWithLoader.OnItemsReloaded += OnItemsReloaded;
        }

        protected override void OnStart()
        {
            _timer.Elapsed += CheckAndReload;
            _timer.Start();
        }

        void CheckAndReload(object sender, EventArgs args)
        {
            try
            {
                // Example: on premises and already ready, the method returns at once; on premises
                // and not ready, or in any cloud deployment, it reloads and marks the context
                // ready.
                if (!JaldaLinContext.IsCloudDeployment && JaldaLinContext.IsReady)
                {
                    return;
                }

                _dbItemCacheWithLoader.CheckAndReloadItems();
                JaldaLinContext.IsReady = true;
            }
            catch (Exception e)
            {
                // A failed reload is only written to the console and does not set IsReady, so the
                // next tick tries again.
                Console.WriteLine(e.Message);
            }
        }

        void OnItemsReloaded(string name, IEnumerable<object> newItems, IEnumerable<object> deletedItems)
        {
            if (name != nameof(TenantInfo))
            {
                return;
            }

            // Reuses the sequence when it already is a TenantInfo array; otherwise it copies it
            // once, so Any and the handler see the same items.
            var tenants = deletedItems as TenantInfo[] ?? deletedItems.Cast<TenantInfo>().ToArray();
            if (tenants.Any())
            {
                // Deletions are reported before additions for the same reload.
                OnTenantsDeleted?.Invoke(tenants);
            }

            var newTenants = newItems as TenantInfo[] ?? newItems.Cast<TenantInfo>().ToArray();
            if (newTenants.Any())
            {
                OnTenantsAdded?.Invoke(newTenants);
            }
        }

        protected override void OnTerminate()
        {
            _timer.Elapsed -= CheckAndReload;
            _timer.DisposeTimer();
            base.OnTerminate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Elapsed -= CheckAndReload;

                if (_dbItemCacheWithLoader != null)
                {
                    _dbItemCacheWithLoader.OnItemsReloaded -= OnItemsReloaded;
                    _dbItemCacheWithLoader.Dispose();
                    _dbItemCacheWithLoader = null;
                }

                OnTenantsDeleted = null;
                OnTenantsAdded = null;
                _timer.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// A single tenant is wrapped in a one-item collection and reported through the same
        /// delegates a reload uses.
        /// </summary>
        public void OnTenantAdded(TenantInfo tenantInfo) => OnTenantsAdded?.Invoke([tenantInfo]);
        public void OnTenantDeleted(TenantInfo tenantInfo) => OnTenantsDeleted?.Invoke([tenantInfo]);
    }
}
