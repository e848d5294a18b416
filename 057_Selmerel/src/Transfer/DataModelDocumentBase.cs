/*
 * Abstract base for data model documents, where each action is an entity table and each
 * relationship links a parent entity to a child entity. The document resolves its connection info,
 * possibly from a named shared connection in the designer context, and caches it until the info is
 * set again or the cache is invalidated. It pushes that info to every entity table item and builds
 * Table objects, with foreign keys and indexes, from layouts or outbound meta. Relationship and
 * cache edits are recorded as transaction items so that undo and observers see them. Relationship
 * inference, by names or by a server call, goes through DataModelModifier.
 */
namespace Selmerel.Transfer;

using System.Collections;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Sdk;
using Extensions;
using Humanizer;
using Localization;
using Transfer.DataModel;
using Transfer.Dataflow;
using Transfer.UiSupport;

/// <summary>
/// XmlInclude lets XmlSerializer handle the two listed derived types when it serializes through
/// this base type.
/// </summary>
[XmlInclude(typeof(DataModelDocument))]
[XmlInclude(typeof(DataModelDocumentVirtual))]
// this class handles document processing for all data model types
// but particularly regular, local data models.
public abstract class DataModelDocumentBase : FlowDocument, IDataModel, IHasDbInfo
{
    /// <summary>
    /// Derived documents answer the table-to-action mapping and the key and field questions;
    /// CanCreateRelationship and CreateRelationship below depend on GetPrimaryKeyFields.
    /// </summary>
    public abstract FlowDocumentItemAction GetActionForTable(TableInfo info);
    public abstract IEnumerable<DbLayoutField> GetFields(string actionName, Func<DbLayoutField, bool> filter = null);

    public abstract int GetPrimaryKeyCount(string actionName);

    public abstract bool IsDimensionalModel();

    public abstract bool IsPrimaryKey(string action, string element);

    public abstract bool IsUniqueKey(string action, string element);

    public abstract bool IsForeignKey(string action, string element);

    public abstract IEnumerable<IMetaElement> GetPrimaryKeyFields(string actionName);

    public override bool AllowsSharedActions => false;

    private IDbDataModel _dbDataModel;
    /// <summary>
    /// Extracted on first read and then kept; nothing in this class clears the field, so later
    /// edits to actions are not reflected in the cached model.
    /// </summary>
    public IDbDataModel DbDataModel => _dbDataModel ??= this.ExtractDataModel();


    /// <summary>
    /// True when at least one action has active cache info; each check goes through GetCacheInfo,
    /// which uses CacheInfo.GetOrCreate.
    /// </summary>
    public bool CacheDbInfoRequired => Actions.Any(action => GetCacheInfo(action.ItemData.Name).IsActive);

    public override bool AllowsItemAddWithAdditionalData => true;

    [XmlIgnore]
    public DataProviderType DataProvider
    {
        // A document with nothing set reports NullProvider, because the DbInfo getter creates a
        // default info with that provider.
        get => DbInfo?.DataProvider ?? DataProviderType.SqlServer;
        // Replaces the whole info with a fresh one that carries only the provider; through the
        // DbInfo setter this drops the shared-connection cache and pushes the provider to every
        // entity table item.
        set => DbInfo = new DatabaseInfo { DataProvider = value };
    }

    /// <summary>
    /// Never returns Guid.Empty: an unset id is generated on first read, and assigning Empty also
    /// generates a new one.
    /// </summary>
    public Guid UniqueId
    {
        get
        {
            if (_uniqueId == Guid.Empty)
            {
                _uniqueId = Guid.NewGuid();
            }

            return _uniqueId;
        }
        set => _uniqueId = value == Guid.Empty ? Guid.NewGuid() : value;
    }

    /// <summary>
    /// Adds the resolved database file and TNS names file to the base paths, each only when its UNC
    /// path is not empty.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths
    {
        get
        {
            var extraFilePaths = new List<FilePath>();

            if (!string.IsNullOrEmpty(DbInfo?.FilePathResolved?.UncPath))
            {
                extraFilePaths.Add(DbInfo.FilePathResolved);
            }

            if (!string.IsNullOrWhiteSpace(DbInfo?.TNSNamesFilePathResolved.UncPath))
            {
                extraFilePaths.Add(DbInfo.TNSNamesFilePathResolved);
            }

            return base.FilePaths.Concat(extraFilePaths);
        }
    }

    /// <summary>
    /// Only actions whose item data implements IHasDbLayout with a non-null TableInfo contribute.
    /// </summary>
    public IEnumerable<TableInfo> ExistingTableSources =>
        Actions.Where(action => action.ItemData is IHasDbLayout { TableInfo: not null }).Select(item => ((IHasDbLayout)item.ItemData).TableInfo);

    public override bool ParametersMustBeSingleton => false;

    public override bool AllowsSetTransformations => false;

    public override bool IsSingletonModeSwitchingAllowed => false;

    public override bool IsSubflowInputChangeAllowed => false;

    internal override string ClipboardFormat => "Selmerel.DataModel";

    internal override string MetaName => "DataModel";

    /// <summary>
    /// Roots of the relationship graph: actions whose name is not a key in the grouping by child,
    /// so they are never a child in any relationship.
    /// </summary>
    public IEnumerable<FlowDocumentItemAction> EntitiesWithoutParents
    {
        get
        {
            var groupedByChild = Relationships.GetByChild();
            return Actions.Where(item => !groupedByChild.ContainsKey(item.Name));
        }
    }

    /// <summary>
    /// Leaves: actions whose name never appears as the parent of a relationship.
    /// </summary>
    public IEnumerable<FlowDocumentItemAction> EntitiesWithoutChildren
    {
        get
        {
            var groupedByParent = Relationships.GetByParent();
            return Actions.Where(item => !groupedByParent.ContainsKey(item.Name));
        }
    }

    IRelationshipList IDataModel.Relationships => Relationships;

    IMetaObjectList _metaObjectList;
    /// <summary>
    /// Built once on first access from the non-annotation actions and then reused.
    /// </summary>
    IMetaObjectList IDataModel.MetaObjects => _metaObjectList ??= GetMetaObjects();

    /// <summary>
    /// Built from action names alone, so these infos carry no schema.
    /// </summary>
    public IEnumerable<TableInfo> TableInfos => Actions.Select(item => new TableInfo(item.Name));

    public virtual Table GetTable(string entityName) => BuildTable(entityName);

    IMetaObject IDataModel.GetMetaObjectTree(string name) => GetMetaObjectTree(name, false);

