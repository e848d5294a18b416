/*
 * Gives dataflow code a per-document view of shared cloud-file connections. Each lookup goes
 * through a connection manager picked by connection type and checked against the host's license
 * manager, or the client's if the host has none. The constructor copies the archive, user and host
 * from the given FlowDocument; with a null document it returns early and leaves them unset.
 * FileConnectionInfos merges this context's connections with the tenant's and caches the result in
 * CacheLocal.
 */
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.DataTransfer;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using System.Linq;
using Selmerel.Transfer;
using System.Xml.Serialization;
using System.Net.Http.Headers;
using Microsoft.Extensions.Caching.Memory;


namespace Selmerel.Transfer.Dataflow;

public class FileContext : IFileContext, IHasServerComponentHost
{
    [XmlIgnore]
    protected readonly TimeSpan CacheExpirationLocal =
        JaldaLinContext.IsServer ? TimeSpan.FromMinutes(25) : TimeSpan.FromMinutes(10);
    public readonly MemoryCache CacheLocal = new(new MemoryCacheOptions());
    public readonly FlowDocument Document;
    [XmlIgnore]
    private readonly ITransferServerProxy _proxy;
    private readonly SharedItemsManager _nullSharedItemsManager = new SharedItemsManager(null);

    public FileContext(ITransferServerProxy proxy, FlowDocument document,
        UserInfo userInfo = null)
    {
        // On the client a missing proxy falls back to the current server; on the server it stays
        // null. If the document is also null, this value is dropped before it is stored.
        if (proxy == null && !JaldaLinContext.IsServer) 
            proxy = JaldaLinContext.Client.Servers.Current;

        if (document == null) return;

        _proxy = proxy;
        Document = document;
        Archive = document.Archive;
        UserInfo = userInfo ?? document.UserInfo;
        Host = document.Host;
    }
    
    public IServerComponentHost Host { get; set; }

    [XmlIgnore]
    public IProjectContext Archive { get; set; }

    public UserInfo UserInfo { get; set; }

    public SharedItemsManager SharedItemsProvider
    {
        get
        {
            // Without an archive, or with a provider of another type, the shared null-backed
            // manager is used. Host is set again on every read, so that instance carries the
            // latest host.
            var manager = Archive?.GetSharedItemsProvider() as SharedItemsManager ?? _nullSharedItemsManager;
            manager.Host = Host;
            return manager;
        }
    }

    protected IDictionary<string, ISharedResource> GetConnections(
        ServerSharedConnectionType connectionType
        , SharedResourceFilter filter = null
    )
    {
        // A null manager for this type yields an empty dictionary rather than null.
        var connectionManagerFactory = new ConnectionManagerFactory(this);
        
        var connectionManager = connectionManagerFactory.GetConnectionManager(connectionType);

        var connections = connectionManager?.GetConnections(this.GetLicenseManager(), filter);

        return connections ?? new Dictionary<string, ISharedResource>();
    }
    
    
    private ILicenseManager GetLicenseManager()
    {
        return (Host as IHasLicenseManager)?.LicenseManager ?? JaldaLinContext.Client.LicenseManager;
    }

    #region File Connections

    public IDictionary<string, DataflowItemDataSharedWebConnection> FileConnections
    {
        get
        {
                // The cast throws InvalidCastException if any value is not a
                // DataflowItemDataSharedWebConnection.
                return GetConnections(ServerSharedConnectionType.CloudFile).ToDictionary(
                c => c.Key, c => (DataflowItemDataSharedWebConnection)c.Value);
        }
    }
    
    public IDictionary<string, DataflowItemDataSharedWebConnection> DeployedFileConnections
    {
        get
        {
            var connections = GetConnections(ServerSharedConnectionType.CloudFile, new SharedResourceFilter
            {
                CatalogConnections = true
            }); 
            
            return connections.ToDictionary(
                c => c.Key, c => (DataflowItemDataSharedWebConnection)c.Value);
    
        }
    }

    public FileConnectionInfos FileConnectionInfos
    {
        get
        {
            // Entries are separated per user and proxy, e.g. user "u1" on proxy "p1" gives
            // "FileConnectionInfos_u1_p1". A null user or proxy leaves that part empty.
            var cacheKey = $"FileConnectionInfos_{UserInfo?.UserName}_{_proxy?.Name}";
            var result = CacheLocal.GetOrCreate(cacheKey, entry =>
            {
                    // The cached result outlives ReloadConnections until this expiry passes.
                    entry.AbsoluteExpirationRelativeToNow = CacheExpirationLocal;

                    return GetFileConnections();
            });
            
            return result;
        }
    }

    private FileConnectionInfos GetFileConnections()
    {
        var ftpConnectInfos = new FileConnectionInfos(GetConnections(ServerSharedConnectionType.CloudFile)
           .ToDictionary(c => c.Key, c => ((DataflowItemDataSharedWebConnection)c.Value).WebInfo));
        
        var tenantFileConnections = TenantContext.FileContext?.FileConnectionInfos ?? [];

        foreach (var ftpConnectInfo in tenantFileConnections)
        {
            // Local entries win on key clashes: local {A} and tenant {A,B} give local A plus
            // tenant B.
            if(!ftpConnectInfos.ContainsKey(ftpConnectInfo.Key)) 
                ftpConnectInfos.Add(ftpConnectInfo.Key, ftpConnectInfo.Value);
        }
        
        return ftpConnectInfos;
    }
    #endregion

    public virtual void ReloadConnections()
    {
        // Only the archive is replaced; host, user and cached connection infos stay as they were.
        Archive = JaldaLinContext.Client.ProjectController.GetProjectContext();
    }
    
    public virtual string GetRestUser()
    {
      // Returns null when no user info is set.
      return UserInfo?.UserName;
    }
    
}
