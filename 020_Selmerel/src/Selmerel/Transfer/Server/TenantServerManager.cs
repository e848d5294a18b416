/*
 * Manages per-tenant transfer servers kept in a static dictionary that every manager in the
 * process shares. When a multitenant database is configured, construction builds a
 * MultitenantServer over the tenant database info. It also attaches handlers that dispose servers
 * through the subclass's DisposeTransferServerAndRemoveInstance. The Processor lifecycle hooks
 * pass initialize, start and terminate on to that MultitenantServer. TryLoadTenantInfoBySubdomain
 * is the tenant lookup for subclasses: it adds a file-based fallback for the default tenant, then
 * checks activity and the tenant limit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Versioning;
using AppContext = Selmerel.Core.JaldaLinContext;

namespace Selmerel.Transfer.Server
{
    public abstract class TenantServerManager : Processor, ITenantServerManager
    {
        protected readonly object _lock = new object();
        protected TenantServerManager(AppConfig appConfig)
        {
            AppConfig = appConfig;
            if (AppContext.IsMultiTenantDbSetup)
            {
                ConfigureMultitenantServer();
                // The handlers are attached only here, so without a multitenant database
                // RaiseMultiTenantConfigModified and RaiseTenantDeleted reach only outside
                // subscribers.
                RegisterMultitenantEvents();
            }
        }
        public event EventHandler<EventArgs> MultiTenantConfigModified;
        public event EventHandler<string> TenantDeleted;
        public delegate void RaiseEvent(TenantEventType eventType, string message);

        /// <summary>
        /// This is a plain delegate field, not an event: assigning it replaces any earlier
        /// callback, and RaiseError does nothing while it is null.
        /// </summary>
        public RaiseEvent OnEventRaised = null;
        /// <summary>
        /// Because this is static, all manager instances share one set of servers. Entries are
        /// looked up both by subdomain and by tenant name, and CheckTenantLimit counts them.
        /// </summary>
        protected static readonly ConcurrentDictionary<string, IServerComponentHost> Instances = new();

        public AppConfig AppConfig { get; }
        protected MultitenantServer MultitenantServer { get; private set; }
        public IReceivesTenantInfo TenantInfoReceiver => MultitenantServer;
        public ICollection<IServerComponentHost> Tenants => Instances.Values.ToList();

        protected void ConfigureMultitenantServer()
        {
            if (AppContext.IsMultiTenantDbSetup)
            {
                MultitenantServer = new MultitenantServer
                {
                    DbInfo = AppContext.MultitenantConfig.TenantDbInfo,
                };
            }

        }
        protected void RegisterMultitenantEvents()
        {
            // A configuration change disposes the tenant-database server, then passes every hosted
            // server to the subclass's dispose-and-remove method.
            MultiTenantConfigModified += (_, _) =>
            {
                MultitenantServer?.Dispose();
                Instances?.ForEach(instance =>
                {
                    DisposeTransferServerAndRemoveInstance((TransferServer)instance.Value);
                });
            };
            TenantDeleted += (_, subdomain) =>
            {
                if (Instances.TryGetValue(subdomain, out var server))
                {
                    DisposeTransferServerAndRemoveInstance((TransferServer)server);
                }
            };
        }

        public abstract long PulseIntervalMs { get; }

        protected override void OnInitialize()
        {
            if (MultitenantServer == null)
            {
                return;
            }

            // The handler is attached before Initialize so it is in place once the server starts
            // reporting. Entries that are not TransferServer instances are skipped.
            MultitenantServer.OnTenantsDeleted += tenants =>
            {
                foreach (var tenant in tenants)
                {
                    if (Instances.TryGetValue(tenant.Name, out var instance) && instance is TransferServer server)
                    {
                        DisposeTransferServerAndRemoveInstance(server);
                    }
                }
            };
            MultitenantServer.Initialize();
        }

        protected override void OnStart()
        {
            MultitenantServer?.Start();
        }

        protected override void OnTerminate()
        {
            MultitenantServer?.Terminate();
            base.OnTerminate();
        }

        public void RaiseMultiTenantConfigModified()
        {
            MultiTenantConfigModified?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseTenantDeleted(string subdomain) => TenantDeleted?.Invoke(this, subdomain);

        protected IEnumerable<TransferServer> AllTenantServers => Instances.Values.OfType<TransferServer>();

        public abstract void SuspendPulse();
        public abstract void ResumePulse();
        /// <summary>
        /// Removal goes by the server's Name, which must match the key the server was stored under
        /// for the entry to go.
        /// </summary>
        protected void RemoveInstance(TransferServer server) => Instances.TryRemove(server.Name, out _);
        protected abstract void DisposeTransferServerAndRemoveInstance(TransferServer server);
        public abstract IServerComponentHost GetServer(string subdomain);
        public abstract void InitializeMultitenancy();

        /// <summary>
        /// Returns true only if the load succeeded, the tenant exists, it is active and it fits the
        /// tenant limit. The out value can be set even when the result is false, for example an
        /// inactive tenant's info. A load that succeeds with no tenant makes CheckTenantEligibility
        /// throw TenantNotFoundException, which is caught here to give false and null.
        /// </summary>
        protected bool TryLoadTenantInfoBySubdomain(string subdomain, out TenantInfo tenantInfo)
        {
            try
            {
                tenantInfo = LoadTenantInfo(subdomain, out var loadSuccess);

                return loadSuccess && CheckTenantEligibility(subdomain, tenantInfo);
            }
            catch (TenantNotFoundException)
            {
                tenantInfo = null;
                return false;
            }
        }

        private static bool CheckTenantEligibility(string subdomain, TenantInfo tenantInfo)
        {
            if (tenantInfo == null)
            {
                throw new TenantNotFoundException(string.Format(Localizable.Messages.TenantNotFound.Text, subdomain));
            }

            return CheckTenantLimit() && tenantInfo.IsActive;
        }

        /// <summary>
        /// Outside cloud deployments, once Instances holds one server every later check fails, even
        /// for the same tenant. With Instances empty the check passes, and cloud deployments have
        /// no limit.
        /// </summary>
        private static bool CheckTenantLimit() => AppContext.IsCloudDeployment || Instances.Count < 1;

        private TenantInfo LoadTenantInfo(string subdomain, out bool loadSuccess)
        {
            try
            {
                if (!AppContext.IsMultiTenantDbSetup)
                {
                    throw new ServerException(Localizable.Messages.MultitenantDatabaseInfoHasNotBeenSet.Text);
                }
                var tenant = new TenantPersister(AppContext.MultitenantConfig.TenantDbInfo).GetBySubdomain(subdomain);
                loadSuccess = true;
                return tenant;
            }
            catch (DbProviderException)
            {
                // Only the literal "default" subdomain survives a database provider failure. It
                // gets a tenant built from AppConfig, which counts as loaded only if the default
                // database-info file exists and loads.
                if (subdomain == "default")
                {
                    var tenantInfo = TenantInfo.CreateDefaultTenant(AppConfig);
                    tenantInfo.ServerDbInfo = LoadDefaultTenantDatabaseInfo();
                    loadSuccess = tenantInfo.ServerDbInfo != null;
                    return tenantInfo;
                }

                loadSuccess = false;
                return null;
            }
            catch (Exception)
            {
                loadSuccess = false;
                return null;
            }
        }

        private static DatabaseInfo LoadDefaultTenantDatabaseInfo()
        {
            var filePath = TransferServerBase.DefaultServerDbInfoFilepath;

            if (!FilePath.FileExists(filePath, null))
            {
                return null;
            }

            var dbInfoPersister = new ServerDatabaseInfoPersister();
            return dbInfoPersister.LoadFromFile(filePath);
        }

        protected void RaiseError(string message)
        {
            OnEventRaised?.Invoke(TenantEventType.Error, message);
        }

        /// <summary>
        /// Queries the tenant database directly, without the fallback or exception handling of
        /// TryLoadTenantInfoBySubdomain, and returns the tenant's Name as its id.
        /// </summary>
        public string GetTenantId(string subdomain)
        {
            var tenantPersister = new TenantPersister(AppContext.MultitenantConfig.TenantDbInfo);

            var tenant = tenantPersister.GetBySubdomain(subdomain);

            return tenant.Name;
        }
    }
}
