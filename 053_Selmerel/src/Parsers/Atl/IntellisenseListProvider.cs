/*
 * Supplies editor completion data from two sources. The previous command's info gives dataset
 * names and metas, variables and the current meta. The archive's shared-item providers give
 * connections, sources, tables, lookup sources and parameters. Every property is
 * expression-bodied, so each access reads the providers anew.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class IntellisenseListProvider : IIntellisenseListProvider
{
    private readonly AtlCommandInfo PreviousCommand;
    private readonly IArchive Archive;

    public IntellisenseListProvider(IArchive archive, AtlCommandInfo previousCommand)
    {
        PreviousCommand = previousCommand;
        Archive = archive;
    }

    /// <summary>
    /// Catalog tables come from the shared items provider, and ATL source meta comes from the ATL
    /// shared items provider.
    /// </summary>
    private ICatalogSourceMetaProvider MetaProvider => Archive.SharedItemsProvider.SourceMetaProvider;
    private IAtlSourceMetaProvider _AtlMetaProvider => Archive.AtlSharedItemsProvider.AtlSourceMetaProvider;
    public IEnumerable<string> Datasets => PreviousCommand.NamedDatasets.Select(item => item.Name);

    public IMetaObject Meta => PreviousCommand.Meta;

    public IMetaObject GetMeta(AtlDataSource dataSource)
    {
        // The ATL data source is converted to a catalog definition before its meta is requested.
        var dataSourceDef = dataSource.CreateCatalogDataSource();
        return _AtlMetaProvider.GetAtlSourceMeta(dataSourceDef);
    }

    public IEnumerable<TableInfo> GetTables(AeIdentifier connection)
    {
        // Tables are looked up by the connection identifier's token.
        return MetaProvider.GetTables(connection.Token);
    }

    public IEnumerable<ISharedItemInfo> GetLookupSources()
    {
        return SharedItemsProvider.GetLookupSources();
    }

    public IEnumerable<ISharedItemInfo> GetSharedConnectionsExceptCloudConnections()
    {
        return SharedItemsProvider.GetSharedConnectionsExceptCloudConnections();
    }

    private IAtlSharedItemsProvider SharedItemsProvider => Archive.AtlSharedItemsProvider;
    public IEnumerable<string> SharedConnections => Archive.SharedItemsProvider.SharedConnectionNames;
    public IEnumerable<string> SharedSources => SharedItemsProvider.AtlSharedSourceNames;
    public IMetaObject Variables => PreviousCommand.Variables;

    public IEnumerable<string> GetParameters(string sourceName)
    {
        // The success flag is ignored. The null-conditional checks below turn a null item into no
        // parameters.
        SharedItemsProvider.TryGetValueByRelativePath(sourceName, out var item);

        // Only custom data flows, data flows and workflows that have a SharedAction yield
        // parameters. For example, a Workflow with a null SharedAction returns an empty sequence.
        if (!new List<SourceType> { SourceType.CustomDataFlow, SourceType.DataFlow, SourceType.Workflow }.Any(type => type == item?.SourceType && item?.SharedAction != null))
        {
            return Enumerable.Empty<string>();
        }
        
        // Parameters are fetched again by path, with null as the second argument.
        return SharedItemsProvider.GetParametersByFormattedRelativePath(sourceName, null);
    }

    public IMetaObject GetMeta(string sourceName)
    {
        return SharedItemsProvider.GetAtlItemMeta(sourceName);
    }

    public IMetaObject GetDatasetMeta(string datasetName)
    {
        return PreviousCommand.NamedDatasets[datasetName].Meta;
    }
}