    public DatabaseInfo DbInfo
    {
        get
        {
            // A missing info is replaced, once, by a default NullProvider info that is then
            // stored, so this getter never returns null.
            var info = _dbInfo ??= new()
            {
                DataProvider = DataProviderType.NullProvider
            };


            // Shared resolution is tried only when the local info opts in and names a connection.
            if (info.UseSharedConnection && !string.IsNullOrEmpty(info.SharedConnectionName))
            {
                // The cached copy is reused only while its recorded name still matches the local
                // info's name, so changing the name forces a new lookup.
                if (_resolvedSharedDbInfo != null && _cachedSharedConnectionName == info.SharedConnectionName)
                {
                    return _resolvedSharedDbInfo;
                }

                try
                {
                    var designerContext = GetDesignerContext();
                    if (designerContext?.DocumentContext?.DbConnections != null &&
                        designerContext.DocumentContext.DbConnections.ContainsKey(info.SharedConnectionName))
                    {
                        var sharedConnection = designerContext.DocumentContext.DbConnections[info.SharedConnectionName];
                        if (sharedConnection?.DbInfo != null)
                        {
                            // Copies the shared connection's settings but keeps this document's
                            // TableInfo and CreateNewTable, and marks the copy as shared under the
                            // connection's name.
                            _resolvedSharedDbInfo = new DatabaseInfo(sharedConnection.DbInfo)
                            {
                                FriendlyName = info.SharedConnectionName,
                                SharedConnectionName = info.SharedConnectionName,
                                UseSharedConnection = true,
                                TableInfo = info.TableInfo,
                                CreateNewTable = info.CreateNewTable
                            };
                            _cachedSharedConnectionName = info.SharedConnectionName;
                            return _resolvedSharedDbInfo;
                        }
                    }
                }
                catch
                {
                    // If anything goes wrong (disposed designer context, etc.),
                    // fall back to the local DbInfo to prevent crashes
                }
            }

            // Reached when sharing is off, the name is not found, the shared entry has no DbInfo,
            // or the lookup threw; the local info is used in all of these cases.
            return info;
        }
        set
        {
            _dbInfo = value;
            // The cache must be cleared before SetActionDataProviderType runs, because that method
            // reads DbInfo and would otherwise push the stale shared copy to the items.
            _resolvedSharedDbInfo = null; // Clear cache when DbInfo is manually set
            _cachedSharedConnectionName = null;
            SetActionDataProviderType();
        }
    }

    private DatabaseInfo _dbInfo;

    private DatabaseInfo _resolvedSharedDbInfo;

    private string _cachedSharedConnectionName;

    /// <summary>
    /// Invalidates the shared connection cache. Should be called when shared connection configuration changes.
    /// </summary>
    public void InvalidateSharedConnectionCache()
    {
        _resolvedSharedDbInfo = null;
        _cachedSharedConnectionName = null;
    }

    /// <summary>
    /// Every non-annotation action is cast to DataModelItemDataEntityTable, so an action with any
    /// other item data makes this throw InvalidCastException.
    /// </summary>
    private IMetaObjectList GetMetaObjects()
    {
        var metaObjects = new MetaObjectList<IMetaObject, MetaElement>();
        var dbLayouts = Actions.Where(item => item.TemplateType != FlowActionTemplateType.Annotation)
            .Select(item => ((DataModelItemDataEntityTable)item.ItemData).DbLayout);
        metaObjects.AddRange(dbLayouts);
        return metaObjects;
    }

    /// <summary>
    /// Returns the action's cache entry, creating one through GetOrCreate if none exists; the
    /// action is looked up with the Actions indexer by name.
    /// </summary>
    public VirtualDataModelEntityInfo GetCacheInfo(string name)
    {
        return CacheInfo.GetOrCreate(Actions[name]);
    }

    /// <summary>
    /// Adding an item needs no extra data processing in a data model document.
    /// </summary>
    protected override void ProcessAddAdditionalData(TransactionItem item)
    {
    }

    /// <summary>
    /// After the base paste handling, each pasted action gets its ADM layout rebuilt in CacheInfo
    /// so cache entries exist for the new names.
    /// </summary>
    protected override void PostPasteProcessing(FlowDocumentTransaction transaction)
    {
        base.PostPasteProcessing(transaction);
        var changed = transaction.Items.Where(o => o.Value is FlowDocumentItemAction);
        foreach (var item in changed)
        {
            if (item.Value is FlowDocumentItemAction action)
            {
                this.BuildADMLayout(CacheInfo, action.Name);
            }
        }
    }

    /// <summary>
    /// Cache entries are keyed by action name, so removing an action also drops its entry if one is
    /// present.
    /// </summary>
    protected override void ProcessRemoveAdditionalData(TransactionItem item)
    {
        if (CacheInfo.Actions.Contains(((FlowDocumentItemAction)item.Value).Name))
        {
            CacheInfo.Actions.Remove(((FlowDocumentItemAction)item.Value).Name);
        }
    }

    // propogates the db info for actionItemDatas that implement IHasDbInfo
    public virtual void SetActionDbInfos(bool changeProvider = false)
    {
        // Every entity table item gets the same resolved DbInfo object, not a copy.
        foreach (var itemData in Actions.Select(action => action.ItemData).OfType<DataModelItemDataEntityTable>())
        {
            itemData.DbInfo = DbInfo;
        }
    }

    // propogates the data provider type for actionItemDatas that implement IHasDbInfo
    public virtual void SetActionDataProviderType()
    {
        // Items that are not DataModelItemDataEntityTable are skipped; each entity table is
        // converted to the provider first, then gets its type and info set.
        var provider = DbInfo.DataProvider;

        foreach (var itemData in Actions.Select(action => action.ItemData).OfType<DataModelItemDataEntityTable>())
        {
            itemData.ChangeDbProvider(provider);
            itemData.DataProviderType = provider;
            itemData.DbInfo = DbInfo;
        }
    }

    /// <summary>
    /// The tree is built without children, so only parent entities reached through relationships
    /// appear; the empty list starts GetMeta's record of visited names.
    /// </summary>
    public IMetaObject GetMetaObjectTree(string actionName, bool referencedOnly = true)
    {
        var node = BuildDataModelTree(actionName, false);
        return node.GetMeta(this, new List<string>(), referencedOnly);
    }

    public virtual IMetaObject GetMeta(string actionName)
    {
        return Actions[actionName].OutboundMeta;
    }

