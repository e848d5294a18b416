/*
 * Supplies the shared web connections that dataflow items can choose from. There are two sources:
 * a small set of extra connections picked by context flags and the license, and the web
 * connections deployed to the catalog for the current user. Both lists are built inside one static
 * in-memory cache, so every instance in the process shares the results until an entry expires. The
 * factory lambdas run only on a cache miss. The cloud storage entry is read from the host's
 * repository database and is left out whenever it cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Oql;
using Selmerel.Transfer.Dataflow;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class CloudConnectionManager(FileContext fileContext) : BaseConnectionManager<DataflowItemDataSharedWebConnection>(fileContext)
{
    /// <summary>
    /// Static, so cached lists outlive any single manager and are shared by all of them in the
    /// process.
    /// </summary>
    private static readonly MemoryCache _cache = new(new MemoryCacheOptions());
    /// <summary>
    /// Entries live one minute when JaldaLinContext.IsServer is false and one second when it is
    /// true.
    /// </summary>
    private static readonly TimeSpan _cacheExpiration = !JaldaLinContext.IsServer
        ? TimeSpan.FromMinutes(1)
        : TimeSpan.FromSeconds(1);

    protected override IDictionary<string, DataflowItemDataSharedWebConnection> LoadAdditionalConnections(ILicenseManager licenseManager)
    {
        // Keyed by the license manager's type name, not the instance, so all license managers of
        // one type share one cached result within the expiration window.
        var cacheKey = "LoadAdditionalConnections_" + licenseManager?.GetType().FullName;

        return _cache.GetOrCreate(cacheKey, entry =>
        {
            entry.AbsoluteExpirationRelativeToNow = _cacheExpiration;

            var connections = new Dictionary<string, DataflowItemDataSharedWebConnection>();

            // Each fixed key is added at most once, so Add never meets a duplicate; a full result
            // holds Local, ResourceCatalog and CloudStorage in that order.
            if (JaldaLinContext.AllowLocalFiles)
            {
                connections.Add("Local", GetLocalConnection());
            }

            if (licenseManager.CurrentPackage.IsItemLicensed("Catalog"))
            {
                connections.Add("ResourceCatalog", GetCatalogConnection());
            }

            if (!JaldaLinContext.IsFullClient)
            {
                // Null means there is no host, no stored resource, blank data or a read error; the
                // CloudStorage key is then simply absent.
                var cloudStorageConnection = GetCloudStorageConnection();
                if (cloudStorageConnection != null)
                {
                    connections.Add("CloudStorage", cloudStorageConnection);
                }
            }

            return connections;
        });
    }

    protected override IDictionary<string, DataflowItemDataSharedWebConnection> LoadCatalogConnections()
    {
        // User and host names are part of the key, so each user on each host gets a separately
        // cached list; a null part adds an empty string.
        var cacheKey = "LoadCatalogConnections_" + UserInfo?.UserName + "_" + _host?.Name;

        return _cache.GetOrCreate(cacheKey, entry =>
        {
            entry.AbsoluteExpirationRelativeToNow = _cacheExpiration;

            // ToDictionary throws if two deployed connections share a sharedConnectionName.
            var connections = SharedItemsProvider.GetDeployedWebConnections(UserInfo)
                .ToDictionary(
                    item => item.sharedConnectionName,
                    item => new DataflowItemDataSharedWebConnection() { WebInfo = item });

            return connections;
        });
    }

    private DataflowItemDataSharedWebConnection GetCloudStorageConnection()
    {
        try
        {
            if (_host == null)
            {
                return null;
            }

            var persister = new CloudResourcePersister(_host.DbInfo);
            var connection = persister.CreateAndOpenConnection();

            try
            {
                var filter = new CloudResourceFilter
                {
                    ResourceType = CloudResourceType.CloudFileConnection
                };

                // Only the first resource of the cloud file connection type is used; any others
                // are ignored.
                var resource = persister.Query(filter, connection).FirstOrDefault();

                if (resource == null || string.IsNullOrWhiteSpace(resource.Data))
                {
                    return null;
                }

                // The stored Data is XML deserialized into an FtpConnectInfo; a parse or cast
                // failure lands in the outer catch and yields null.
                var info = (FtpConnectInfo)XmlConverter.XmlToClassObject(resource.Data, typeof(FtpConnectInfo));

                return new DataflowItemDataSharedWebConnection
                {
                    WebInfo = info
                };
            }
            finally
            {
                // Runs on every path out of the inner try, including the early null return and a
                // failed deserialize, so the opened connection is always released.
                connection?.Dispose();
            }
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    private DataflowItemDataSharedWebConnection GetLocalConnection()
    {
        return new DataflowItemDataSharedWebConnection
        {
            WebInfo = FtpConnectInfo.BuildLocalConnectInfo(),
        };
    }

    private DataflowItemDataSharedWebConnection GetCatalogConnection()
    {
        return new DataflowItemDataSharedWebConnection
        {
            WebInfo = FtpConnectInfo.BuildCatalogConnectInfo()
        };
    }
}
