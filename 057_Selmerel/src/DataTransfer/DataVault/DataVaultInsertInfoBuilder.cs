/*
 * Builds the per-entity insert descriptions (DvEntityInsertInfos) for loading a Data Vault entity
 * and the entities attached to it. An instance is bound to one main entity. Build asks the load
 * orchestrator for the attached entities and builds each one's business-key fields from its
 * inbound layout. It also adds the relationships the entity shares with the main entity, split
 * into raw vault and business vault lists. BuildRecursively runs one builder per attached
 * Dependent or RawVault entity and merges their results, or builds key-only infos when there is no
 * such entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.DataVault;

public class DataVaultInsertInfoBuilder
{
    private IDbDataModel DataModel { get; }
    private IDbMetaObject Entity   { get; }
    
    private IRelationshipList Relationships => DataModel.Relationships;
    
    /// <summary>
    /// Re-queried on every access rather than cached; every per-entity relationship list is
    /// intersected with this set.
    /// </summary>
    private IEnumerable<IRelationship> EntityRelationships => Relationships.GetAllForAction(Entity.Name);
    
    /// <summary>
    /// Build adds to this without clearing it, so a second Build call keeps the earlier entries and
    /// skips keys already present.
    /// </summary>
    private DvEntityInsertInfos InsertInfos { get; }
    
    private DataVaultLoadOrchestrator LoadOrchestrator { get; }
    
    /// <summary>
    /// Built once for the main entity; only the per-relationship BuildInsertInfo reads it, to pick
    /// aliased key fields.
    /// </summary>
    private DbLayout EntityLayout { get; }

    public DataVaultInsertInfoBuilder(IDbDataModel dataModel, string entityName)
    {
        ArgumentNullException.ThrowIfNull(dataModel);
        DataModel = dataModel;

        ArgumentNullException.ThrowIfNull(entityName);
        Entity    = DataModel.MetaObjects[entityName];

        InsertInfos       = new DvEntityInsertInfos(DataModel);
        LoadOrchestrator  = new DataVaultLoadOrchestrator(DataModel);
        EntityLayout      = new DataVaultInboundMetaBuilder2(DataModel, entityName).Build();
    }
    
    public static DvEntityInsertInfos BuildRecursively(IDbDataModel dataModel, string entityName)
    {
        var orchestrator                = new DataVaultLoadOrchestrator(dataModel);
        var rawVaultDependentEntityTypes = new List<DataModelEntityType>
        {
            DataModelEntityType.Dependent,
            DataModelEntityType.RawVault
        };

        // Materialized because it is enumerated twice below.
        var entitiesToLoad = orchestrator.GetAttachedEntities(dataModel.MetaObjects[entityName]).ToList();

        var infos = new DvEntityInsertInfos(dataModel);

        var rawVaultDependentEntitiesToLoad = entitiesToLoad
            .Where(entity => rawVaultDependentEntityTypes.Contains(entity.EntityType))
            .ToList();

        // With no Dependent or RawVault entity attached, each attached entity gets a key-only info
        // with no relationships.
        if (rawVaultDependentEntitiesToLoad.Count == 0)
        {
            var insertInfosToBuild = entitiesToLoad.Select(entity => BuildInsertInfoForIsolatedEntity(entity, dataModel));
            AddOrMergeInsertInfos(insertInfosToBuild);

            return infos;
        }

        foreach (var rawVaultDependentEntity in rawVaultDependentEntitiesToLoad)
        {
            var builder = new DataVaultInsertInfoBuilder(dataModel, rawVaultDependentEntity.Name);
            // Each entity gets its own builder, so relationships are intersected with that
            // entity's relationships, not the requested entity's; its infos are merged in reverse
            // enumeration order.
            var insertInfosToBuild = builder.Build().Infos.Values.Reverse();
            AddOrMergeInsertInfos(insertInfosToBuild);
        }

        return infos;

        void AddOrMergeInsertInfos(IEnumerable<DvEntityInsertInfo> insertInfos)
        {
            foreach (var insertInfo in insertInfos)
                AddOrMergeInsertInfo(infos, insertInfo);
        }
    }

    private static void AddOrMergeInsertInfo(DvEntityInsertInfos infos, DvEntityInsertInfo insertInfo)
    {
        // When no entry exists under the entity name, the whole info is added under its alias or
        // name.
        if (!infos.Infos.TryGetValue(insertInfo.EntityName, out var existInfo))
        {
            TryAdd(infos, insertInfo);
            return;
        }

        //we want to check if any BK value already exists in infos, and add new ones if needed
        var existingBusinessKeys = existInfo.BusinessKeys.Select(key => key.Name).ToList();
        foreach (var bkInfo in insertInfo.BusinessKeys)
        {
            if (!existingBusinessKeys.Contains(bkInfo.Name))
            {
                existInfo.BusinessKeys.Add(bkInfo);
            }
        }
        
        //we check if any relationship value already exists in infos, and add new ones if needed
        foreach (var relationship in insertInfo.RawVaultRelationships)
        {
            // Contains uses the relationship's equality, so a relationship that comes from two
            // builders is kept once.
            if (!existInfo.RawVaultRelationships.Contains(relationship))
            {
                existInfo.RawVaultRelationships.Add(relationship);
            }
        }

        foreach (var relationship in insertInfo.BusinessVaultRelationships)
        {
            if (!existInfo.BusinessVaultRelationships.Contains(relationship))
            {
                existInfo.BusinessVaultRelationships.Add(relationship);
            }
        }
    }
    
    private static void TryAdd(DvEntityInsertInfos infos, DvEntityInsertInfo insertInfo)
    {
        // Keyed by alias when one is set, so one entity reached through two parent aliases gives
        // two entries; TryAdd never overwrites, so the first info for a key wins.
        infos.Infos.TryAdd(insertInfo.EntityAlias ?? insertInfo.EntityName, insertInfo);
    }

    public DvEntityInsertInfos Build()
    {
        // Reverse orchestrator order decides which info wins when keys collide in TryAdd.
        var entitiesToLoad = LoadOrchestrator.GetAttachedEntities(Entity)
            .Reverse()
            .ToList();

        foreach (var insertInfos in entitiesToLoad.Select(BuildInsertInfo))
        {
            foreach (var insertInfo in insertInfos)
            {
                TryAdd(InsertInfos, insertInfo);
            }
        }

        return InsertInfos;
    }

    private IEnumerable<DvEntityInsertInfo> BuildInsertInfo(IDbMetaObject currentEntity)
    {
        // Checked first, so the system-type branch only sees entities that fail IsDependent.
        if (IsDependent(currentEntity))
        {
            return new[] { BuildInsertInfoForDependent(currentEntity) };
        }

        if (DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes().Contains(currentEntity.EntityType))
        {
            return new[] { BuildInsertInfoForBusinessVaultEntities(currentEntity) };
        }

        var relationships = GetRelationshipsWithMainEntity(currentEntity).ToList();

        // One info per relationship shared with the main entity. For example, two shared
        // relationships with parent aliases A and B give two infos, keyed A and B; no shared
        // relationship gives no info.
        return relationships.Select(relationship => BuildInsertInfo(currentEntity, relationship));
    }

    private DvEntityInsertInfo BuildInsertInfoForBusinessVaultEntities(IDbMetaObject currentEntity)
    {
        var insertInfo = new DvEntityInsertInfo(currentEntity, DataModel.DbInfo);
        // Uses all of the main entity's relationships, not only those touching currentEntity; each
        // is cast to DbRelationship.
        foreach (var relationship in EntityRelationships)
        {
            AddRelationship(insertInfo, (DbRelationship)relationship);
        }
        var businessKeyFields = GetBusinessKeyFields(currentEntity);
        insertInfo.BusinessKeys.AddRange(businessKeyFields);

        return insertInfo;
    }

    private void AddRelationship( DvEntityInsertInfo info, DbRelationship relationship)
    {
        var rawVaultTables = DataModelItemDataEntityTable.GetRawVaultEntityTypes();

        var dependent          = DataModel.MetaObjects[relationship.ParentObjectName];
        var relatedMetaObject  = DataModel.MetaObjects[relationship.ChildObjectName];

        // parent must in RawVault in order to insert into Raw Vault table at the same store time
        // child must also in RawVault in order to insert
        var loadIntoRawVault = rawVaultTables.Contains(dependent.EntityType)
                               && rawVaultTables.Contains(relatedMetaObject.EntityType); 

        // Each relationship lands in exactly one list, the raw vault one only when both ends have
        // raw vault types.
        if (loadIntoRawVault)
        {
            info.RawVaultRelationships.Add(relationship);
        }
        else
        {
            info.BusinessVaultRelationships.Add(relationship);
        }
    }

    private DvEntityInsertInfo BuildInsertInfoForDependent(IDbMetaObject currentEntity)
    {
        var relationships = GetRelationshipsWithMainEntity(currentEntity).ToList();

        var insertInfo = new DvEntityInsertInfo(currentEntity, DataModel.DbInfo);
        // Add relationships to the insert info
        foreach (var relationship in relationships)
        {
            AddRelationship(insertInfo, relationship);
        }

        var businessKeyFields = GetBusinessKeyFields(currentEntity);
        insertInfo.BusinessKeys.AddRange(businessKeyFields);

        return insertInfo;
    }

    private DvEntityInsertInfo BuildInsertInfo(IDbMetaObject currentEntity, DbRelationship relationship)
    {
        var businessKeyFields = GetBusinessKeyFields(currentEntity);

        // For a dependent main entity, another entity's keys come from the main layout: fields
        // whose RelatedScdFieldName equals one of its key names and whose ParentAlias matches this
        // relationship. For example, key Id referenced under aliases A and B gives only the A
        // field for relationship A.
        if (IsDependent(Entity) && !Equals(currentEntity, Entity))
        {
            var selectedBussinessKeyFields = EntityLayout.Fields.Cast<DbLayoutField>()
                .Where(field => businessKeyFields
                    .Any(businessKey => businessKey.Name == field.RelatedScdFieldName))
                .ToList();
            businessKeyFields = selectedBussinessKeyFields.Where(f => f.ParentAlias == relationship.ParentAlias);
        }
        
        var insertInfo = new DvEntityInsertInfo(currentEntity, DataModel.DbInfo);
        AddRelationship(insertInfo, relationship);

        // The alias becomes the dictionary key in TryAdd, which keeps infos for the same entity
        // reached through different parents apart.
        insertInfo.EntityAlias = relationship.ParentAlias;
        insertInfo.BusinessKeys.AddRange(businessKeyFields);

        return insertInfo;        
    }

    public static DvEntityInsertInfo BuildInsertInfoForIsolatedEntity(IDbMetaObject currentEntity, IDbDataModel dataModel)
    {
        var insertInfo     = new DvEntityInsertInfo(currentEntity, dataModel.DbInfo);
        // No relationships are added here; the info carries only business keys.
        var businessKeyFields = GetBusinessKeyFields(currentEntity, dataModel);

        insertInfo.BusinessKeys.AddRange(businessKeyFields);
        return insertInfo;
    }

    private IEnumerable<DbLayoutField> GetBusinessKeyFields(INamed currentEntity)
    {
        return GetBusinessKeyFields(currentEntity, DataModel);
    }

    private static IEnumerable<DbLayoutField> GetBusinessKeyFields(INamed currentEntity, IDbDataModel dataModel)
    {
        // A fresh layout is built on every call, so each key lookup rebuilds the entity's inbound
        // layout.
        var metaBuilder = new DataVaultInboundMetaBuilder2(dataModel, currentEntity.Name);

        return GetBusinessKeyFields(metaBuilder);
    }

    private static IEnumerable<DbLayoutField> GetBusinessKeyFields(IDbLayoutBuilder metaBuilder)
    {
        var layout = metaBuilder.Build();

        // Only PrimaryKey fields count as business keys; the filter runs lazily, but the layout is
        // already built.
        var businessKeyFields =
            layout.Fields.Cast<DbLayoutField>()
                .Where(field => field.ScdFieldType == ScdFieldType.PrimaryKey);

        return businessKeyFields;
    }
    
    private IEnumerable<DbRelationship> GetRelationshipsWithMainEntity(IDbMetaObject currentEntity)
    {
        var relationships = Relationships.GetAllForAction(currentEntity.Name);

        // Keeps the relationships present in both lists, namely those linking currentEntity with
        // the main entity; Intersect also drops duplicates.
        return EntityRelationships.Intersect(relationships).Cast<DbRelationship>();
    }

    private static bool IsDependent(IDbMetaObject entity)
    {
        var rawVaultTables = DataModelItemDataEntityTable.GetRawVaultEntityTypes();
        
        // Bridge is excluded even when it is a raw vault type, so it goes through the other
        // branches of BuildInsertInfo.
        return rawVaultTables.Contains(entity.EntityType) && entity.EntityType != DataModelEntityType.Bridge;
    }
}