    /// <summary>
    /// Empty transactions are not handed to the undo manager, so they create no undo step.
    /// </summary>
    public void AddTransaction(FlowDocumentTransaction transaction)
    {
        if (transaction.Items.Any())
        {
            UndoManager.DocumentModified(transaction);
        }
    }

    public void RefreshADMAndCacheLayouts(string actionName, FlowDocumentTransaction transaction = null,
        bool supressRefresh = false)
    {
        // Works on a clone so that the stored entry stays unchanged until AddCacheTransaction
        // reads it as the old value for undo.
        var currentInfo = XmlConverter.CloneObject(GetCacheInfo(actionName));
        transaction ??= new FlowDocumentTransaction
        {
            Description = string.Format(Localizable.Strings.RefreshADMAndCacheLayoutsP0, actionName)
        };
        // The ADM layout is always recomputed, while the cache layout and indexes are only
        // recomputed for active entries.
        currentInfo.VirtualModelLayout = this.GetADMLayout(actionName);

        if (currentInfo.IsActive)
        {
            currentInfo.DbLayout = CacheInfoExtensionMethods.GetCacheLayout(CacheInfo, Actions[actionName].ItemData, currentInfo.VirtualModelLayout);
            var indexes = GetIndexesFromUnderlyingSource(actionName, currentInfo);
            currentInfo.Indexes = indexes;
        }

        AddCacheTransaction(actionName, transaction, currentInfo, supressRefresh);
    }

    protected void AddCacheTransaction(string actionName, FlowDocumentTransaction transaction,
        VirtualDataModelEntityInfo changed,
        bool supressRefresh = false)
    {
        // The original is read before Replace, so the old item in the transaction holds the state
        // before this change.
        var original = GetCacheInfo(actionName);
        CacheInfo.Replace(actionName, changed);
        var newitem = new FlowDocumentItemAction("VmdlEntityCache", actionName);
        var olditem = new FlowDocumentItemAction("VmdlEntityCache", actionName);

        // Both sides are cloned so later edits to the live cache entry cannot alter the recorded
        // history.
        newitem.ItemData = XmlConverter.CloneObject(changed);
        olditem.ItemData = XmlConverter.CloneObject(original);

        transaction.Items.Add(newitem, TransactionActionType.CacheUpdate, olditem);
        // With supressRefresh the item is still added to the transaction, but observers are not
        // told.
        if (!supressRefresh)
        {
            NotifyObservers(transaction);
        }
    }

    /// <summary>
    /// Reads indexes from the live source database, only for dataflow database sources whose
    /// provider supports indexes and whose info is valid; a DbProviderException yields an empty
    /// list, and other exceptions propagate.
    /// </summary>
    public IndexList GetIndexesFromUnderlyingSource(string actionName, VirtualDataModelEntityInfo entityInfo)
    {
        var actionItemData = Actions[actionName].ItemData;

        if (actionItemData is DataflowItemDataSourceDatabase dbSouce)
        {
            var targetProvider = dbSouce.DbInfo.GetProvider();
            if (targetProvider.SupportsIndexes && dbSouce.DbInfo.IsValid(false))
            {
                try
                {
                    var indexes = targetProvider.GetIndexes(dbSouce.TableInfo, dbSouce.DbInfo);
                    // we do not want to include columnstore indexes in the data model because they cannot be migrated
                    // i.e. add, remove, update, etc.
                    indexes.RemoveAll(i => i.IsColumnStore);
                    // The indexes are retargeted to the entity's cached table name and schema
                    // rather than the source table.
                    UpdateIndexTableNames(indexes, entityInfo);

                    return indexes;
                }

                catch (DbProviderException)
                {
                }
            }
        }

        return new IndexList();
    }

    private void UpdateIndexTableNames(IndexList indexes, VirtualDataModelEntityInfo entityInfo)
    {
        // Leaves the list untouched when it is null or empty, or when the entity has no table info
        // to point at.
        if (indexes == null || indexes.Count <= 0 || entityInfo.TableInfo == null)
        {
            return;
        }

        indexes.ToList().ForEach(i =>
        {
            i.TableName = entityInfo.TableInfo.Name;
            // Schema and TableSchema are both set to the entity schema.
            i.Schema = i.TableSchema = entityInfo.TableInfo.Schema;
        });
    }

    /// <summary>
    /// Unknown actions and item data without a layout both give an empty sequence.
    /// </summary>
    public IEnumerable<IMetaElement> GetFieldsForAction(string actionName)
    {
        if (Actions.Contains(actionName))
        {
            if (Actions[actionName].ItemData is IHasLayout layout)
            {
                return layout.Layout.Fields.Cast<IMetaElement>();
            }
        }

        return [];
    }

    public IEnumerable<IMetaElement> GetFieldsForAction(string actionName, string schema)
    {
        if (Actions.Contains(actionName))
        {
            switch (Actions[actionName].ItemData)
            {
                // The schema filter applies only when a non-empty schema equals the table's
                // schema; a mismatched or empty schema falls through to the IHasLayout case, so it
                // excludes only item data that does not also implement IHasLayout.
                case IHasDbLayout hasDbLayout when !string.IsNullOrEmpty(schema) && hasDbLayout.TableInfo.Schema == schema:
                    return hasDbLayout.Layout.Fields.Cast<IMetaElement>();
                case IHasLayout hasLayout:
                    return hasLayout.Layout.Fields.Cast<IMetaElement>();
            }
        }

        return [];
    }

    /// <summary>
    /// Starts with empty visited lists, so each call builds an independent tree.
    /// </summary>
    public DataModelTreeNode BuildDataModelTree(string actionName, bool includeChildren = false)
    {
        var childList = new FlowDocumentRelationshipList();
        var parentList = new List<string>();

        return BuildDataModelTree(actionName, string.Empty, childList, parentList, includeChildren);
    }

