/*
 * Builds record layouts for database tables and for SQL or AQL query sources, caching each in
 * LayoutCache under a key made from the connection plus either the table parts or the statement
 * text. On a miss, the connection's DatabaseInfo is resolved, a builder produces the layout, and
 * the layout is cached. On both hit and miss the caller receives CloneWithXmlSerialization of the
 * cached layout. Build failures are rethrown as TransferException with a localized message.
 * GetAtlSourceMeta sends a catalog source to the matching method by its source type.
 */
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer;

public class AtlSourceMetaProvider : SourceMetaProvider, IAtlSourceLayoutProvider, IAtlSourceMetaProvider
{
    /// <summary>
    /// The base receives the provider through an as cast, so it gets null when the provider does
    /// not also implement ISharedItemsProvider. The original reference is kept for the
    /// relative-path lookups.
    /// </summary>
    public AtlSourceMetaProvider(IAtlSharedItemsProvider sharedItemsProvider)
        : base(sharedItemsProvider as ISharedItemsProvider)
    {
        AtlSharedItemsProvider = sharedItemsProvider;
    }

    IAtlSharedItemsProvider AtlSharedItemsProvider { get; }

    public IMetaObject GetDbTableMetaByRelativePath(string connectionName, TableInfo tableInfo)
        => GetDbTableLayoutByRelativePath(connectionName, tableInfo);

    public ILayout GetDbTableLayoutByRelativePath(string connectionName, TableInfo tableInfo)
    {
        // Database and schema are part of the key, so tables with the same name in different
        // schemas or databases are cached separately.
        var key = BuildCacheKey(
            connectionName,
            tableInfo.Database,
            tableInfo.Schema,
            tableInfo.Name);

        if (LayoutCache.TryGet(key, out var cachedLayout))
        {
            return cachedLayout.CloneWithXmlSerialization();
        }

        // This is resolved outside the try, so a failing connection lookup propagates unchanged
        // instead of as TransferException.
        var dbInfo = AtlSharedItemsProvider.GetConnectionDbInfoByRelativePath(connectionName);

        try
        {
            var layoutBuilder = new DbLayoutBuilder(dbInfo, tableInfo);
            cachedLayout = (BaseLayout)layoutBuilder.BuildRecordLayout();
            LayoutCache.Add(key, cachedLayout);
            return cachedLayout.CloneWithXmlSerialization();
        }
        catch (Exception e)
        {
            // Only the original message goes into the new exception; the caught exception is not
            // attached as its inner exception.
            throw new TransferException(string.Format(Localizable.Messages.ErrorRetrievingSchemaForTableP0_P1.Text, tableInfo.FullName, e.Message));
        }
    }

    /// <summary>
    /// Skips shared-item resolution and uses the name directly as the database of a PostgreSql
    /// DatabaseInfo. The key format matches GetDbTableLayoutByRelativePath, so the same connection
    /// string and table share one cache entry between both methods.
    /// </summary>
    public ILayout GetCacheLayoutByAbsoluteConnection(string connectionName, TableInfo tableInfo)
    {
        var key = BuildCacheKey(
            connectionName,
            tableInfo.Database,
            tableInfo.Schema,
            tableInfo.Name);

        if (LayoutCache.TryGet(key, out var cachedLayout))
        {
            return cachedLayout.CloneWithXmlSerialization();
        }

        var dbInfo =  new DatabaseInfo
        {
            DataProvider = DataProviderType.PostgreSql,
            Database = connectionName,
            TableInfo = tableInfo,
        };
            
        try
        {
            var layoutBuilder = new DbLayoutBuilder(dbInfo, tableInfo);
            cachedLayout = (BaseLayout)layoutBuilder.BuildRecordLayout();
            LayoutCache.Add(key, cachedLayout);
            return cachedLayout.CloneWithXmlSerialization();
        }
        catch (Exception e)
        {
            throw new TransferException(string.Format(Localizable.Messages.ErrorRetrievingSchemaForTableP0_P1.Text, tableInfo.FullName, e.Message));
        }
    }

    public IMetaObject GetSqlQueryMetaByRelativePath(string connection, string sql)
        => GetSqlQueryLayoutByRelativePath(connection, sql);

    /// <summary>
    /// AQL text goes through the SQL path, so the same connection and statement text produce one
    /// cache entry whichever method asked.
    /// </summary>
    public IMetaObject GetAqlQueryMetaByRelativePath(string connection, string aql)
        => GetSqlQueryLayoutByRelativePath(connection, aql);

    public ILayout GetSqlQueryLayoutByRelativePath(string connection, string statement)
    {
        var key = BuildCacheKey(connection, statement);

        if (LayoutCache.TryGet(key, out var cachedLayout))
        {
            return cachedLayout.CloneWithXmlSerialization();
        }

        var dbInfo = AtlSharedItemsProvider.GetConnectionDbInfoByRelativePath(connection);

        try
        {
            var layoutBuilder = new SqlQueryLayoutBuider(dbInfo, statement);
            cachedLayout = (BaseLayout)layoutBuilder.Build();

            LayoutCache.Add(key, cachedLayout);
            return cachedLayout.CloneWithXmlSerialization();
        }
        catch (Exception e)
        {
            throw new TransferException(string.Format(Localizable.Messages.ErrorBuildingLayoutForQueryP0_P1.Text, statement, e.Message));
        }
    }

    public ILayout GetAqlQueryLayoutByRelativePath(string connection, string statement)
        => GetSqlQueryLayoutByRelativePath(connection, statement);

    public IMetaObject GetAtlSourceMeta(CatalogDataSource source)
    {
        // File sources go to the base GetFileMeta; any source type not listed throws
        // TransferException.
        return source.SourceType switch
        {
            CatalogSourceType.File => GetFileMeta(new FileReadInfo(source.File)),
            CatalogSourceType.Table => GetDbTableMetaByRelativePath(source.Connection, source.TableInfo),
            CatalogSourceType.Sql => GetSqlQueryMetaByRelativePath(source.Connection, source.QueryText),
            CatalogSourceType.Aql => GetAqlQueryMetaByRelativePath(source.Connection, source.QueryText),
            _ => throw new TransferException(string.Format(Localizable.Messages.UnsupportedSourceTypeP0.Text, source.SourceType))
        };
    }
}
