/*
 * Wraps one data model for the transfer layer. It holds the model document and the IDbDataModel
 * derived from it, and answers metadata and query requests against them. Most derived values are
 * built on first access and kept for the life of the instance: the entity member list, the cache
 * status table, the EDM model, the database-sameness flag and the meta object trees. Readers and
 * meta objects go through an AdmQueryCache sized from the host's configuration. Cache status
 * merges what the deployed virtual document configures with what the ADM server reports at
 * runtime, and GetCacheAction uses it to build an action over an entity's cache table.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.OData.Ado;
using Selmerel.Transfer.AdmServer;
using Selmerel.Transfer.Dataflow;
using Microsoft.OData.Edm;

namespace Selmerel.Transfer;

public class DataModelInfo 
    : NamedBase, IDataModelInfo, IQueryMetaProvider, INamed, IHasDataModelDocument
{
    private DataModelDocumentBase _modelDocument;
    /// <summary>
    /// Null until EntityCacheInfo first builds it; a null result from a missing document is not
    /// stored, so it is rebuilt on the next access.
    /// </summary>
    private Dictionary<string, EntityCacheInfo> _EntityCacheInfo;
    private EntityWithMemberList entityMembers;

    public DataModelInfo() { }

    /// <summary>
    /// The query cache is created here only when a host is given; CreateReader creates it later if
    /// it is still missing.
    /// </summary>
    public DataModelInfo(IServerComponentHost host)
    {
        Host = host;

        if (Host != null)
        {
            QueryCache = new(Host, this, Host.ConnectProperties.ConfigParameters.AdmConfigParameters.ModelQueryCacheCapacity);
        }
    }

    /// <summary>
    /// DataModel is set before ModelDocument here, so the ModelDocument setter keeps this model
    /// instead of extracting one from the document. A document is extracted only from a
    /// DbDataModel.
    /// </summary>
    public DataModelInfo(IServerComponentHost host, IDbDataModel model) : this(host)
    {
        DataModel = model;

        if (ModelDocument is null && model is Selmerel.DataModel.DbDataModel dbModel)
        {
            ModelDocument = dbModel.ExtractDataModelDocument();
        }
    }

    public DataModelInfo(IServerComponentHost host, DataModelDocumentBase document) : this(host)
    {
        ModelDocument = document;
    }

    public DataModelDocumentBase ModelDocument
    {
        get => _modelDocument;
        set
        {
            _modelDocument = value;

            // A model is derived only while none is set, so replacing the document later leaves
            // the earlier DataModel in place.
            if (DataModel is null && _modelDocument is not null)
            {
                DataModel = _modelDocument.ExtractDataModel();
            }
        }
    }

    public VirtualDataModelInfo DeployedInfo { get; set; }
    public string CurrentView => DeployedInfo.ViewName;
    /// <summary>
    /// An empty view name or "Main" yields every action name in the document; any other name yields
    /// the actions of the view with that name, or null when no view matches.
    /// </summary>
    public IEnumerable<string> ViewEntities
    {
        get
        {
            if (string.IsNullOrEmpty(CurrentView) || CurrentView == "Main")
            {
                return ModelDocument.Actions.Select(action => action.Name);
            }

            var view = ModelDocument.Views.FirstOrDefault(view => view.Name == CurrentView);

            return view?.Actions.Select(action => action.Name);
        }
    }

    /// <summary>
    /// Collects the parent alias of each relationship whose parent and child tables both belong to
    /// the current view, in relationship order. A parent joined to two in-view children appears
    /// twice.
    /// </summary>
    public IEnumerable<string> GetCurrentViewEntityAliases()
    {
        var names = new List<string>();

        foreach (DbRelationship rel in DataModel.Relationships)
        {
            if (RelationshipIsInView(rel))
            {
                names.Add(rel.ParentAlias);
            }
        }

        return names;
    }

    private bool RelationshipIsInView(DbRelationship relationship)
    {
        return ViewEntities.Contains(relationship.ParentTableName) && ViewEntities.Contains(relationship.ChildTableName);
    }

    [XmlIgnore]
    public EntityWithMemberList EntityMembers => entityMembers ??= new EntityWithMemberList(this.DataModel);

    /// <summary>
    /// Built once per instance. Runtime status comes from the ADM server metadata provider for the
    /// deployed model id, keyed by entity name, and each table info of the document yields one
    /// entry. User status is Active only when the virtual document's cache settings mark the entity
    /// IsActive, otherwise Disabled.
    /// </summary>
    [XmlIgnore]
    public Dictionary<string, EntityCacheInfo> EntityCacheInfo
    {
        get
        {
            if (_EntityCacheInfo is not null)
            {
                return _EntityCacheInfo;
            }

            var host = (AdmDbServer) Host.AdmDbServer;
            var provider = new AdmServerMetadataProvider(Host, host.DataModels);
            var runtimeCacheInfo = provider
                .GetCacheStatus(DeployedInfo.Id)
                .ToDictionary(item => item.Name, item => item);

            return _EntityCacheInfo = ModelDocument?.TableInfos.Select(item =>
            {
                var virtualCacheInfo = (ModelDocument as DataModelDocumentVirtual)?.CacheInfo;
                var entityCacheInfo = virtualCacheInfo?.Actions.GetValueOrDefault(item.Name);
                var userStatus = entityCacheInfo is { IsActive: true } ? CacheUserStatus.Active : CacheUserStatus.Disabled;

                // Entities the server reports nothing for get a fresh entry: Unavailable while the
                // model is stopped, Disabled otherwise.
                if (!runtimeCacheInfo.TryGetValue(item.Name, out var runtimeCacheItem))
                {
                    return new EntityCacheInfo
                    {
                        Name = item.Name,
                        UserStatus = userStatus,
                        SystemStatus = Status == VirtualDbStatus.Stopped ? CacheSystemStatus.Unavailable : CacheSystemStatus.Disabled
                    };
                }

                // Update cache info for deployed datamodel properties
                runtimeCacheItem.UserStatus = userStatus;
                runtimeCacheItem.CacheTableInfo = entityCacheInfo?.TableInfo;
                // A stopped model overrides the server's status with Unavailable; otherwise the
                // runtime status stands.
                runtimeCacheItem.SystemStatus = Status == VirtualDbStatus.Stopped ? CacheSystemStatus.Unavailable : runtimeCacheItem.SystemStatus;

                return runtimeCacheItem;
            }).ToDictionary(item => item.Name, item => item);
        }
    }

    [XmlIgnore]
    public IServerComponentHost Host { get; }

    public DateTime UpdateDtTm => DeployedInfo.UpdateDtTm;

    public ErrorInfo ErrorInfo { get; set; }

    public VirtualDbStatus Status { get; set; }

    public bool IsVirtualModel => ModelDocument is DataModelDocumentVirtual;
    
    [XmlIgnore]
    public IDbDataModel DataModel { get; private set; }

    private readonly ConcurrentDictionary<string, MetaObject> MetaObjects = new();
    private AdmQueryCache QueryCache;
    private readonly object _Locker = new ();

    IMetaObject IQueryMetaProvider.GetMetaObjectTree(string name)
    {
        return GetMetaObjectTree(name);
    }
    
    /// <summary>
    /// A one-segment path is taken as the entity name itself; longer paths start at the entity
    /// named by the first segment and follow member names through the private overload.
    /// </summary>
    public string GetEntityNameForPath(IReadOnlyList<string> path)
    {
        if (path.Count == 1)
        {
            return path[0];
        }

        var entity = EntityMembers[path[0]];
        return GetEntityNameForPath(path, entity, 1);
    }

    private bool? _AreAllDbinfoSameInstance;
    /// <summary>
    /// Cached after the first read; a non-virtual document counts as one instance, a virtual one is
    /// checked by AreAllDbInfosSame.
    /// </summary>
    public bool AreAllDbinfoSameInstance
    {
        get
        {
            if (_AreAllDbinfoSameInstance is not null)
            {
                return (bool)_AreAllDbinfoSameInstance;
            }

            if (ModelDocument is not DataModelDocumentVirtual)
            {
                _AreAllDbinfoSameInstance = true;
                return true;
            }

            _AreAllDbinfoSameInstance = AreAllDbInfosSame();
            return (bool)_AreAllDbinfoSameInstance;
        }
    }

    EdmModel _edmModel;

    [XmlIgnore]
    public EdmModel EdmModel => _edmModel ??= new EdmModelBuilder(ModelDocument, Name).Build();

    public IEnumerable<IMetaElement> GetPrimaryKeyFields(string actionName) 
        => ModelDocument.GetPrimaryKeyFields(actionName);

    public MetaObject CreateMetaObject(string aql) => QueryCache.CreateMetaObject(aql);
    
    /// <summary>
    /// An AqlQuery is passed on as is; any other argument is cast to string, so other types fail
    /// that cast.
    /// </summary>
    public IRecordReader CreateReader(object aql)
    {
        QueryCache ??= new AdmQueryCache(Host, this, Host.ConnectProperties.ConfigParameters.AdmConfigParameters.ModelQueryCacheCapacity);
        
        if (aql is not Parsers.Aql.AqlQuery query)
        {
            return QueryCache.CreateReader((string)aql);    
        }

        return QueryCache.CreateReader(query);
    }
    
    /// <summary>
    /// Walks one segment per call. Example: for path Order, Customer, Address the public overload
    /// resolves Order, this call finds member Customer at index 1 and recurses into its entity,
    /// then finds Address at index 2, which is last, and returns that member's entity name.
    /// </summary>
    private string GetEntityNameForPath(IReadOnlyList<string> path, EntityWithMembers entity, int startAt)
    {
        var member = entity.Members[path[startAt]];

        // Last exists in path, it is the entity name
        if (path.Count == startAt + 1)
        {                
            return member.EntityName;
        }

        return GetEntityNameForPath(path, member.Entity, startAt + 1);
    }

    /// <summary>
    /// Results are cached by name alone, so allowedEntities only shapes a tree the first time that
    /// name is built. The recursive calls re-enter the lock on the same thread.
    /// </summary>
    public MetaObject GetMetaObjectTree(string name, List<string> allowedEntities = null)
    {
        lock (_Locker)
        {
            if (MetaObjects.TryGetValue(name, out var result))
            {
                return result;
            }

            var action = GetSourceCloneForQuery(name);

            result = MetaObjectBuilder.Build(action.OutboundMeta, name, true);

            // Storing the tree before walking its members lets a cycle between entities return
            // this partly built object instead of recursing without end.
            MetaObjects[name] = result;

            if (!EntityMembers.Contains(name))
            {
                return result;
            }

            foreach (EntityMember member in EntityMembers[name].Members)
            {
                // The filter compares the member name, not the target entity name.
                if (allowedEntities is not null && !allowedEntities.Contains(member.Name))
                {
                    continue;
                }

                var nested = new MetaObject(GetMetaObjectTree(member.EntityName, allowedEntities), member.Name);
                // HasOne members become children; every other member type is added as a reference.
                if (member.MemberType == MemberType.HasOne)
                {
                    result.Children.Add(nested);
                }
                else
                {
                    result.Referenced.Add(nested);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// True only when there is at least one action, every action reads from a database source, the
    /// first DbInfo is not null, and every DbInfo reports the same database instance as that first
    /// one.
    /// </summary>
    private bool AreAllDbInfosSame()
    {
        if (ModelDocument.Actions.Count == 0)
        {
            return false;
        }

        if (ModelDocument.Actions.Any(item => item.ItemData is not DataflowItemDataSourceDatabase))
        {
            return false;
        }

        var dbInfo = ModelDocument.Actions
            .Select(item => item.ItemData)
            .OfType<DataflowItemDataSourceDatabase>()
            .Select(item => item.DbInfo)
            .FirstOrDefault();

        if (dbInfo is null)
        {
            return false;
        }

        if (ModelDocument.Actions
            .Select(item => item.ItemData)
            .OfType<DataflowItemDataSourceDatabase>()
            .Select(item => item.DbInfo)
            .All(
                item => dbInfo.IsDatabaseInstanceSame(item)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hands out the Clone() of the resolved action rather than the one stored in the document.
    /// </summary>
    public FlowDocumentItemAction GetSourceCloneForQuery(string actionName) => GetSourceAction(actionName).Clone();

    public IDbMetaObject GetSource(string actionName) => DataModel.MetaObjects[actionName];

    /// <summary>
    /// Entity table items are turned into a query action built for the data model entity; other
    /// actions are returned unchanged.
    /// </summary>
    private FlowDocumentItemAction GetSourceAction(string actionName)
    {
        var action = ModelDocument.Actions[actionName];
        
        return action.ItemData is not DataModelItemDataEntityTable 
            ? action 
            : AqlQueryActionInfo.BuildForDataModelEntity(action, null);
    }

    /// <summary>
    /// Returns null for a non-virtual model, a null name or a user-disabled cache, leaving the
    /// caller on the source. The dictionary indexer throws when the name has no entry.
    /// </summary>
    private FlowDocumentItemAction GetCacheAction(string actionName)
    {
        if (!IsVirtualModel || actionName == null)
        {
            return null;
        }

        var cacheInfo = EntityCacheInfo[actionName];

        if (cacheInfo is null)
        {
            return null;
        }

        if (cacheInfo.UserStatus == CacheUserStatus.Disabled)
        {
            return null;
        }
        
        switch (cacheInfo.SystemStatus)
        {
            case CacheSystemStatus.Unavailable:
                // Caching errors make the entity unreadable instead of falling back to the source.
                throw new TransferException(
                    string.Format(
                        Selmerel.Localization.Localizable.Messages.EntityP0IsNotAvailableForQuerying_ItHasCachingErrors.Text,
                        cacheInfo.Name));

            case CacheSystemStatus.Current:
            {
                var cachedAction = new FlowDocumentItemAction("DatabaseSource", actionName);
                var dataModelSource = (DataflowItemDataSourceDatabase)cachedAction.ItemData;

                var readerOptions = dataModelSource.DbLayout.ReaderOptions;
                
                // The cache database info is built from the deployed model's cache connection,
                // pointed at the cache table's name and schema, and set on both the source and its
                // reader options before the layout is rebuilt.
                readerOptions.DbInfo = dataModelSource.DbInfo = new DatabaseInfo(DeployedInfo.CacheDbInfo)
                {
                    TableName = cacheInfo.CacheTableInfo.Name,
                    TableSchema = cacheInfo.CacheTableInfo.Schema
                };

                dataModelSource.DbLayout.ReaderOptions.TableName = cacheInfo.CacheTableInfo.Name;
                dataModelSource.BuildLayout(null);

                return cachedAction;
            }
        }

        // Statuses other than Unavailable and Current fall through to null.
        return null;
    }
}
