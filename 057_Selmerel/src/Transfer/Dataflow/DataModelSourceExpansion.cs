/*
 * Resolves data-model metadata for dataflow runs and expands data-model sources into SQL query
 * sources. The static extension class finds model info for a connection and item data for one
 * entity action. It also publishes three metadata functions that load a model file and describe
 * its tables. The document processor hands a clone of each "DataModelSource" or
 * "VirtualDatabaseSource" action, with its model info, to DataModelSourcePreprocessor. The
 * preprocessor first turns a data-model source into an "SQLQuerySource" carrying its AQL. When
 * that AQL is SQL-eligible and the document is not a preview, it swaps in a SQL query against the
 * model's database and re-targets outbound maps onto flattened field names; otherwise it only
 * rebuilds the layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
#nullable enable

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Members with Function attributes take a model file path and return text descriptions; the two
/// extension methods resolve model information from a model instance or a connection.
/// </summary>
[RuleFunctionClass]
// extension methods that allow reading the dataModel layout file to be performed by Flow
public static class DataModelInfoExtensionMethods
{
    /// <summary>
    /// Gets the <see cref="DataModelItemData"/> of the action from the provided data model info
    /// </summary>
    /// <param name="modelInfo">Model info from which to look up item data</param>
    /// <param name="actionName">Name of the action whose item data to return</param>
    /// <returns>Item data of the specified action</returns>
    /// <exception cref="TransferException"></exception>
    public static DataModelItemDataEntityTable GetEntityItemData(this IDataModelInfo modelInfo,
        string actionName)
    {
        // Only a DataModelInfo carries a model document, so any other IDataModelInfo
        // implementation gives null here and ends in the exception below.
        var document = (modelInfo as DataModelInfo)?.ModelDocument;

        if (document is null)
        {
            throw new TransferException(Messages.DataModelDocumentCouldNotBeRetrieved
                .Text);
        }

        // A missing action name raises the same message as a missing document, so the two cases
        // look alike to callers.
        if (!document.Actions.TryGet(actionName, out var metaAction))
        {
            throw new TransferException(Messages.DataModelDocumentCouldNotBeRetrieved
                .Text);
        }

        // The cast assumes the named action holds entity table item data; another item data type
        // throws InvalidCastException rather than TransferException.
        return (DataModelItemDataEntityTable)metaAction.ItemData;
    }

    /// <summary>
    /// Gets the data model of a given connection info object
    /// </summary>
    /// <param name="dbInfo"><see cref="DatabaseInfo"/> of the connection</param>
    public static IDataModelInfo GetDataModelInfo(this DatabaseInfo dbInfo)
    {
        // in-proc URLs were copied over from server when previously copying
        // data model/database for Flow and were erroring out on the server
        // when being retrieved, it's now temporarily handled.

        bool IsInproc(string url)
            => url == ServerConstants.InprocServerName;

        // The provider is resolved and cast before the in-proc test, so this cast runs on both
        // branches.
        var provider = (IAdmDbProvider)dbInfo.GetProvider();

        // For the in-proc server name the model is looked up by database name on the shared
        // in-process server instead of through the provider.
        if (IsInproc(dbInfo.Server))
        {
            return JaldaLinContext.AdmDbServer.GetDataModelInfo(dbInfo.Database);
        }

        return provider.GetDataModelInfo(dbInfo);
    }

    [Function("Returns the schema of the tables that match the filter", PublishAsApi = true)]
    [Category("Metadata")]
    [Parameter("dataModel", "The data model file path")]
    [Parameter("tableFilter", "The filter to apply to the tables. Filter format : TableType=Fact|Dimension|Date|TimeD|Aggregate|All, TableName=Name, ViewName=Name")]
    public static string GetDataModelSchema(string dataModel, string? tableFilter = null)
    {
        // Each published function loads the file afresh, so a null, empty or whitespace path
        // throws ArgumentException before any descriptor is built.
        var dataModelDocument = GetDataModel(dataModel);
        var dataModelDescriptor = new DataModelDescriptor(dataModelDocument);
        return dataModelDescriptor.GetTableDescriptions(tableFilter);
    }

    private static DataModelDocument? GetDataModelForConnection(DatabaseInfo dbInfo)
    {
        return DataModelDocument.BuildDataModel(dbInfo);
    }
    
    [Function("Returns a list of tables with descriptions", PublishAsApi = true)]
    [Category("Metadata")]
    [Parameter("dataModel", "The data model file path")]
    [Parameter("tableFilter", "The filter to apply to the tables. Filter format : TableType=Fact|Dimension|Date|TimeD|Aggregate|All, TableName=Name, ViewName=Name")]
    public static string GetTablesWithDescriptions(string dataModel, string? tableFilter = null)
    {
        var dataModelDocument = GetDataModel(dataModel);
        var dataModelDescriptor = new DataModelDescriptor(dataModelDocument);
        return dataModelDescriptor.GetTableListWithDescriptions(tableFilter);
    }

    [Function("Returns the star schema of the specified fact table", PublishAsApi = true)]
    [Category("Metadata")]
    [Parameter("dataModel", "The data model file path")]
    [Parameter("factTable", "The name of the fact entity")]
    public static string GetStarSchema(string dataModel, string factTable)
    {
        var dataModelDocument = GetDataModel(dataModel);
        var dataModelDescriptor = new DataModelDescriptor(dataModelDocument);
        return dataModelDescriptor.GetStarSchemaDescriptions(factTable);
    }
    
    /// <summary>
    /// Rejects null, empty or whitespace paths; the persister then reads the file as XML.
    /// </summary>
    private static DataModelDocument GetDataModel(string filePath)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            throw new ArgumentException("Data model file path is required");
        }
        
        var persister = new DataModelDocumentPersister();
        return persister.LoadXmlFromFile(filePath);
    }
}

public partial class DataModelSourceExpandDocumentProcessor : IDocumentProcessor
{
    /// <summary>
    /// Preview is included because the preprocessor behaves differently for preview documents and
    /// never expands them to SQL.
    /// </summary>
    public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent | DocumentEvents.Preview;

    public bool IsApplicable(FlowDocument document, Job job = null)
    {
        if (document is not DataflowDocument)
        {
            return false;
        }
        
        // Only dataflow documents with at least one action of the two source templates are
        // processed.
        return document.Actions.Any(item => item.ActionTemplateName is "DataModelSource" or "VirtualDatabaseSource");
    }

    /// <summary>
    /// Each data-model source is expanded, on a clone, into a query source of its model's database.
    /// </summary>
    public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
    {
        // ToArray snapshots the matching actions first, because each preprocessor removes and adds
        // actions on this same document while the loop runs.
        foreach (var source in document.Actions.Where(item => item.ActionTemplateName is "DataModelSource" or "VirtualDatabaseSource").ToArray())
        {
            var dataModelInfo = DataModelActionsPreprocessor.GetDataModelInfo(CommonPushdownMethods.GetDbInfo(source));
            // The clone is what gets rewritten; the document's own action is removed by name and
            // replaced by the preprocessor.
            new DataModelSourcePreprocessor(document, source.Clone(), (DataModelInfo)dataModelInfo).Process();
        }
    }
}

/// <summary>
/// Rewrites one source action inside its document. Call Process once per instance, because it
/// replaces Action and fills PathMaps as it goes.
/// </summary>
internal class DataModelSourcePreprocessor
{
    private readonly FlowDocument Document;
    private readonly DataModelInfo ModelInfo;
    /// <summary>
    /// Outbound maps grouped by source path key, filled by RegisterMap and read by AddSelectPath to
    /// re-target maps onto flattened field names.
    /// </summary>
    private readonly Dictionary<string, List<FlowDocumentItemMap>> PathMaps = new();
    /// <summary>
    /// Starts as the cloned source and is replaced by ConvertToAdmQuery, so every later member
    /// reads the converted action.
    /// </summary>
    private FlowDocumentItemAction Action;

    private bool IsDataModelQuery;
    /// <summary>
    /// Assigned only for data-model sources; HandleCDCInSqlSource uses it to pick the root table.
    /// </summary>
    private string RootEntity;

    public DataModelSourcePreprocessor(FlowDocument document, FlowDocumentItemAction action,
        DataModelInfo dataModelInfo)
    {
        Action = action;
        Document = document;
        ModelInfo = dataModelInfo;
    }

    private DataflowItemDataWithLayout Source => (DataflowItemDataWithLayout)Action.ItemData;

    /// <summary>
    /// True only for a SQL query source whose provider is Adm.
    /// </summary>
    private bool IsAdmQuery => Action.ItemData is DataflowItemDataSourceSqlQuery adm && adm.DbInfo.DataProvider ==
        DataProviderType.Adm;

    /// <summary>
    /// Data-model sources use their own flag; any other source allows collections only when it is
    /// an Adm query.
    /// </summary>
    private bool AllowsCollections
    {
        get
        {
            if (Action.ItemData is not DataflowItemDataSourceDataModel source)
            {
                return IsAdmQuery;
            }

            return source.AllowCollections;
        }
    }


    private SqlQueryLayout BuildLayout(IMetaObject meta)
    {
        var layout = new SqlQueryLayout();
        AddMembers(meta, layout);
        return layout;
    }

    /// <summary>
    /// Adds one field per element, then a named nested layout for each referenced and child object,
    /// built recursively. For example, Order with referenced Customer and child Lines gives Order's
    /// fields plus nested Customer and Lines layouts.
    /// </summary>
    private void AddMembers(IMetaObject meta, SqlQueryLayout layout)
    {
        foreach (var element in meta.Elements)
        {
            layout.Fields.Add(new SqlQueryLayoutField(element));
        }

        foreach (var related in meta.Referenced.Cast<IMetaObject>())
        {
            var rel = new SqlQueryLayout() { Name = related.Name };
            layout.Referenced.Add(rel);
            AddMembers(related, rel);
        }

        foreach (var child in meta.Children.Cast<IMetaObject>())
        {
            var rel = new SqlQueryLayout() { Name = child.Name };
            layout.Children.Add(rel);
            AddMembers(child, rel);
        }
    }

    /// <summary>
    /// Fills dbInfo.TableInfo from the source being expanded, then carries its incremental-read
    /// settings over to the new SQL item data; strategies other than trigger CDC and audit field
    /// leave the new reader options untouched.
    /// </summary>
    private void HandleCDCInSqlSource(DatabaseInfo dbInfo, DataflowItemDataSourceSqlQuery itemData, SqlQuery sqlDom)
    {
        var originalSource = (DataflowItemDataSource)Action.ItemData;

        if (IsDataModelQuery)
        {
            var tables = originalSource.DbLayout.DbInfo.GetProvider()
                .GetTableObjects(originalSource.DbLayout.DbInfo, TableObjectTypes.Table);
            // For model queries the table is chosen among the original connection's tables by
            // exact name match with the root entity.
            dbInfo.TableInfo = tables.FirstOrDefault(t => t.Name != null && t.Name.Equals(RootEntity));
        }
        else
        {
            dbInfo.TableInfo = originalSource.DbLayout.DbInfo.TableInfo;
        }

        // Points the table info at the model's database so the following CDC setup targets the
        // same database as the generated SQL.
        dbInfo.TableInfo.Database = dbInfo.Database;

        if (originalSource.DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC)
        {
            // The physical table name comes from the model document action named in the table
            // info, not from the table info itself.
            string getTableNameFromChildActionName()
            {
                ModelInfo.ModelDocument.Actions.TryGet(dbInfo.TableInfo.ActionName, out var action);
                var documentItemData = (DataModelItemDataEntityTable)action.ItemData;

                return documentItemData.DbLayout.TableName;
            }

            var cdcOptions = new DataModelCdcOptions
            {
                DbInfo = dbInfo,
                SqlQuery = sqlDom,
                PhysicalTableName = getTableNameFromChildActionName(),
                PerformFullLoad = originalSource.DbLayout.ReaderOptions.PerformFullLoad,
                Table = new TableInfo(dbInfo.TableInfo).LoadTableSchema(dbInfo: originalSource
                    .DbLayout
                    .DbInfo)
            };

            // The returned time becomes CurrentRunMaxTime; the last run time is read with the same
            // options.
            var currentTime = TriggerCdcHelper.AddTriggerCdcQuery(cdcOptions);

            itemData.DbLayout.ReaderOptions.CdcInfo = new CdcInfo
            {
                CurrentRunMaxTime = currentTime,
                LastRunMaxTime = TriggerCdcHelper.GetLastRunTime(cdcOptions)
            };
        }
        else if (originalSource.DbLayout.ReaderOptions
                     .IncrementalReadStrategy == IncrementalReadStrategy.AuditFieldWithoutFile)
        {
            // Audit-field reads copy only the strategy, field name and last read value.
            itemData.DbLayout.ReaderOptions.IncrementalReadStrategy =
                originalSource.DbLayout.ReaderOptions.IncrementalReadStrategy;
            itemData.DbLayout.ReaderOptions.IncrementalTransferFieldName =
                originalSource.DbLayout.ReaderOptions.IncrementalTransferFieldName;
            itemData.DbLayout.ReaderOptions.LastIncrementalReadFieldValue =
                originalSource.DbLayout.ReaderOptions.LastIncrementalReadFieldValue;
        }
    }

    /// <summary>
    /// Order matters: outbound maps are captured against the original name, the source is
    /// converted, AQL is read again from the converted action, and only then is SQL expansion or a
    /// layout rebuild chosen.
    /// </summary>
    public void Process()
    {
        // Keeps maps whose start path begins with the action name and keys them by End; a start of
        // "Src.Customer.Name" matches action "Src". Two maps with the same End make ToDictionary
        // throw.
        var outboundMaps = Document.Maps
            .Where(item => item.Start.GetFirstNode('.') == Action.Name)
            .ToArray()
            .ToDictionary(item => item.End, item => item);

        var modelSource = Action;

        ConvertToAdmQuery(modelSource);

        // After conversion Action is a SQL query source, so AQL comes back only when its provider
        // is Adm.
        var aql = GetAql();

        // Sources yielding no AQL are left as they are.
        if (string.IsNullOrWhiteSpace(aql))
        {
            return;
        }

        var admContext = new AdmRuntimeContext(ModelInfo, aql, AllowsCollections);

        // Preview documents never get SQL expansion, even when eligible.
        if (admContext.IsSqlEligible && !Document.IsPreviewDocument)
        {
            ExpandToSql();
            return;
        }

        // When not expanded, a non-Adm source gets its layout rebuilt from the AQL metadata.
        if (!IsAdmQuery)
        {
            Source.Layout = BuildLayout(admContext.AqlNodeInfo.Meta);
        }
            
        return;

        string? GetAql()
        {
            // A data-model source validates outbound paths before building AQL; an Adm SQL query
            // returns its statement; an Adm database source returns its layout SQL; anything else
            // gives null.
            switch (Action.ItemData)
            {
                case DataflowItemDataSourceDataModel { QueryLayout: var queryLayout }:
                    queryLayout.ProcessSourcePaths(ProcessSourcePaths());
                    return queryLayout.GetAQL();
                case DataflowItemDataSourceSqlQuery query:
                    return query.DbInfo.DataProvider == DataProviderType.Adm ? query.SqlStatement : null;
                case DataflowItemDataSourceDatabase database
                    when database.DbInfo.DataProvider == DataProviderType.Adm:
                    return database.DbLayout.GetSql();
                default:
                    return null;
            }
        }

        IEnumerable<ObjectPath> ProcessSourcePaths()
        {
            // Each outbound start path is turned into an ObjectPath and validated against the
            // source's outbound metadata.
            var pathToValidate = outboundMaps.Values.Select(item => item.Start)
                .Select(item => new ObjectPath(item)).ToArray();

            pathToValidate.ForEach(
                item => item.Validate(Source.OutboundMeta));

            return pathToValidate;
        }

        void ConvertToAdmQuery(FlowDocumentItemAction source)
        {
            var modelQuery = GetAql();

            // Set before the type test, so other source kinds record false.
            IsDataModelQuery = source.ItemData is DataflowItemDataSourceDataModel;

            if (source.ItemData is not DataflowItemDataSourceDataModel modelSourceTyped)
            {
                return;
            }

            var modelContext = new AdmRuntimeContext(ModelInfo, modelQuery, AllowsCollections);

            // The new action keeps the old name, so maps keyed by that name still point to it.
            var newAction = new FlowDocumentItemAction("SQLQuerySource", Action.Name);
            var itemData = (DataflowItemDataSourceSqlQuery)newAction.ItemData;

            Document.RemoveAction(source.Name);
            Document.AddAction(newAction);
            // The captured outbound maps are appended again after the action swap.
            Document.Maps.AddRange(outboundMaps.Values);

            var layout = BuildLayout(modelContext.AqlNodeInfo.Meta);
            RootEntity = modelSourceTyped.QueryLayout.BaseObjectName;

            itemData.Layout = layout;
            itemData.QueryLayout.ReaderOptions.IncrementalReadStrategy =
                modelSourceTyped.QueryLayout.ReaderOptions.IncrementalReadStrategy;
            itemData.QueryLayout.ReaderOptions.IncrementalTransferFieldName =
                modelSourceTyped.QueryLayout.ReaderOptions.IncrementalTransferFieldName;
            itemData.QueryLayout.ReaderOptions.LastIncrementalReadFieldValue =
                modelSourceTyped.QueryLayout.ReaderOptions.LastIncrementalReadFieldValue;
            itemData.QueryLayout.ReaderOptions.PerformFullLoad =
                modelSourceTyped.QueryLayout.ReaderOptions.PerformFullLoad;
            itemData.SqlStatement = modelQuery;
            // One assignment chain makes all three DbInfo references the same object.
            itemData.DbInfo = itemData.DbLayout.DbInfo = itemData.DbLayout.ReaderOptions.DbInfo = modelSourceTyped.DbInfo;

            // From here on GetAql, AllowsCollections and ExpandToSql read the new action.
            Action = newAction;
        }

        void ExpandToSql()
        {
            var sqlBuilder = new AdmSqlBuilder(admContext);
            // Copies the model's own connection, so the SQL runs against the model's database
            // rather than the source connection.
            var dbInfo = new DatabaseInfo(ModelInfo.DataModel.DbInfo);

            var newAction = new FlowDocumentItemAction("SQLQuerySource", Action.Name);
            var itemData = (DataflowItemDataSourceSqlQuery)newAction.ItemData;

            var sqlDom = sqlBuilder.Build();
            // CDC setup must run before SQL generation because it can add a trigger query to the
            // SQL DOM.
            HandleCDCInSqlSource(dbInfo, itemData, sqlDom);

            itemData.SqlStatement = dbInfo.GenerateSql(sqlDom);
            itemData.SqlDom = sqlDom;
            itemData.DbInfo = dbInfo;
            itemData.DbLayout.ReaderOptions.DbInfo = itemData.DbLayout.DbInfo = dbInfo;

            // Maps are registered before select paths are walked, since AddSelectPath looks them
            // up by path.
            outboundMaps.Values.ForEach(item => RegisterMap(item: item));

            var newMaps = new List<FlowDocumentItemMap>();

            foreach (var path in admContext.AqlNodeInfo.SelectPathsFromQuery)
            {
                AddSelectPath(path, itemData, newMaps);
            }

            // Old maps ending at the captured ends are removed before the action is replaced and
            // the re-targeted maps are added.
            Document.Maps.RemoveAll(item => outboundMaps.ContainsKey(item.End));
            Document.RemoveAction(Action.Name);

            Document.AddAction(newAction);
            Document.Maps.AddRange(newMaps);
        }

        void AddSelectPath(ObjectPath element, DataflowItemDataSourceSqlQuery itemData, List<FlowDocumentItemMap> newMaps)
        {
            // Path "Order.Customer.Name" gives name "Customer.Name" and field "Customer_Name";
            // maps registered under "Customer.Name" then start at "Src.Customer_Name".
            var name = element.ToStringWithoutDefault().RemoveFirstNode('.');
            var field = new SqlQueryLayoutField(element.MetaElement) { Name = name.Replace(".", "_") };

            // A field is added only when the layout does not already list that flattened name.
            if (!itemData.Layout.Fields.Contains(field.Name))
            {
                itemData.QueryLayout.Fields.Add(field);
            }

            // A selected path with no outbound maps still adds its field but yields no map.
            if (!PathMaps.TryGetValue(name, out var maps))
            {
                return;
            }

            // re-create mapping w/updated start path
            newMaps.AddRange(maps.Select(map => new FlowDocumentItemMap
            {
                Start = Action.Name + "." + field.Name, End = map.End
            }));
        }

        void RegisterMap(FlowDocumentItemMap item)
        {
            // Database sources key by last node only, so "Src.Customer.Name" gives "Name"; others
            // drop only the action name, giving "Customer.Name".
            var name = Action.ItemData is DataflowItemDataSourceDatabase
                ? item.Start.GetLastNode('.')
                : item.Start.RemoveFirstNode('.');

            if (!PathMaps.ContainsKey(key: name))
            {
                PathMaps.Add(key: name, value: new List<FlowDocumentItemMap>());
            }

            PathMaps[name].Add(item);
        }
    }
}