    /// <summary>
    /// Walks the relationships depth-first. toChildList stops a relationship being followed twice
    /// on the child side, and toParentList plus the alias path in parentAlias stop parent cycles.
    /// </summary>
    private DataModelTreeNode BuildDataModelTree(string actionName, string parentAlias,
        FlowDocumentRelationshipList toChildList, ICollection<string> toParentList, bool includeChildren)
    {
        var node = new DataModelTreeNode { Name = actionName, Action = Actions[actionName] };
        const string delimiter = " || ";
        foreach (var relation in Relationships)
        {
            // Builds the alias path; for example, from Order with empty parentAlias and a parent
            // alias Customer, this gives " || Customer", which is passed on as the parent's own
            // parentAlias.
            var fullParentName = parentAlias + delimiter + relation.ParentAlias;
            // Children are followed only when requested. The recursion passes the current
            // parentAlias unchanged and turns children on for the whole subtree.
            if (includeChildren && relation.ParentActionName == actionName && !toChildList.Contains(relation))
            {
                toChildList.Add(relation);
                var child = BuildDataModelTree(relation.ChildActionName, parentAlias, toChildList, toParentList, true);
                child.Relationship = relation;
                child.Name = relation.ChildAlias;
                node.Children.Add(child);
                child.MemberType = MemberType.Complex;
            }
            else if (relation.ChildActionName == actionName && !toParentList.Contains(fullParentName) &&
                    !parentAlias.Contains(delimiter + relation.ParentAlias))
            {
                toParentList.Add(fullParentName);
                var parent = BuildDataModelTree(relation.ParentActionName, fullParentName, toChildList, toParentList,
                    includeChildren); // include children toggle here
                parent.Relationship = relation;
                parent.Name = relation.ParentAlias;
                node.Referenced.Add(parent);
                parent.MemberType = MemberType.Child;
            }
        }

        return node;
    }

    /// <summary>
    /// Without a caller transaction, a new one with the standard description is used. Observers are
    /// told once the modifier has added the relationship.
    /// </summary>
    public void AddRelationship(FlowDocumentItemRelationship relationship, FlowDocumentTransaction txn = null)
    {
        txn ??= new(Localizable.Strings.AddRelationship);
        var modifier = new DataModelModifier(this, txn);
        modifier.AddRelationship(relationship);
        modifier.NotifyObservers();
    }

    /// <summary>
    /// Returns the relationship that closes a cycle, or null when none does.
    /// </summary>
    public FlowDocumentItemRelationship FindCheckCircular(FlowDocumentItemRelationship startWith)
    {
        return FindCheckCircular(new[] { startWith }, null);
    }

    public FlowDocumentItemRelationship FindCheckCircular(IEnumerable<FlowDocumentItemRelationship> rels,
        FlowDocumentRelationshipList tempRelships = null)
    {
        // found and cleared are shared by every candidate, so work done for one candidate also
        // serves the later ones.
        var found = new Dictionary<string, string>();
        var cleared = new Dictionary<string, string>();
        return rels.FirstOrDefault(rel => IsCheckCircular(rel, found, cleared, tempRelships));
    }

    /// <summary>
    /// found holds the parent names on the current path and cleared holds parents proven to reach
    /// no cycle. For example, with A to B existing, checking B to A adds B to found, then follows
    /// A's outgoing A to B, whose child B is in found, so it returns true.
    /// </summary>
    private bool IsCheckCircular(FlowDocumentItemRelationship rel, Dictionary<string, string> found,
        Dictionary<string, string> cleared, FlowDocumentRelationshipList tempRelships)
    {
        // Self relationships never count as cycles, and an already cleared parent needs no second
        // visit.
        if (rel.ChildActionName == rel.ParentActionName || cleared.ContainsKey(rel.ParentActionName))
        {
            return false;
        }

        if (found.ContainsKey(rel.ChildActionName))
        {
            return true;
        }

        found.Add(rel.ParentActionName, rel.ParentActionName);
        // Pending relationships in tempRelships are searched before the stored ones, so candidates
        // not yet added still count toward a cycle.
        if (tempRelships?.GetAllForParentAction(rel.ChildActionName)
            .Any(item => IsCheckCircular(item, found, cleared, tempRelships)) == true)
        {
            return true;
        }

        if (Relationships.GetAllForParentAction(rel.ChildActionName).Any(item => IsCheckCircular(item, found, cleared, tempRelships)))
        {
            return true;
        }

        // Backtracks: the parent leaves the path and is marked cleared, so later searches stop at
        // it.
        found.Remove(rel.ParentActionName);
        cleared.Add(rel.ParentActionName, rel.ParentActionName);
        return false;
    }

    /// <summary>
    /// Hook for derived documents; the base needs no extra work on rename.
    /// </summary>
    protected virtual void HandleAdditionalRenameChanges(string newName, string oldName, FlowDocumentTransaction txn)
    {
    }

    /// <summary>
    /// Looks the element up by name in the action's outbound meta from GetMeta.
    /// </summary>
    public bool ElementExists(string actionName, string elementName)
    {
        var meta = GetMeta(actionName);
        return meta.Elements.Contains(elementName);
    }

    protected void RemoveRelationships(FlowDocumentTransaction txn, Func<FlowDocumentItemRelationship, bool> filter)
    {
        // The list is built before removal, because the transaction items and the foreign key
        // reset both need the relationships after they leave the collection.
        var toDelete = Relationships.Where(filter).ToList();
        txn.Items.AddRange(toDelete, TransactionActionType.Remove);
        TurnOffForeignKeys(toDelete, txn);
        Relationships.RemoveAll(filter.Invoke);
    }

    /// <summary>
    /// For each removed relationship whose child and parent still exist, the child's fields named
    /// as child elements lose their foreign key flag. If the parent is a built-in date or time
    /// dimension, the field is marked as creatable for that dimension.
    /// </summary>
    private void TurnOffForeignKeys(List<FlowDocumentItemRelationship> toDelete, FlowDocumentTransaction txn)
    {
        foreach (var rel in toDelete)
        {
            var change = false;
            if (Actions.Contains(rel.ChildActionName))
            {
                var action = Actions[rel.ChildActionName];
                // The snapshot is taken before any field changes, so it serves as the old value of
                // the Update item.
                var oldAction = action.CloneWithXmlSerialization();
                if (action.ItemData is DataModelItemDataEntityTable entityTable && Actions.Contains(rel.ParentActionName))
                {
                    var parent = Actions[rel.ParentActionName];
                    foreach (var dbField in entityTable.DbFields)
                    {
                        if (rel.Elements.All(o => o.ChildElement != dbField.Name))
                        {
                            continue;
                        }

                        dbField.IsForeignKey = false;
                        var itemData = parent.ItemData;
                        if (itemData is DataModelItemDataDateDimension)
                        {
                            dbField.IsCreateableDateDim = true;
                        }
                        else if (itemData is DataModelItemDataTimeDimension)
                        {
                            dbField.IsCreateableTimeDim = true;
                        }

                        change = true;
                    }

                    // Self relationships still have their fields changed, but no Update item is
                    // recorded for them.
                    if (change && !rel.IsSelfRelationship)
                    {
                        txn.Items.Add(action, TransactionActionType.Update, oldAction);
                    }
                }
            }
        }
    }

