/*
 * Declares two lookup contracts with no implementation here. One resolves shared items, lookups
 * and connections by relative path, and the other builds metadata for tables, SQL or AQL queries
 * and catalog sources. The first contract exposes an instance of the second through a property.
 */
using Selmerel.Core;

public interface IAtlSharedItemsProvider
{
    IAtlSourceMetaProvider AtlSourceMetaProvider { get; }

    /// <summary>
    /// An explicit public modifier is the default for interface members, so the marked members
    /// behave like the unmarked ones.
    /// </summary>
    public ICatalogSourceMetaProvider SourceMetaProvider { get; }

    IEnumerable<string> AtlSharedLookupNames { get; }

    IEnumerable<string> AtlSharedSourceNames { get; }

    bool TryGetValueByRelativePath(string relativePath, out ISharedItemInfo item);

    /// <summary>
    /// The tracker argument is optional and defaults to null, as in the other methods that take it.
    /// </summary>
    IEnumerable<string> GetParametersByFormattedRelativePath(string fullName, DependencyTracker tracker = null);

    IEnumerable<ISharedItemInfo> GetLookupSources();

    IMetaObject GetAtlItemMeta(string formattedRelativePath, DependencyTracker tracker = null);

    LookupSharedActionInfo GetLookupInfo(string sharedItemName);

    bool SharedConnectionExistsByRelativePath(string relativeFilePath);

    DatabaseInfo GetConnectionDbInfoByRelativePath(string connectionName, DependencyTracker tracker = null);

    public IEnumerable<ISharedItemInfo> GetSharedConnectionsExceptCloudConnections();
    
    public bool IsFileInCurrentProject(string filePath);
}

public interface IAtlSourceMetaProvider
{
    IMetaObject GetDbTableMetaByRelativePath(string connectionName, TableInfo tableInfo);

    IMetaObject GetSqlQueryMetaByRelativePath(string connection, string sql);

    IMetaObject GetAqlQueryMetaByRelativePath(string connection, string aql);

    IMetaObject GetAtlSourceMeta(CatalogDataSource source);
}
