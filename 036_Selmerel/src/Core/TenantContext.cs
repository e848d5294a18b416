/*
 * Keeps the tenant name, auth token and user in AsyncLocal slots, so each async call chain on a
 * server sees its own values. On a client, the tenant name and server proxy come from the client
 * object instead. Per-tenant file caches and resource contexts live in concurrent maps keyed by
 * tenant name and are created on first request.
 */
using Selmerel.DataContracts;
using System.Collections.Concurrent;

namespace Selmerel.Core
{
    public static class TenantContext
    {
        private static readonly AsyncLocal<string> _tenantName = new();
        private static readonly AsyncLocal<string> _authToken = new();
        private static readonly AsyncLocal<User> _user = new();

        /// <summary>
        /// Client side uses the client's current server. Server side looks up the server for
        /// TenantName; any missing link gives null.
        /// </summary>
        private static ITransferServerProxy Proxy
        {
            get
            {
                if (!JaldaLinContext.IsServer)
                {
                    return JaldaLinContext.Client?.Servers?.Current;
                }

                return JaldaLinContext.TenantManager?.GetServer(TenantName)?.Proxy;
            }
        }

        public static string TenantName
        {
            get
            {
                if (!JaldaLinContext.IsServer)
                {
                    return JaldaLinContext.Client?.TenantName;
                }

                // For server side, we can't rely on static properties 
                // because we may work on many tenants at the same time
                return _tenantName.Value;
            }
            // Always writes the AsyncLocal slot, even on a client, where the getter does not read
            // it.
            set => _tenantName.Value = value;
        }

        public static string AuthToken
        {
            get => _authToken.Value;
            set => _authToken.Value = value;
        }

        public static User User
        {
            get => _user.Value;
            set => _user.Value = value;
        }

        /// <summary>
        /// With no tenant, FilesCache returns a new, unstored cache on every call, so nothing put
        /// in it outlives that call.
        /// </summary>
        private static readonly ConcurrentDictionary<string, CloudFileCache> _tenantCaches = new();
        private static readonly ConcurrentDictionary<string, CloudResourceContext> _fileContexts = new();

        // Server side logic (per-tenant instances)
        public static CloudFileCache FilesCache =>
            string.IsNullOrEmpty(TenantName) ? new CloudFileCache() : _tenantCaches.GetOrAdd(TenantName, _ => new CloudFileCache());

        /// <summary>
        /// One context per tenant, built with the Proxy of the first request and then reused; null
        /// when there is no tenant.
        /// </summary>
        public static CloudResourceContext FileContext =>
            string.IsNullOrEmpty(TenantName) ? null : _fileContexts.GetOrAdd(TenantName, _ => new CloudResourceContext(Proxy));

        public static string RunningJobsCacheKey => $"running-jobs:{TenantName}";

        /// <summary>
        /// The AsyncLocal resets affect only the current flow and the flows it starts. Both maps
        /// are emptied for every tenant, and User is left unchanged.
        /// </summary>
        public static void Clear()
        {
            _tenantName.Value = null;
            _authToken.Value = null;
            _tenantCaches.Clear();
            _fileContexts.Clear();
        }

        /// <summary>
        /// Builds a new context on every call, separate from the cached FileContext; null when the
        /// tenant has no server or proxy.
        /// </summary>
        public static IFileContext ConfigureFileContextForServer(string tenantName)
        {
            if (JaldaLinContext.TenantManager?.GetServer(tenantName)?.Proxy is ITransferServerProxy proxy)
            {
                return new CloudResourceContext(proxy);
            }

            return null;
        }

        /// <summary>
        /// Created once with the current user's name and stored on the client, so later calls
        /// return that same context.
        /// </summary>
        public static IFileContext ConfigureFileContextForClient()
        {
            if (JaldaLinContext.Client?.Servers?.Current is ITransferServerProxy proxy)
            {
                return JaldaLinContext.Client.ResourceCatalogContext ??= new ResourceCatalogContext(UserInfo.CurrentUser.UserName, proxy);
            }

            return null;
        }
    }
}
