/*
 * Models a virtual data model whose entities are source actions, and keeps a per-entity cache
 * entry (CacheInfo) alongside each action. Cache settings change by cloning the current entry,
 * editing the clone, and recording CloneObject copies of the before and after states in a
 * FlowDocumentTransaction with the CacheUpdate type. Cache tables are turned into DDL scripts,
 * synchronized by building an in-memory DataModelDocument from the active entries, or populated
 * through per-entity dataflows that run only after verification passes. Verification merges a
 * virtual-model verifier's messages into the shared context, and the path methods also rewrite the
 * paths held in cache entries.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Humanizer;

#endregion

namespace Selmerel.Transfer;

/// <summary>
/// Keys, unique keys and fields are answered from this document's relationships and cached virtual
/// layouts, not from a live database.
/// </summary>
public class DataModelDocumentVirtual : DataModelDocumentBase
{
    #region Constructors

    public DataModelDocumentVirtual() { }

    #endregion

    #region Public Properties

    /// <summary>
    /// Only source templates are offered for this document.
    /// </summary>
    protected override IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes =>
        new[] { FlowActionTemplateType.Source };

    /// <summary>
    /// Returns a one-element array holding the enum's default value.
    /// </summary>
    public override FlowActionRole[] SourceRolesAllowed => new FlowActionRole[1];

    /// <summary>
    /// Like the data model document, no files are accepted by dropping them on the document.
    /// </summary>
    public override FileType[] AcceptsFileTypes => Array.Empty<FileType>();

    /// <summary>
    /// Holds a pending cache edit for one entity; Update applies it and resets it to null, so each
    /// pending value is used by only one Update call.
    /// </summary>
    public VirtualDataModelEntityInfo CurrentlyEditingCacheInfo { get; set; }

    // Adding Caching File Path as a dependant file
    public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(CacheInfo.FilePaths);

    /// <summary>
    /// Combines the base shared paths, the cache entries' shared paths, and every action's non-null
    /// SharedItemPath.
    /// </summary>
    public override IEnumerable<SharedResourceFilePath> SharedResourcePaths =>
        base.SharedResourcePaths.Concat(CacheInfo.SharedResourcePaths).Concat(SharedActionItems);

    private IEnumerable<SharedResourceFilePath> SharedActionItems
    {
        get
        {
            return Actions
                .Where(action => action.SharedItemPath != null)
                .Select(x => x.SharedItemPath);
        }
    }

    #endregion

    #region Public Methods

    internal override string ClipboardFormat => "Selmerel.Dataflow";

    /// <summary>
    /// Example: GetFileName("Sales", "Orders") returns "Sales_Cache_Orders".
    /// </summary>
    public string GetFileName(string name, string actionName)
    {
        return name + "_Cache_" + actionName;
    }

    /// <summary>
    /// The lookup goes through the IDataModel view of this document and is keyed by action name.
    /// </summary>
    public override IMetaObject GetMeta(string actionName)
    {
        return ((IDataModel)this).MetaObjects[actionName];
    }

    public override IObjectPersister CreatePersister(IProjectContext repository = null)
    {
        return new DataModelDocumentVirtualPersister(repository);
    }

    /// <summary>
    /// On top of the base rule, six source templates are excluded by exact, case-sensitive name.
    /// </summary>
    public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
    {
        return base.IsTemplateAllowedInDesigner(template)
               && template.Name != "DataModelSource"
               && template.Name != "XmlSource"
               && template.Name != "RestInput"
               && template.Name != "RestWebService"
               && template.Name != "OpenApiClient"
               && template.Name != "ReportMining";
    }

    /// <summary>
    /// True when at least one action is a user, fact, date or time dimension; a document with no
    /// actions gives false.
    /// </summary>
    public override bool IsDimensionalModel()
    {
        return Actions.Any(act => act.IsUserDimension() || act.IsFactEntity() || act.IsDateDimension() || act.IsTimeDimension());
    }

    /// <summary>
    /// An element is a primary key when any relationship names this action as parent and lists the
    /// element among its parent elements; IsUniqueKey reuses this same rule.
    /// </summary>
    public override bool IsPrimaryKey(string action, string element)
    {
        return Relationships.Any(
            item => item.ParentActionName == action && item.Elements.Any(relKey => relKey.ParentElement == element));
    }

    public override bool IsUniqueKey(string action, string element)
    {
        return IsPrimaryKey(action, element);
    }
    
    /// <summary>
    /// Mirrors IsPrimaryKey on the child side: the action must be a relationship's child and the
    /// element one of its child elements.
    /// </summary>
    public override bool IsForeignKey(string action, string element)
    {
        return Relationships.Any(
            item => item.ChildActionName == action && item.Elements.Any(relKey => relKey.ChildElement == element));
    }

    /// <summary>
    /// Uses the virtual-model provider with the document Name as the database; CreateActionForTable
    /// falls back to this when it receives no dbInfo.
    /// </summary>
    protected override DatabaseInfo GetDataModelDbInfo()
    {
        return new DatabaseInfo { DataProvider = DataProviderType.VirtualModel, Database = Name };
    }

    /// <summary>
    /// Builds a DatabaseSource action named from table.Name via MakeValidName, with a record layout
    /// built from the table (upper-case names by default). The action is returned without being
    /// added to Actions; the caller decides where it goes.
    /// </summary>
    public override FlowDocumentItemAction CreateActionForTable(DatabaseInfo dbInfo, Table table,
        (double X, double Y) point, bool useUpperCase = true)
    {
        var action = new FlowDocumentItemAction("DatabaseSource", table.Name.MakeValidName());

        var source = (DataflowItemDataSourceDatabase)action.ItemData;

        // With a non-null dbInfo a new DatabaseInfo is constructed from it, so the source does not
        // hold the caller's instance.
        var dbInfoToUse = dbInfo == null ? GetDataModelDbInfo() : new DatabaseInfo(dbInfo);

        source.Layout =
            (BaseLayout)new DbLayoutBuilder(dbInfoToUse, table).BuildRecordLayout(useUpperCase: useUpperCase);
        ((DbReaderOptions)source.Layout.ReaderOptions).DbInfo.TableInfo = new TableInfo(table.Name, table.Schema);
        source.DbInfo = dbInfoToUse;
        source.TableInfo = new TableInfo(table.Name, table.Schema);
        source.EntityName = table.EntityName;
        // BuildADMLayout runs after the source is configured, passing CacheInfo and the new
        // action's name.
        this.BuildADMLayout(CacheInfo, action.Name);
        return action;
    }

    /// <summary>
    /// Tries the template-aware overload first; on any exception it falls back to the overload
    /// without the template.
    /// </summary>
    private NodeBoundsInfo GetBoundsInfo(double x, double y, FlowDocumentItemAction action)
    {
        try
        {
            return action.GetBoundsInfo(x, y, action.ActionTemplate);
        }
        catch (Exception)
        {
            return action.GetBoundsInfo(x, y);
        }
    }

    /// <summary>
    /// Primary-key fields come from the cached virtual layout through GetFields and are
    /// materialized into an array.
    /// </summary>
    public override IEnumerable<IMetaElement> GetPrimaryKeyFields(string actionName)
    {
        return GetFields(actionName, item => item.IsPrimaryKey).ToArray();
    }

    /// <summary>
    /// The cache entry is renamed before the base rename, and a CPException from either call is
    /// rethrown wrapped in a TransferException.
    /// </summary>
    public override void ObjectRenamed(string newName, string oldName, string currentView)
    {
        try
        {
            CacheInfo.ObjectRenamed(newName, oldName);
            base.ObjectRenamed(newName, oldName, currentView);
        }
        catch (CPException e)
        {
            throw new TransferException(e);
        }
    }
    
    /// <summary>
    /// Runs during a rename transaction. If the renamed action exists, its entity name becomes the
    /// singular form of the new name, for example "Customers" becomes "Customer". Maps and
    /// referenced names are then updated, and the meta objects are reset so later GetMeta calls see
    /// the new name.
    /// </summary>
    protected override void HandleAdditionalRenameChanges(string newName, string oldName, FlowDocumentTransaction txn)
    {
        if (Actions.Contains(newName))
        {
            Actions[newName].ItemData.EntityName = newName.Singularize(inputIsKnownToBePlural: false);    
        }
            
        Maps.ObjectRenamed(oldName, newName, txn);
        SetReferencedActionName(newName, oldName);
        ResetMetaObjects();
    }

    /// <summary>
    /// Hides the base Load with a version that uses the virtual persister, so the loaded document
    /// comes from that persister; a CPException is rewrapped together with its message.
    /// </summary>
    public static new FlowDocument Load(string filePath)
    {
        try
        {
            var persister = new DataModelDocumentVirtualPersister();
            var doc = persister.LoadXmlFromFile(filePath);
            return doc;
        }
        catch (CPException e)
        {
            throw new TransferException(e.Message, e);
        }
    }

    /// <summary>
    /// Fields are read from the cache entry's VirtualModelLayout, not from the action's own layout;
    /// a null filter returns every field.
    /// </summary>
    public override IEnumerable<DbLayoutField> GetFields(string actionName, Func<DbLayoutField, bool> filter = null)
    {
        if (filter == null)
            return GetCacheInfo(actionName).VirtualModelLayout.Fields.Cast<DbLayoutField>();

        return GetCacheInfo(actionName).VirtualModelLayout.Fields.Cast<DbLayoutField>().Where(filter);
    }

    public override int GetPrimaryKeyCount(string actionName)
    {
        return GetFields(actionName, item => item.IsPrimaryKey).Count();
    }

    /// <summary>
    /// Returns the first action that has database-source data and whose TableInfo equals info, or
    /// null when none matches.
    /// </summary>
    public override FlowDocumentItemAction GetActionForTable(TableInfo info)
    {
        return Actions.FirstOrDefault(action => action.ItemData is DataflowItemDataSourceDatabase db
                                                && db.TableInfo.Equals(info));
    }

    /// <summary>
    /// With a pending cache edit, the stored entry is replaced and a CacheUpdate transaction is
    /// sent to observers, holding CloneObject results of the new (after) and previous (before)
    /// entries. The pending value is then cleared.
    /// </summary>
    public override void Update(FlowDocumentItemAction actionAfter)
    {
        //Because this is caching info
        if (CurrentlyEditingCacheInfo != null)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = string.Format(Strings.ModifyCacheP0, actionAfter.Name)
            };

            // The current entry must be read before Replace, because it is the before state
            // recorded in the transaction.
            var currentCacheInfo = GetCacheInfo(actionAfter.Name);

            CacheInfo.Replace(actionAfter.Name, CurrentlyEditingCacheInfo);
            var afterItemAction = new FlowDocumentItemAction("VmdlEntityCache", actionAfter.Name);
            var beforeItemAction = new FlowDocumentItemAction("VmdlEntityCache", actionAfter.Name);
            afterItemAction.ItemData = CurrentlyEditingCacheInfo.CloneObject();
            beforeItemAction.ItemData = currentCacheInfo.CloneObject();
            txn.Items.Add(afterItemAction, TransactionActionType.CacheUpdate, beforeItemAction);

            NotifyObservers(txn);
            
            CurrentlyEditingCacheInfo = null;
        }


        // Actions of the VmdlEntityCache template only carry cache data, so they are kept out of
        // the base update.
        if (actionAfter.ActionTemplate.Name != "VmdlEntityCache")
            base.Update(actionAfter);
    }
    
        /// <summary>
        /// The related item's data is cast to VirtualDataModelEntityInfo, so any other data type
        /// makes the cast throw, and the entry stored under the action name is replaced.
        /// </summary>
        protected override void HandleRelatedItemUpdate(FlowDocumentItemAction action)
    {
        var info = (VirtualDataModelEntityInfo)action.ItemData;
        CacheInfo.Replace(action.Name, info);
    }

    public bool IsCacheEnabled(FlowDocumentItemAction flowDocumentItem)
    {
        // A missing cache entry counts as disabled.
        var item = CacheInfo.GetCacheInfo(flowDocumentItem);
        return item != null && item.IsActive;
    }

    /// <summary>
    /// Compares the UNC path of the entry's schedule with that of the schedule found by name. The
    /// result is false when the entry or its schedule path is null.
    /// </summary>
    public bool IsUsingSchedule(FlowDocumentItemAction flowDocumentItem, string schedule)
    {
        var item = CacheInfo.GetCacheInfo(flowDocumentItem);
        if (item?.TransferScheduleFilePath == null)
            return false;
        return item.TransferScheduleFilePath.UncPath == GetScheduleForScheduleName(schedule)?.UncPath;
    }

    public bool IsUsingCDC(FlowDocumentItemAction flowDocumentItem)
    {
        // Incremental transfer is the flag this method reports as CDC.
        var item = CacheInfo.GetCacheInfo(flowDocumentItem);
        return item != null && item.UseIncrementalTransfer;
    }

    /// <summary>
    /// Example: action "Orders" whose source provider reports "public" as its default schema gives
    /// table Orders_Cache in dbo. Sources without IHasDbInfo use the document's DbInfo. A blank or
    /// "public" schema (trimmed, any case) becomes "dbo".
    /// </summary>
    public TableInfo BuildDefaultCacheTableInfo(string actionName)
    {
        var cacheTableInfo = new TableInfo();
        var item = Actions[actionName].ItemData;
        cacheTableInfo.Name = $"{actionName}_Cache";
        if (item is IHasDbInfo source)
        {
            var cachedLayout = source.DbInfo;
            if (cachedLayout != null)
                cacheTableInfo.Schema = cachedLayout.GetProvider().GetDefaultSchema(cachedLayout);
        }
        else
        {
            if (DbInfo != null)
                cacheTableInfo.Schema = DbInfo.GetProvider().GetDefaultSchema(DbInfo);
        }

        if (string.IsNullOrWhiteSpace(cacheTableInfo.Schema) || cacheTableInfo.Schema.ToLower().Trim() == "public")
        {
            cacheTableInfo.Schema = "dbo";
        }

        return cacheTableInfo;
    }

    /// <summary>
    /// Records before and after clones in the caller's transaction, without going through
    /// AddCacheTransaction; committing the transaction is left to the caller. An unknown schedule
    /// name sets the path from GetScheduleForScheduleName, which may be null.
    /// </summary>
    public void SetCacheSchedule(string actionName, string scheduleName, FlowDocumentTransaction transaction)
    {
        var before = GetCacheInfo(actionName);
        var after = before.CloneObject();
        after.TransferScheduleFilePath = GetScheduleForScheduleName(scheduleName);
        CacheInfo.Replace(actionName, after);

        var afterAction = new FlowDocumentItemAction("VmdlEntityCache", actionName);
        afterAction.ItemData = after.CloneObject();

        var beforeAction = new FlowDocumentItemAction("VmdlEntityCache", actionName);
        beforeAction.ItemData = before.CloneObject();

        transaction.Items.Add(afterAction, TransactionActionType.CacheUpdate, beforeAction);
    }

    /// <summary>
    /// Uses the first schedule file found in the project, or null when GetDefaultSchedule yields a
    /// blank name.
    /// </summary>
    public SharedResourceFilePath GetDefaultCacheSchedule()
    {
        var scheduleName = GetDefaultSchedule();
        return !string.IsNullOrWhiteSpace(scheduleName) ? GetScheduleForScheduleName(scheduleName) : null;
    }

    /// <summary>
    /// Without a project controller this returns a new, empty SharedResourceFilePath. With a
    /// controller but no file whose name without extension matches, FirstOrDefault returns null.
    /// </summary>
    private SharedResourceFilePath GetScheduleForScheduleName(string scheduleName)
    {
        var schedules = JaldaLinContext.Client.ProjectController?.FindFilesForExtension(FileType.DataPipelineSchedule.GetExtention());
        if (schedules == null)
            return new();
        return schedules
            .FirstOrDefault(file => Path.GetFileNameWithoutExtension(file.Path) == scheduleName);
    }

    /// <summary>
    /// Without a project controller this returns an empty string; with no schedule files
    /// FirstOrDefault gives null, and GetDefaultCacheSchedule treats both the same.
    /// </summary>
    private string GetDefaultSchedule()
    {
        var schedules = JaldaLinContext.Client.ProjectController?.FindFilesForExtension(FileType.DataPipelineSchedule.GetExtention());
        if (schedules == null)
            return string.Empty;
        return schedules
            .Select(file => Path.GetFileNameWithoutExtension(file.Path))
            .FirstOrDefault();
    }

    /// <summary>
    /// Turning the cache off also clears incremental transfer, so a status change to inactive never
    /// leaves CDC enabled.
    /// </summary>
    public void SetCacheStatus(string actionName, bool status, FlowDocumentTransaction transaction, bool supressRefresh = false)
    {
        var afterStatus = GetCacheInfo(actionName).CloneObject();
        afterStatus.IsActive = status;

        if (!status)
            afterStatus.UseIncrementalTransfer = false;

        AddCacheTransaction(actionName, transaction, afterStatus, supressRefresh);
    }


    /// <summary>
    /// The document name without extension serves as the key for the schedule base directory.
    /// </summary>
    public string GetName()
    {
        return FilePath.GetFileNameWithoutExtension(Name);
    }

    /// <summary>
    /// Toggles UseIncrementalTransfer. Defaults are filled only when the toggle turns it on, and
    /// only for settings that are still empty: schedule, CDC field and a "cdc" folder under the
    /// document's schedule base directory.
    /// </summary>
    public void EnableCDCWithDefaultValues(string actionName, FlowDocumentTransaction transaction, bool supressRefresh = false)
    {
        var afterCdc = GetCacheInfo(actionName).CloneObject();
        afterCdc.UseIncrementalTransfer = !afterCdc.UseIncrementalTransfer;

        if (afterCdc.UseIncrementalTransfer)
        {
            if (string.IsNullOrEmpty(afterCdc.TransferScheduleFilePath?.UncPath))
            {
                afterCdc.TransferScheduleFilePath = GetDefaultCacheSchedule();
            }

            if (string.IsNullOrEmpty(afterCdc.IncrementalTransferFieldName))
            {
                afterCdc.IncrementalTransferFieldName = GetDefaultCDCField(afterCdc);
            }

            if (string.IsNullOrEmpty(afterCdc.IncrementalScheduleDirectory?.UncPath))
            {
                afterCdc.IncrementalScheduleDirectory =
                    new SharedResourceFilePath(FilePath.Combine(VirtualDataModelEntityCacheScheduleBuilder.GetBaseDirectory(GetName()), "cdc"));
            }
        }

        AddCacheTransaction(actionName, transaction, afterCdc, supressRefresh);
    }

    /// <summary>
    /// Returns an empty string when the layout has no fields. When the layout has a primary key,
    /// only Date-typed key fields qualify, so a layout with key "Id" (Int) and a Date field
    /// "Modified" gives null. Without a key, the first Date field is chosen.
    /// </summary>
    private string GetDefaultCDCField(VirtualDataModelEntityInfo after)
    {
        if (after.DbLayout.Fields.Count == 0)
        {
            return string.Empty;
        }

        var name = after.DbLayout.HasPrimaryKey
            ? after.DbLayout.DbFields.FirstOrDefault(fld => fld.IsPrimaryKey && (fld.DataType is DataType.Date))
                ?.Name
            : after.DbLayout.DbFields.FirstOrDefault(fld => fld.DataType is DataType.Date)?.Name;
        return name;
    }

    /// <summary>
    /// Activates the cache and overwrites table info, DB layout, schedule and CDC directory with
    /// defaults. The existing VirtualModelLayout is kept unless it has no fields, and indexes are
    /// replaced only when the underlying source returns a list.
    /// </summary>
    public void EnableCacheWithDefaultValues(string actionName, FlowDocumentTransaction transaction, bool supressRefresh = false)
    {
        var afterStatus = GetCacheInfo(actionName).CloneObject();
        afterStatus.IsActive = true;
        //If the Layout is empty, then use the one that was built by the ADM.
        if (afterStatus.VirtualModelLayout.Fields.Count == 0)
        {
            afterStatus.VirtualModelLayout = this.GetADMLayout(actionName);
        }

        afterStatus.TableInfo = BuildDefaultCacheTableInfo(actionName);
        // The DB layout is derived from the action's item data and the virtual layout, so it must
        // come after the empty-layout fallback.
        afterStatus.DbLayout = CacheInfo.GetCacheLayout(Actions[actionName].ItemData, afterStatus.VirtualModelLayout);
        var indexList = GetIndexesFromUnderlyingSource(actionName, afterStatus);
        if (indexList != null)
        {
            afterStatus.Indexes = indexList;
        }

        afterStatus.TransferScheduleFilePath = GetDefaultCacheSchedule();
        afterStatus.IncrementalScheduleDirectory =
            new SharedResourceFilePath(FilePath.Combine(VirtualDataModelEntityCacheScheduleBuilder.GetBaseDirectory(GetName()), "cdc"));

        AddCacheTransaction(actionName, transaction, afterStatus, supressRefresh);
    }

    /// <summary>
    /// Every inactive entity is enabled inside one transaction with refresh suppressed for each,
    /// and AddTransaction is called once, so the whole change forms a single transaction.
    /// </summary>
    public void EnableCacheForAllEntities()
    {
        var txn = new FlowDocumentTransaction { Description = Strings.EnableCacheWithDefaultValues };
        foreach (var actionItem in Actions)
        {
            var currentInfo = GetCacheInfo(actionItem.Name);
            if (!currentInfo.IsActive)
            {
                EnableCacheWithDefaultValues(actionItem.Name, txn, true);
            }
        }

        AddTransaction(txn);
    }

    /// <summary>
    /// Unlike the enable path, this applies to every entity, including ones already inactive.
    /// </summary>
    public void DisableCacheForAllEntities()
    {
        var txn = new FlowDocumentTransaction { Description = string.Format(Strings.DisableCacheP0, Strings.MultipleEntities) };
        foreach (var actionItem in Actions)
        {
            SetCacheStatus(actionItem.Name, false, txn,true);
        }

        AddTransaction(txn);
    }

    /// <summary>
    /// A null cacheDbInfo makes this a no-op. Only active entries are synced, and any exception is
    /// rethrown inside a TransferException.
    /// </summary>
    internal void SyncCacheTables(DatabaseInfo cacheDbInfo, long traceSessionId)
    {
        try
        {
            if (cacheDbInfo == null)
                return;

            var itemCacheInfos = new List<VirtualDataModelEntityInfo>();
            foreach (var actionItem in Actions)
            {
                var info = GetCacheInfo(actionItem.Name);
                if (info != null && info.IsActive)
                    itemCacheInfos.Add(info);
            }

            var cacheDatamodelDocument = BuildCacheDataModelDocument(itemCacheInfos);
            SyncCacheTable(cacheDbInfo, traceSessionId, cacheDatamodelDocument);
        }
        catch (Exception ex)
        {
            throw new TransferException(ex);
        }
    }

    /// <summary>
    /// Builds an in-memory DataModelDocument with one DmTable action per entry, named after the
    /// cache table. Each action receives a cloned layout, a new TableInfo and cloned indexes.
    /// Entries whose new item data is not DataModelItemDataEntityTable are skipped. Archive
    /// settings are copied from this document.
    /// </summary>
    private DataModelDocument BuildCacheDataModelDocument(List<VirtualDataModelEntityInfo> itemCacheInfos)
    {
        var cacheDatamodelDocument = new DataModelDocument();
        foreach (var itemCacheInfo in itemCacheInfos)
        {
            var dfItem = new FlowDocumentItemAction("DmTable", itemCacheInfo.TableInfo.Name);
            if (dfItem.ItemData is DataModelItemDataEntityTable itemData)
            {
                itemData.Layout = itemCacheInfo.DbLayout.CloneObject();
                itemData.TableInfo = new TableInfo(itemCacheInfo.TableInfo);
                itemData.Indexes.AddRange(itemCacheInfo.Indexes.CloneObject());
                cacheDatamodelDocument.Actions.Add(dfItem);
            }
        }

        cacheDatamodelDocument.Archive = Archive;
        cacheDatamodelDocument.ArchivePath = ArchivePath;

        return cacheDatamodelDocument;
    }

    internal void SyncCacheTable(DatabaseInfo cacheDbInfo, long traceSessionId, DataModelDocument cacheDatamodelDocument)
    {
        // The cache document is pointed at the cache database before sync scripts are generated
        // and executed against it.
        cacheDatamodelDocument.DbInfo = cacheDbInfo;
        var schemaGenerator = new DataModelSchemaGenerator(cacheDatamodelDocument, true);
        schemaGenerator.Execute(schemaGenerator.GenerateSync().Scripts, true, traceSessionId);
    }

    /// <summary>
    /// Lazily yields every table script before any index script, so indexes are created after all
    /// their tables. A null tableNames means all actions.
    /// </summary>
    public IEnumerable<string> GenerateScriptsForCacheTables(DatabaseInfo dbInfo, string[] tableNames = null)
    {
        tableNames ??= Actions.Select(item => item.Name).ToArray();

        IEnumerable<string> scripts =
            // generate table scripts
            from item in tableNames
            from script in GenerateScriptForCacheTable(item, dbInfo)
            select script;

        // add index scripts
        scripts = scripts.Concat(
            from item in tableNames
            from script in GenerateScriptForCacheTableIndexes(item, dbInfo)
            select script);

        foreach (var name in scripts)
            yield return name;
    }

    /// <summary>
    /// For each table it yields, in order, the schema creation, drop table, then create table
    /// statements. Blank entries are skipped, for example when a provider returns no schema script.
    /// </summary>
    private IEnumerable<string> GenerateScriptForCacheTable(string entityName, DatabaseInfo dbInfo)
    {
        var provider = dbInfo.GetProvider();

        var cacheInfo = GetCacheInfo(entityName);

        var table = BuildTable(entityName, dbInfo.Schema, true, cacheInfo.TableInfo);

        var tableScripts = new List<string>
        {
            provider.GetCreateSchemaScript(table.Schema),
            provider.GetDropTableScript(table)
        };
        tableScripts.AddRange(provider.GetCreateTableScript(table, false));


        foreach (var scriptItem in tableScripts.Where(item => !string.IsNullOrWhiteSpace(item)))
        {
            yield return scriptItem;
        }
    }

    private IEnumerable<string> GenerateScriptForCacheTableIndexes(string entityName, DatabaseInfo dbInfo)
    {
        var provider = dbInfo.GetProvider();

        var cacheInfo = GetCacheInfo(entityName);

        // Indexes flagged as primary-key constraints are skipped here.
        foreach (var index in cacheInfo.Indexes.Where(o => !o.IsPrimaryKeyConstraint))
        {
            yield return provider.GetCreateIndexScript(index);
        }
    }

    /// <summary>
    /// An iterator, so verification runs per entity only as the sequence is enumerated. Inactive
    /// entities are skipped. The first entity with errors throws a CPException whose inner
    /// exception holds the joined error messages; tuples for earlier entities have already been
    /// yielded by then.
    /// </summary>
    public IEnumerable<(string EntityName, DataflowDocument Dataflow)> BuildCachePopulationDataflows(
        string dbName,
        DatabaseInfo dbInfo, string[] actionNames = null, bool verifySchedule = true)
    {
        bool ShouldIncludeAction(string item)
        {
            var cacheInfo = GetCacheInfo(item);
            return cacheInfo.IsActive;
        }

        actionNames ??= Actions.Select(item => item.Name).ToArray();

        foreach (var name in actionNames.Where(ShouldIncludeAction))
        {
            var cacheInfo = GetCacheInfo(name);
            // A fresh verifier per entity keeps one entity's errors from counting against the
            // next.
            var verifier = new DataModelVirtualVerifier(new FlowDocumentContext(this));
            
            cacheInfo.Verify(name, verifier, verifySchedule);
            if (verifier.Messages.ErrorCount > 0)
            {
                throw new CPException(Messages.VirtualModelVerificationErrorsFound.Text,
                    new CPException(
                        verifier.Messages.ErrorMessages.Select(item => item.Message).ToDelimitedString()));
            }

            yield return (name, new VirtualDataModelEntityCacheFlowBuilder(dbName, this)
                .BuildPopulateFullCacheFlow(name, dbInfo));
        }
    }

    /// <summary>
    /// A circular relationship is reported against its parent action before the verifier's own
    /// checks run.
    /// </summary>
    public void Verify(DataModelVirtualVerifier verifier)
    {
        var circular = FindCheckCircular(Relationships);
        if (circular != null)
            verifier.AddMessage(circular.ParentActionName, string.Format(Messages.CircularDependencyFoundInDataModelStartingAtRelationshipP0P1.Text, circular.ParentAlias));

        verifier.Verify();
    }

    /// <summary>
    /// Each merged message is the clone produced by CloneWithXmlSerialization. A SourceRecord
    /// context type is replaced by the localized virtual source layout label, then joined with
    /// FullPath. Example: context "Index" and path "Orders" become "Index :: Orders"; a blank
    /// context leaves just "Orders".
    /// </summary>
    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        base.Verify(context, contextIndex, contextType);

        var dataModelVirtualVerifier = new DataModelVirtualVerifier(new FlowDocumentContext(this));
        Verify(dataModelVirtualVerifier);

        foreach (var messages in dataModelVirtualVerifier.Messages.Values)
        {
            foreach (var verificationMessage in messages)
            {
                var message = verificationMessage.CloneWithXmlSerialization();

                if (!string.IsNullOrWhiteSpace(message.ContextType)
                    && message.ContextType == EnumProcessor.GetName(ContextType.SourceRecord))
                {
                    message.ContextType = Messages.VirtualSourceLayout.Text;
                }

                message.ContextType = string.IsNullOrWhiteSpace(message.ContextType)
                    ? message.FullPath
                    : $"{message.ContextType} :: {message.FullPath}";

                context.Messages.Add(message);
            }
        }
    }

    /// <summary>
    /// Checks only active entries with a non-blank schema-table name. It adds errors for index key
    /// columns typed exactly "NVARCHAR(MAX)", for duplicate schema-table names and for index
    /// columns with no name. Index names used more than once give warnings.
    /// </summary>
    internal void VerifyCacheTableInfos(FlowDocumentVerifier dataModelVirtualVerifier)
    {
        var tableInfos = new TableInfoList();
        var indexes = new IndexList();
        foreach (var actionItem in Actions)
        {
            var info = GetCacheInfo(actionItem.Name);
            if (string.IsNullOrWhiteSpace(info?.TableInfo?.SchemaTableName) || !info.IsActive)
                continue;

            tableInfos.Add(info.TableInfo);
            indexes.AddRange(info.Indexes);

            var nvarcharMaxColumns = info.DbLayout.DbFields
                .Where(o => o.DbDataTypeName == "NVARCHAR(MAX)")
                .Select(s => s.Name).ToArray();

            foreach (var index in info.Indexes)
            {
                foreach (var columnName in index.Columns)
                {
                    if (nvarcharMaxColumns.Contains(columnName.Name))
                    {
                        dataModelVirtualVerifier.AddError(index.Name,
                            string.Format(Messages.InvalidKeyColumnInIndex.Text,
                                columnName.Name,
                                info.TableInfo.FullName));
                    }
                }
            }
        }

        var duplicates = tableInfos.GroupBy(t => t.SchemaTableName)
            .Where(g => g.Count() > 1)
            .ToArray();

        if (duplicates.Any())
        {
            foreach (var dupTableInfo in duplicates)
            {
                dataModelVirtualVerifier.AddError(dupTableInfo.Key,
                    Messages.TwoCachetablesCannotHavetheSameName.Text);
            }
        }

        foreach (var line in indexes.GroupBy(index => index.Name)
                     .Select(group => new { IndexName = group.Key, Count = group.Count() })
                     .Where(x => x.Count > 1))
        {
            // Names are searched across all CacheInfo.Actions, not only the active entries
            // gathered above, and joined with ", ".
            var names = CacheInfo.Actions.Where(o => o.Indexes.Any(i => i.Name == line.IndexName)).Select(s => s.Name).ToList();
            var actionNamesById = string.Join(", ", names.ToList());
            dataModelVirtualVerifier.AddWarning(actionNamesById,
                string.Format(Messages.MultipleIndexNameIssue.Text, line.IndexName));
        }

        foreach (var index in indexes)
        {
            if (index.Columns.Any(o => string.IsNullOrEmpty(o.Name)))
            {
                dataModelVirtualVerifier.AddError(index.Name, string.Format(Messages.ColumnNameIsMissing.Text));
            }
        }
    }

    /// <summary>
    /// Cache entries receive the same absolute-path treatment as the document itself.
    /// </summary>
    public override void SetAbsolutePaths(string referencePath, IProjectContext repository, string searchPathIfNotFound = null)
    {
        base.SetAbsolutePaths(referencePath, repository, searchPathIfNotFound);
        foreach (var action in CacheInfo.Actions)
        {
            action.SetAbsolutePaths(referencePath, repository, searchPathIfNotFound);
        }
    }

    /// <summary>
    /// Mapped network drive paths are converted to UNC before use. The returned count sums the
    /// results from every action and every cache entry; no repository is passed.
    /// </summary>
    public override int ResetSharedItemPaths(string referencePath, string projectPath)
    {
        var convertedReferencePath = FilePath.IsMappedNetworkDrive(referencePath)
            ? FilePath.ConvertMappedPathToUnc(referencePath)
            : referencePath;

        var convertedProjectPath = FilePath.IsMappedNetworkDrive(projectPath)
            ? FilePath.ConvertMappedPathToUnc(projectPath)
            : projectPath;
        int numResetPaths = 0;

        foreach (var action in Actions)
        {
            numResetPaths += action.SetAbsolutePaths(convertedReferencePath, null, convertedProjectPath);
        }

        foreach (var info in CacheInfo.Actions)
        {
            numResetPaths += info.SetAbsolutePaths(convertedReferencePath, null, convertedProjectPath);
        }

        return numResetPaths;
    }

    /// <summary>
    /// RemoveAction and RemoveInvalidActions are overridden with empty bodies, so the base
    /// behaviour never runs for this document.
    /// </summary>
    public override void RemoveAction(FlowDocumentTransaction txn, FlowDocumentItemAction action) { }

    public override void RemoveInvalidActions() { }

    #endregion
}
