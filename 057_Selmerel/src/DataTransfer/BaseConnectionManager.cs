/*
 * Collects connections of one type from four sources (an additional set supplied by a subclass,
 * the flow document, the user's shared project connections and a catalog set supplied by a
 * subclass) and merges them into one dictionary keyed by name. Each source is loaded on first use
 * and then cached for the life of the instance, with all loads taken under one lock.
 * GetConnections picks its sources through a filter and decides which source wins when two share a
 * name.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

public abstract class BaseConnectionManager<TConnection> : IConnectionManager
                                                            where TConnection : ISharedResource, IFlowItemData
{
    /// <summary>
    /// Each cache stays null until its first Get call, then holds the loaded set; nothing here
    /// resets it.
    /// </summary>
    private IDictionary<string, TConnection> _additionalConnections;
    private IDictionary<string, TConnection> _documentConnections;
    private IDictionary<string, TConnection> _projectConnections;
    private IDictionary<string, TConnection> _catalogConnections;
    protected readonly IServerComponentHost _host;
    
    /// <summary>
    /// All four lazy getters share this lock, so concurrent first calls load each source at most
    /// once.
    /// </summary>
    protected object _lock { get; } = new();
    protected FlowDocument Document { get; }
    protected UserInfo UserInfo { get; }
    protected SharedItemsManager SharedItemsProvider { get; }

    protected BaseConnectionManager(FileContext fileContext)
    {
        _host = fileContext.Document.Host;
        Document = fileContext.Document;
        UserInfo = fileContext.UserInfo;
        SharedItemsProvider = fileContext.SharedItemsProvider;
    }

    /// <summary>
    /// By default there are no additional connections; only overrides make use of the license
    /// manager.
    /// </summary>
    protected virtual IDictionary<string, TConnection> LoadAdditionalConnections(ILicenseManager licenseManager)
    {
        return new Dictionary<string, TConnection>();
    }

    private IDictionary<string, TConnection> LoadDocumentConnections()
    {
        // ToDictionary throws if two distinct connections share a name.
        return Document
            .GetDistinctConnections<TConnection>()
            .ToDictionary(c => c.Name, c => c);
    }

    private IDictionary<string, TConnection> LoadProjectConnections()
    {
        return SharedItemsProvider.GetSharedConnections<TConnection>(UserInfo);
    }

    protected abstract IDictionary<string, TConnection> LoadCatalogConnections();

    /// <summary>
    /// The license manager matters only on the first call; later calls return the cached set
    /// whatever manager is passed.
    /// </summary>
    private IDictionary<string, TConnection> GetAdditionalConnections(ILicenseManager licenseManager)
    {
        lock (_lock)
        {
            if (_additionalConnections == null)
            {
                _additionalConnections = LoadAdditionalConnections(licenseManager);
            }

            return _additionalConnections;
        }
    }

    private IDictionary<string, TConnection> GetDocumentConnections()
    {
        lock (_lock)
        {
            if (_documentConnections == null)
            {
                _documentConnections = LoadDocumentConnections();
            }

            return _documentConnections;
        }
    }

    private IDictionary<string, TConnection> GetProjectConnections()
    {
        lock (_lock)
        {
            if (_projectConnections == null)
            {
                _projectConnections = LoadProjectConnections();
            }

            return _projectConnections;
        }
    }

    private IDictionary<string, TConnection> GetCatalogConnections()
    {
        lock (_lock)
        {
            if (_catalogConnections == null)
            {
                _catalogConnections = LoadCatalogConnections();
            }

            return _catalogConnections;
        }
    }

    public IDictionary<string, ISharedResource> GetConnections(ILicenseManager licenseManager, SharedResourceFilter filter = null)
    {
        var result = new Dictionary<string, ISharedResource>();

        filter ??= SharedResourceFilter.NoFilter;

        // Additional connections are skipped when no license manager is given, and a source the
        // filter disables is never loaded.
        var additionalConnections = licenseManager is not null ? GetAdditionalConnections(licenseManager) : new Dictionary<string, TConnection>();
        var documentConnections = filter.DocumentConnections ? GetDocumentConnections() : new Dictionary<string, TConnection>();
        var projectConnections = filter.ProjectConnections ? GetProjectConnections() : new Dictionary<string, TConnection>();
        var catalogConnections = filter.CatalogConnections ? GetCatalogConnections() : new Dictionary<string, TConnection>();

        // The loop order sets precedence: additional and document entries overwrite, while project
        // and catalog entries are only added for names still free. A name in both the document and
        // the catalog resolves to the document connection, and a name found only in project and
        // catalog resolves to the project one.
        foreach (var (key, connection) in additionalConnections)
        {
            result[key] = connection;
        }
        
        foreach (var (key, connection) in documentConnections)
        {
            result[key] = connection;
        }

        foreach (var (key, connection) in projectConnections)
        {
            result.TryAdd(key, connection);
        }
        
        foreach (var (key, connection) in catalogConnections)
        {
            result.TryAdd(key, connection);
        }

        // A new dictionary on each call, holding the cached connection objects as its values.
        return result;
    }
}