    public void InferRelationshipsFromNames()
    {
        var builder = new AutoRelationshipBuilder(this);
        var txn = new FlowDocumentTransaction { Description = Localizable.Strings.InferRelationships };
        var modifier = new DataModelModifier(this, txn);
        // Suggestions are made unique by their string form, and that same form is used to skip
        // relationships that already exist.
        var suggestions = builder.InferRelationshipsFromNames().DistinctBy(item => item.ToString());

        var existing = Relationships.ToDictionary(item => item.ToString(), item => item);
        var changed = false;
        foreach (var rel in suggestions.Where(rel => !existing.ContainsKey(rel.ToString())))
        {
            modifier.AddRelationship(rel);
            changed = true;
        }

        // Observers are told only when at least one relationship was added.
        if (changed)
        {
            modifier.NotifyObservers();
        }
    }

    /// <summary>
    /// Returns how many relationships were actually added after filtering and deduplication.
    /// </summary>
    public async Task<int> InferRelationshipsThroughGPT()
    {
        var retVal = await GetForeignKeyResponses();
        var fks = retVal;
        var txn = new FlowDocumentTransaction { Description = Localizable.Strings.InferRelationships };
        var modifier = new DataModelModifier(this, txn);
        return AddRelationships(fks, modifier);
    }

    private async Task<List<ForeignKeyResponse>> GetForeignKeyResponses()
    {
        var entities = CreateEntitiesForGPT().ToList();
        // With fewer than two entities no relationship is possible, so the server is not called.
        if (entities.Count <= 1)
        {
            return [];
        }

        var response = await JaldaLinContext.Client.Servers.CurrentAsync.InferRelationshipsThroughGPT(entities);

        return response;
    }

    private int AddRelationships(IEnumerable<ForeignKeyResponse> fks,
        DataModelModifier modifier)
    {
        // Existing relationships are compared by string form, as in InferRelationshipsFromNames.
        var exisitng = Relationships.Select(rel => rel.ToString())
            .ToList().ToHashSet();
        // Responses that fail CanCreateRelationship are dropped before any relationship is built
        // from them.
        var relationships = fks.Where(CanCreateRelationship)
            .Select(CreateRelationship)
            .Where(rel => !exisitng.Contains(rel.ToString()))
            .ToList();
        foreach (var relationship in relationships)
        {
            modifier.AddRelationship(relationship);
        }

        if (relationships.Any())
        {
            modifier.NotifyObservers();
        }

        return relationships.Count;
    }

    /// <summary>
    /// Sends only each entity's table name and each field's name and primary key flag; every
    /// entity's item data is cast to DataModelItemDataEntityTable.
    /// </summary>
    private IEnumerable<DataModelEntityAI> CreateEntitiesForGPT()
    {
        return Entities.Select(action => new DataModelEntityAI
        {
            Table = action.Name,
            Fields = ((DataModelItemDataEntityTable)action.ItemData).DbFields.Select(f => new FieldObject
            {
                Name = f.Name,
                isPk = f.IsPrimaryKey
            }).ToList()
        });
    }

    /// <summary>
    /// Accepts a suggested key only when the parent has primary keys, every parent key name exists
    /// in the child, the child field exists, and both fields have the same data type. Any
    /// exception, such as an unknown action or field, means rejection.
    /// </summary>
    private bool CanCreateRelationship(ForeignKeyResponse fk)
    {
        try
        {
            var parent = (DataModelItemDataEntityTable)Actions[fk.Parent].ItemData;
            var child = (DataModelItemDataEntityTable)Actions[fk.Child].ItemData;

            var parentPKs = GetPrimaryKeyFields(fk.Parent).ToList();

            if (parentPKs.Count == 0)
            {
                return false;
            }

            // PK is missing in child layout
            var pkFieldsPresentChildLayoutCheck =
                parentPKs.Select(f => f.Name).All(fieldName => child.DbFields.Any(field => field.Name == fieldName));

            if (!pkFieldsPresentChildLayoutCheck)
            {
                return false;
            }

            var childFieldPresentCheck = child.DbFields.Select(field => field.Name).Contains(fk.ChildField);

            if (!childFieldPresentCheck)
            {
                return false;
            }

            var parentFieldDataType = parent.DbLayout.Fields[fk.ParentField, true].DataType;
            var childFieldDataType = child.DbLayout.Fields[fk.ChildField, true].DataType;
            // Types do not match
            return parentFieldDataType == childFieldDataType;
        }
        catch (Exception)
        {
            // field does not exist in record layout
            return false;
        }
    }

    /// <summary>
    /// Builds a single-element relationship. For example, with parent Customer keyed by CustomerId
    /// and child Order holding a non-null, non-key CustomerId, it is mandatory and OneToMany.
    /// </summary>
    private FlowDocumentItemRelationship CreateRelationship(ForeignKeyResponse fk)
    {
        var primaryKeyfields = GetPrimaryKeyFields(fk.Parent).ToArray();
        var childLayout = ((DataModelItemDataEntityTable)Actions[fk.Child].ItemData).DbLayout;
        var rel = new FlowDocumentItemRelationship
        {
            ParentActionName = fk.Parent,
            ChildActionName = fk.Child,
        };
        rel.Elements.Add(new() { ParentElement = fk.ParentField, ChildElement = fk.ChildField });
        // Mandatory when every parent key field, found by name in the child layout as an IColumn,
        // disallows null.
        rel.IsMandatory =
            primaryKeyfields.Select(item => childLayout.Fields[item.Name, true]).OfType<IColumn>()
                .All(item => !item.AllowsNull);

        // OneToOne only when all those child columns are themselves primary keys; otherwise
        // OneToMany.
        rel.RelationshipType = primaryKeyfields.Select(item => childLayout.Fields[item.Name, true]).OfType<IColumn>()
            .All(item => item.IsPrimaryKey)
            ? RelationshipType.OneToOne
            : RelationshipType.OneToMany;
        return rel;
    }

    /// <summary>
    /// Gives the same answer as ElementExists.
    /// </summary>
    public bool ActionContainsElement(string actionName, string elementName)
    {
        var meta = GetMeta(actionName);
        return meta.Elements.Contains(elementName);
    }

    // Override used in VM doc
    public virtual bool DoParentAndChildObjectsExist(FlowDocumentItemRelationship rel)
    {
        // Both ends must exist as actions; a derived document can widen this.
        var result = Actions.Contains(rel.ChildActionName) && Actions.Contains(rel.ParentActionName);
        return result;
    }

    /// <summary>
    /// Relationship items are applied here, and every other item goes to the base document.
    /// </summary>
    protected override void ApplyItemChange(TransactionItem item)
    {
        if (item.Value is FlowDocumentItemRelationship)
        {
            PerformRelationshipAction(item);
        }
        else
        {
            base.ApplyItemChange(item);
        }
    }

    /// <summary>
    /// Remove matches by UniqueId and Update replaces the stored relationship; None and unlisted
    /// types change nothing.
    /// </summary>
    private void PerformRelationshipAction(TransactionItem item)
    {
        if (item.Value is not FlowDocumentItemRelationship rel)
        {
            return;
        }

        switch (item.ActionType)
        {
            case TransactionActionType.None:
                break;
            case TransactionActionType.Add:
                Relationships.Add(rel);
                break;
            case TransactionActionType.Remove:
                Relationships.Remove(rel.UniqueId);
                break;
            case TransactionActionType.Update:
                Relationships.Replace(rel);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Relationships and actions go to the overridable removal methods, and anything else to the
    /// base.
    /// </summary>
    protected override void RemoveItem(FlowDocumentTransaction transaction, TransactionItem item)
    {
        switch (item.Value)
        {
            case FlowDocumentItemRelationship rel:
                RemoveRelationship(transaction, rel);
                break;
            case FlowDocumentItemAction action:
                RemoveAction(transaction, action);
                break;
            default:
                base.RemoveItem(transaction, item);
                break;
        }
    }

    /// <summary>
    /// Does nothing in the base document; derived documents override it.
    /// </summary>
    public virtual void RemoveRelationship(FlowDocumentTransaction txn, FlowDocumentItemRelationship rel, bool deleteForeignKeys = true)
    {
    }

    /// <summary>
    /// The action is removed from every diagram view by name within the given transaction.
    /// </summary>
    public void RemoveFromAllViews(FlowDocumentTransaction txn, string actionName)
    {
        foreach (FlowDiagramView diagram in Views)
        {
            Views.RemoveFromView(txn, actionName, diagram.Name);
        }
    }

    /// <summary>
    /// Each new view starts at a scale of 1.
    /// </summary>
    public override FlowDiagramView CreateView(string name)
    {
        return new DataModelFlowDiagramInfo(name) { DocumentScale = 1f };
    }

    /// <summary>
    /// All removals go into one transaction, so they form a single undo step; each name is looked
    /// up with the Actions indexer.
    /// </summary>
    public void RemoveEntityNode(IEnumerable<string> actionNames)
    {
        var txn = new FlowDocumentTransaction
        {
            Description = Localizable.Strings.RemoveActionAndRerouteMaps
        };
        foreach (var actionName in actionNames)
        {
            var action = Actions[actionName];
            txn.Items.Add(action, TransactionActionType.Remove);
        }

        RemoveItems(txn);
    }

    public virtual FlowDocumentItemAction CreateActionForTable(DatabaseInfo dbInfo, Table table,
        (double X, double Y) point, bool useUpperCase = true)
    {
        // The action template is chosen from the table's shape; see SetActionTemplate.
        var action = SetActionTemplate(table);

        var itemData = (DataModelItemDataEntityTable)action.ItemData;

        // Without an explicit info, the model's info from GetDataModelDbInfo is used, which in the
        // base is the document's DbInfo object itself.
        var newDbInfo = dbInfo ?? GetDataModelDbInfo() ?? new(dbInfo);

        var layout = DbLayout(newDbInfo, table, useUpperCase);

        itemData.Layout = layout;
        itemData.DbInfo = newDbInfo;
        itemData.DataProviderType = newDbInfo.DataProvider;
        // This writes TableSchema onto the info object just assigned, which can be the document's
        // own DbInfo instance.
        itemData.DbInfo.TableSchema = table.Schema;
        itemData.Indexes.AddRange(table.Indexes);
        itemData.TableInfo = new(table);
        itemData.EntityName = table.EntityName;
        // The ADM layout is built under the new action's name so its cache entry matches the
        // created action.
        this.BuildADMLayout(CacheInfo, action.Name);
        return action;
    }

    // Called in VM so it should not be private
    public static DbLayout DbLayout(DatabaseInfo info, Table table, bool useUpperCase)
    {
        var layout = (DbLayout)new DbLayoutBuilder(info, table).BuildRecordLayout(useUpperCase: useUpperCase);
        return layout;
    }

    /// <summary>
    /// A table matching the built-in date dimension becomes DimDate, one matching the time
    /// dimension becomes DmTime, and anything else becomes DmTable; the date check runs first.
    /// </summary>
    private static FlowDocumentItemAction SetActionTemplate(Table table)
    {
        var action = new FlowDocumentItemAction("DmTable", table.Name.MakeValidName());

        if (IsDateTimeDimension(table, new DataModelItemDataDateDimension()))
        {
            action = new FlowDocumentItemAction("DimDate", table.Name.MakeValidName());
        }
        else if (IsDateTimeDimension(table, new DataModelItemDataTimeDimension()))
        {
            action = new FlowDocumentItemAction("DmTime", table.Name.MakeValidName());
        }


        return action;
    }

    /// <summary>
    /// Compares the table with a freshly built dimension's layout: every column must match some
    /// field on data type, name, primary key flag, nullability and database default.
    /// </summary>
    private static bool IsDateTimeDimension(Table table, DataModelItemDataBuiltInDimension dimension)
    {
        var fieldList = dimension.Layout.Fields.ToArray();

        // The early exit happens only when both the field count and the layout name differ;
        // otherwise column matching decides.
        if (fieldList.Length != table.Columns.Count && dimension.Layout.Name != table.Name)
        {
            return false;
        }

        var matchingFields = table.Columns.Where(col => fieldList.Any(field =>
            col.DataType == field.DataType && col.Name == field.Name && field.IsPrimaryKey == col.IsPrimaryKey
            && col.AllowsNull == field.AllowsNull && col.DBDefaultValue == field.DBDefaultValue));

        return matchingFields.Count() == table.Columns.Count;
    }

    /// <summary>
    /// DistinctBy keeps the first item per TableInfo, so ToDictionary, which uses the same key
    /// equality, never sees a duplicate key.
    /// </summary>
    private Dictionary<TableInfo, DataModelItemDataEntityTable> GetTablesInfosInModel()
    {
        return Actions.Select(item => item.ItemData).OfType<DataModelItemDataEntityTable>()
            .Where(item => item.TableInfo?.FullName != null).DistinctBy(item => item.TableInfo)
            .ToDictionary(item => item.TableInfo, item => item);
    }
   
    /// <summary>
    /// The base adds the relationship and records it directly; derived documents can override this.
    /// </summary>
    public virtual void AddRelationship(FlowDocumentTransaction txn, FlowDocumentItemRelationship rel, ForeignKeyCollisionInfo collision = null)
    {
        AddRelationshipWithoutSideEffects(txn, rel);
    }

    /// <summary>
    /// The relationship is added to the list and recorded as an Add item, with no changes to
    /// fields.
    /// </summary>
    private void AddRelationshipWithoutSideEffects(FlowDocumentTransaction txn, FlowDocumentItemRelationship rel)
    {
        Relationships.Add(rel);
        txn.Items.Add(rel, TransactionActionType.Add);
    }

    public Table BuildTable(string actionName)
    {
        return BuildTable(actionName, null);
    }

    /// <summary>
    /// Throws TransferException for an unknown action. Otherwise it chooses a layout and provider,
    /// builds from the layout, or from the outbound meta when there is no layout, and then adds
    /// indexes, provider conversion and both kinds of foreign keys.
    /// </summary>
    protected Table BuildTable(string actionName, string schemaName, bool usingCacheLayout = false, TableInfo tableInfo = null, bool noSpacesInColumnNames = true)
    {
        if (!Actions.TryGet(actionName, out var action))
        {
            throw new TransferException(string.Format(Localizable.Messages.ObjectP0NotFound.Text, actionName), actionName);
        }

        var cacheInfo = GetCacheInfo(actionName);
        var (layout, targetProvider) = GetTableLayoutAndTargetProvider(usingCacheLayout, cacheInfo);
            
        // A caller table info with a non-empty name wins; otherwise the action name and the given
        // schema are used.
        var buildTableInfo = tableInfo is null || string.IsNullOrEmpty(tableInfo.Name) ? new TableInfo(actionName, schemaName) : tableInfo;
        var result = layout is not null
            ? BuildTableFromLayout(noSpacesInColumnNames, action, layout, targetProvider, buildTableInfo)
            : BuildTableFromMeta(actionName, action, targetProvider, buildTableInfo);
        
        // Cached indexes are attached only when building from the cache layout.
        if (usingCacheLayout)
        {
            result.Indexes = cacheInfo.Indexes;
        }

        if (targetProvider is not null)
        {
            result.ChangeProvider(targetProvider);
        }


        result.ForeignKeys.AddRange(GetForeignKeys(actionName));
        result.ReferencingForeignKeys.AddRange(GetReferencingForeignKeys(actionName));
        return result;
    }

    private static Table BuildTableFromLayout(bool noSpacesInColumnNames, FlowDocumentItemAction action, BaseLayout layout,
        IDbProvider targetProvider, TableInfo buildTableInfo)
    {
        var result = LayoutTableCreater.CreateTable(layout, buildTableInfo, targetProvider, noSpacesInColumnNames);
        if (action.ItemData is DataModelItemDataEntityTable dataModelItemData)
        {
            result.DataModelEntityType = dataModelItemData.EntityType;
            result.DimensionType = dataModelItemData.DimensionType;
        }

        return result;
    }

    /// <summary>
    /// Entities with no outbound meta, or with collections anywhere in their meta tree, cannot
    /// become tables and throw TransferException.
    /// </summary>
    private static Table BuildTableFromMeta(string actionName, FlowDocumentItemAction action, IDbProvider targetProvider,
        TableInfo buildTableInfo)
    {
        var metaItem = action.OutboundMeta;
        if (metaItem is null)
        {
            throw new TransferException(string.Format(Localizable.Messages.EntityP0IsNotValidForThisDataModel.Text, actionName));
        }

        if (metaItem.HasCollectionDeep())
        {
            throw new TransferException(string.Format(Localizable.Messages.EntityP0ContainsCollections_VirtualModelDoesNotAllowEntitiesWithCollections.Text, actionName));
        }

        var result = metaItem.CreateTable(targetProvider, buildTableInfo, true);
        return result;
    }

    /// <summary>
    /// The cache layout pairs with the repository provider, and the virtual model layout pairs with
    /// the SelmerelDataWarehouse provider.
    /// </summary>
    private (BaseLayout, IDbProvider) GetTableLayoutAndTargetProvider(bool usingCacheLayout, VirtualDataModelEntityInfo cacheInfo)
    {
        var layout = usingCacheLayout
            ? cacheInfo.DbLayout
            : cacheInfo.VirtualModelLayout;

        // On a server the provider manager comes from the current tenant's instance, otherwise
        // from the client; either can be null, which leaves the provider null.
        var dbProviderManager = JaldaLinContext.IsServer
            ? JaldaLinContext.GetInstance(TenantContext.TenantName)?.DbProviders
            : JaldaLinContext.Client.DbProviders;

        var targetProvider = usingCacheLayout
            ? dbProviderManager?.GetRepositoryProvider()
            : dbProviderManager?.GetDbProvider(DataProviderType.SelmerelDataWarehouse);
        
        return (layout, targetProvider);
    }

    public Table BuildModelTable(string actionName)
    {
        if (!Actions.Contains(actionName))
        {
            throw new TransferException("Object " + actionName + " does not exist.");
        }

        var action = Actions[actionName];

        return BuildModelTable(action, DbInfo);
    }

    /// <summary>
    /// Builds from the item's own layout and table info rather than cache info, and copies its
    /// indexes onto the table.
    /// </summary>
    public Table BuildModelTable(FlowDocumentItemAction action, DatabaseInfo dbInfo)
    {
        var itemData = (DataModelItemDataEntityTable)action.ItemData;
        var layout = (DbLayout)itemData.Layout;
        var table = layout.CreateTable(new TableInfo(itemData.TableInfo));

        table.Database = dbInfo?.Database;

        foreach (var col in table.Columns)
        {
            col.DbDataTypeName = col.DbDataTypeName;
        }

        table.ForeignKeys.AddRange(GetForeignKeys(action.Name));
        table.ReferencingForeignKeys.AddRange(GetReferencingForeignKeys(action.Name));
        table.Indexes.AddRange(itemData.Indexes);
        
        // Each index is pointed at this table's name, schema and database. Unique constraints are
        // forced unique, and a primary key constraint's index names the table's key constraint,
        // with the last such index winning.
        foreach (var index in table.Indexes)
        {
            index.TableName = table.Name;
            index.Schema = index.TableSchema = table.Schema;
            index.TableDatabase = table.Database;

            if (index.IsUniqueConstraint)
            {
                index.IsUnique = true;
            }

            if (index.IsPrimaryKeyConstraint)
            {
                table.PrimaryKeyConstraintName = index.Name;
            }
        }

        return table;
    }

    /// <summary>
    /// Relationships where this action is the parent, excluding many-to-many and self
    /// relationships.
    /// </summary>
    private IEnumerable<ForeignKey> GetReferencingForeignKeys(string actionName)
    {
        return Relationships
            .Where(item => item.RelationshipType != RelationshipType.ManyToMany && item.ParentActionName == actionName &&
                           item.ChildActionName != actionName)
            .Select(relship => relship.BuildForeignKey(this));
    }

    /// <summary>
    /// Relationships where this action is the child, excluding many-to-many; self relationships are
    /// kept, so they appear only here and not among referencing keys.
    /// </summary>
    private IEnumerable<ForeignKey> GetForeignKeys(string actionName)
    {
        return Relationships.Where(item => item.RelationshipType != RelationshipType.ManyToMany && item.ChildActionName == actionName)
            .Select(relship => relship.BuildForeignKey(this));
    }

    /// <summary>
    /// Hook for the info used by CreateActionForTable; the base returns the document's DbInfo.
    /// </summary>
    protected virtual DatabaseInfo GetDataModelDbInfo()
    {
        return DbInfo;
    }

    /// <remarks>
    /// Called in VDM Doc so it should not be private.
    /// </remarks>
    public virtual TableInfo GetTableInfo(string actionName)
    {
        return new(actionName);
    }

    public override bool SupportsPreview(FlowDocumentItemAction action)
    {
        return true;
    }

    /// <summary>
    /// Throws TransferException when the element is missing from the action's outbound meta.
    /// </summary>
    public IMetaElement GetElement(string actionName, string elementName)
    {
        bool exists = GetMeta(actionName).Elements.Contains(elementName);
        if (!exists)
        {
            throw new TransferException(string.Format(Localizable.Messages.ElementP0NotFound.Text, elementName, actionName));
        }

        return GetMeta(actionName).Elements[elementName];
    }

    /// <summary>
    /// Maps a field to its database column through the entity's DbLayout; the action's item data
    /// must be an entity table.
    /// </summary>
    public string GetColumnName(string actionName, string fieldName)
    {
        var itemData = GetItemData(actionName);
        return itemData.DbLayout.GetDbField(fieldName).ColumnName;
    }

    public DataModelItemDataEntityTable GetItemData(string name)
    {
        return (DataModelItemDataEntityTable)Actions[name].ItemData;
    }

    protected DataModelItemDataEntityTable GetItemData(FlowDocumentItemAction action)
    {
        return (DataModelItemDataEntityTable)action.ItemData;
    }

    /// <summary>
    /// Finds the field in the entity's layout by name and id, then casts it to DbLayoutField.
    /// </summary>
    public DbLayoutField GetField(string actionName, string fieldName, Guid fieldId)
    {
        var itemData = GetItemData(actionName);
        return (DbLayoutField)itemData.Layout.GetField(fieldName, fieldId);
    }

    /// <summary>
    /// Assigns a unique name to the relationship that differentiates it from other relationships sharing the same related entities. 
    /// </summary>
    /// <param name="relationship"></param>
    public void AssignUniqueNames(IRelationship relationship)
    {
        AssignUniqueNames(relationship, Relationships);
    }
    /// <summary>
    /// Order matters: the parent alias is set first because the child alias check excludes it, and
    /// the constraint name is built from both aliases. Existing values are kept as the starting
    /// name, but each is still made unique.
    /// </summary>
    public static void AssignUniqueNames(IRelationship relationship, FlowDocumentRelationshipList relationships)
    {
        relationship.ParentAlias = GenerateParentAlias();
        relationship.ChildAlias = GenerateChildAlias();
        relationship.ConstraintName = GenerateConstraintName();
        return;

        string GenerateParentAlias()
        {
            // Without an alias, the parent name is singularized by Humanizer, so Customers becomes
            // Customer. Fewer than two lowercase letters turns the alias fully uppercase.
            var parentAlias = relationship.ParentAlias ?? (relationship.ParentObjectName.Singularize() ?? relationship.ParentObjectName).MakeValidName();
            if (parentAlias.Count(char.IsLower) < 2)
            {
                parentAlias = parentAlias.ToUpper();
            }

            // The alias must differ from other parent aliases already on the same child and from
            // the child's own name.
            var incoming = relationships.GetAllForChildAction(relationship.ChildObjectName).Select(og => og.ParentAlias).ToList();
            incoming.Add(relationship.ChildObjectName);
            return parentAlias.GetUniqueName(item => incoming.All(ogp => ogp != item));
        }

        string GenerateChildAlias()
        {
            // Without an alias, the child name is pluralized, so Order becomes Orders; the same
            // uppercase rule applies.
            var childAlias = relationship.ChildAlias ?? relationship.ChildObjectName.Pluralize().MakeValidName();
            if (childAlias.Count(char.IsLower) < 2)
            {
                childAlias = childAlias.ToUpper();
            }

            // The alias must differ from sibling child aliases under the same parent, the parent's
            // name and the new parent alias.
            var outgoing = relationships.GetAllForParentAction(relationship.ParentObjectName).Select(og => og.ChildAlias).ToList();
            outgoing.Add(relationship.ParentObjectName);
            outgoing.Add(relationship.ParentAlias);
            return childAlias.GetUniqueName(item => outgoing.All(icc => icc != item));
        }

        string GenerateConstraintName()
        {
            // The default follows FK_ParentAlias_ChildAlias, for example FK_Customer_Orders, and
            // must differ from every other relationship's constraint name.
            var constraintName = relationship.ConstraintName ?? "FK_" + relationship.ParentAlias + "_" +
                                 relationship.ChildAlias;
            return constraintName.GetUniqueName(item =>
                relationships.Where(rs => rs != relationship).All(rel => rel.ConstraintName != item));
        }
    }

    /// <inheritdoc />
    public bool ShowDateTimeRelationships { get; set; } = true;

    /// <summary>
    /// Empty marks an id not yet assigned; see UniqueId.
    /// </summary>
    private Guid _uniqueId = Guid.Empty;

    /// <summary>
    /// Created once per document and keyed by action name; the paste, remove and cache transaction
    /// paths above keep it in step with the actions.
    /// </summary>
    public VirtualDataModelCacheInfo CacheInfo { get; } = new();
}
