/*
 * Prepares and generates the SQL for one Data Vault load that runs through a temporary staging
 * table. SetupTempTable builds the inbound layout, and SetupEntityInsertInfos builds per-entity
 * insert infos from the main entity and points them all at that temp table. Only after that can
 * BuildInsertToDvTableCommands, GetInfo and the business-vault builders use EntityInsertInfos,
 * which stays null until then. AddBusinessVaultLoadCommands appends point-in-time, bridge,
 * status-tracking and effectivity satellite loads to a pushdown info when insert infos of those
 * types exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataVault;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.DataVault;

internal class DataVaultLoader
{
    /// <summary>
    /// Uses the original table's name when original db info is set, otherwise the load's entity
    /// name; the constructor reads this to build the inbound meta.
    /// </summary>
    public string MainEntityName => DataVault.OriginalDbInfo?.TableInfo.Name ?? DataVault.EntityName;
    
    private DataflowItemDataDvLoad DataVault { get; }

    private IDbDataModel DataModel { get; }

    private DataVaultInboundMetaBuilder2 InboundMetaBuilder { get; }

    private DataModelTraverser<IDbMetaObject> Traverser { get; }
    
    public string TempTableName { get; set; } = "TempTableDVLoad";

    public string TempTableSchema { get; init; }

    public DvEntityInsertInfos EntityInsertInfos;
    
    public DataVaultLoader(DataflowItemDataDvLoad dataVault)
    {
        DataVault = dataVault ?? throw new ArgumentNullException(nameof(dataVault));
        
        // The model behind the original db info wins over the load's own model; every builder in
        // this class shares this choice.
        DataModel = DataVault.OriginalDbInfo?.GetModelInfo()?.DataModel ?? DataVault.DataModel;
        InboundMetaBuilder = new DataVaultInboundMetaBuilder2(DataModel, MainEntityName);
        Traverser = new DataModelTraverser<IDbMetaObject>(DataModel);
    }

    public DbLayout SetupTempTable()
    {
        var dbInfo = DataVault.DbInfo;
        var inboundLayout = InboundMetaBuilder.Build();
        var tableInfo = new TableInfo(TempTableName, TempTableSchema);
        
        // Every inbound column is made nullable and non-key and converted for the target provider
        // against the temp table, so the staging table carries no primary key or not-null rule.
        inboundLayout.Fields.Cast<IColumn>().ForEach(f =>
        {
            f.AllowsNull = true;
            f.IsPrimaryKey = false;
            dbInfo.GetProvider().ChangeProvider(f, tableInfo);
        });

        DataVault.Layout = inboundLayout;
        inboundLayout.DbInfo = dbInfo;

        return inboundLayout;
    }

    public void SetupEntityInsertInfos(DbLayout tempTableLayout)
    {
        // Rebuilds the infos from the main entity on each call, replacing any earlier set.
        EntityInsertInfos = DataVaultInsertInfoBuilder.BuildRecursively(DataModel, MainEntityName);
        SetTempTableInfos(EntityInsertInfos, tempTableLayout);
    }

    /// <summary>
    /// All infos share one layout, temp table name and schema, so every insert reads from the same
    /// staging table.
    /// </summary>
    public void SetTempTableInfos(DvEntityInsertInfos insertInfos, DbLayout tempTableLayout)
    {
        insertInfos.Infos.Values.ForEach(info => SetTempTableInfo(info, tempTableLayout));
    }

    private void SetTempTableInfo(DvEntityInsertInfo info, DbLayout tempTableLayout)
    {
        info.TempTableLayout = tempTableLayout;
        info.TempTableName = TempTableName;
        info.TempTableSchema = TempTableSchema;
    }

    public IEnumerable<SqlCommandWithDescription> BuildInsertToDvTableCommands()
    {
        // Inserts follow the reverse of the dictionary's enumeration order and skip system entity
        // types; the sequence is lazy, so commands are built anew on each enumeration.
        return EntityInsertInfos.Infos.Values
            .Reverse()
            .Where(item => !DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes()
                .Contains(item.Entity.EntityType))
            .Select(item => BuildInsertCommand(EntityInsertInfos, item));
    }

    /// <summary>
    /// Looks up by dictionary key first, then scans for an info whose EntityName matches; returns
    /// null when nothing matches or infos were never set up.
    /// </summary>
    public DvEntityInsertInfo GetInfo(string entityName)
    {
        if (EntityInsertInfos == null)
        {
            return null;
        }

        if (EntityInsertInfos.Infos.TryGetValue(entityName, out var info))
        {
            return info;
        }

        return EntityInsertInfos.Infos.Where(info => info.Value.EntityName == entityName)
            .Select(info => info.Value)
            .FirstOrDefault();
    }

    public void AddBusinessVaultLoadCommands(PushdownExecutionInfo destPdInfo)
    {
        var pdInfo = destPdInfo.DbInfo.GetProvider().PushdownInfo;

        // Without provider pushdown info, no business-vault commands are added.
        if (pdInfo == null) { return; }

        // Statements are appended in this fixed order: point-in-time, bridges, status-tracking
        // satellites, effectivity satellites.
        if (IsEntityLoadNeeded(DataModelEntityType.PointInTime))
        {
            destPdInfo.DmlStatements.Add(BuildPointInTimeLoadCommands(pdInfo));
        }

        if (IsEntityLoadNeeded(DataModelEntityType.Bridge))
        {
            destPdInfo.DmlStatements.AddRange(BuildBridgeLoadCommands(pdInfo));
        }

        if (IsEntityLoadNeeded(DataModelEntityType.StatusTrackingSatellite))
        {
            destPdInfo.DmlStatements.AddRange(BuildStatusSatLoadCommands(pdInfo));
        }

        if (IsEntityLoadNeeded(DataModelEntityType.EffectivitySatellite))
        {
            destPdInfo.DmlStatements.AddRange(BuildEffectivitySatelliteLoadCommands(pdInfo));
        }
    }

    public bool IsEntityLoadNeeded(DataModelEntityType entityType)
    {
        return GetEntityInfoFromInsertInfo(entityType) != null;
    }

    private DvEntityInsertInfo GetEntityInfoFromInsertInfo(DataModelEntityType entityType)
    {
        // With no match, FirstOrDefault yields a default pair whose Value is null, so the result
        // is null both then and when infos were never set up.
        return EntityInsertInfos?.Infos.FirstOrDefault(item => item.Value.Entity.EntityType == entityType).Value;
    }

    private IEnumerable<DvEntityInsertInfo> GetEntitiesInfoFromInsertInfo(DataModelEntityType entityType)
    {
        // Yields null, not an empty sequence, when infos were never set up.
        return EntityInsertInfos?.Infos.Where(item => item.Value.Entity.EntityType == entityType)
            .Select(item => item.Value);
    }

    public SqlCommandWithDescription BuildPointInTimeLoadCommands(DbProviderPushdownInfo pdInfo)
    {
        var dataModel = (DbDataModel)DataModel;

        var pitInfo = GetEntityInfoFromInsertInfo(DataModelEntityType.PointInTime);
        var pit = pitInfo?.Entity;
        // Fails at once when no point-in-time info exists or it carries no raw vault
        // relationships.
        var pitRelationships = pitInfo?.RawVaultRelationships ??
                               throw new InvalidOperationException();

        // Picks the point-in-time table's one hub or link parent; SingleOrDefault throws if there
        // are two.
        var pitParentName = pitRelationships.SingleOrDefault(rel =>
        {
            var type = dataModel.MetaObjects[rel.ParentObjectName].EntityType;

            return type is DataModelEntityType.DvHub or DataModelEntityType.DvLink;
        })?.ParentObjectName;

        // The parent must itself be among the insert infos, or the load stops with a localized
        // message.
        var pitParent = EntityInsertInfos?.Infos.FirstOrDefault(item => item.Value.Entity.Name == pitParentName)
            .Value?.Entity;

        if (pitParent == null || pit == null)
        {
            throw new TransferException(
                string.Format(Localizable.Messages.PitLoadEntitiesMissing.Text));
        }

        var parent = DataModel.MetaObjects[MainEntityName];

        // Point-in-time loads are only built when the main entity is a satellite.
        if (parent.EntityType != DataModelEntityType.DvSatellite)
        {
            throw new InvalidOperationException(string.Format(Localizable.Messages.GotEntityP0WhereASatelliteWasExpected.Text, parent.Name));
        }

        var pitSql = new PointInTimeSqlBuilder(dataModel, pitParent, parent, pit, pdInfo);

        return new SqlCommandWithDescription(pitSql.Build(),
            string.Format(Localizable.Strings.LoadingPointInTimeTableP0, pit.TableName));
    }

    public IEnumerable<SqlCommandWithDescription> BuildBridgeLoadCommands(DbProviderPushdownInfo pdInfo)
    {
        var bridges = GetEntitiesInfoFromInsertInfo(DataModelEntityType.Bridge);

        var dataModel = (DbDataModel)DataModel;

        var entity = dataModel.MetaObjects[MainEntityName];

        // Uses the main entity when it is a link, otherwise the first link the traverser finds
        // connected to it.
        var link = entity.EntityType != DataModelEntityType.DvLink
            ? Traverser.GetConnectedEntities(entity, DataModelEntityType.DvLink).FirstOrDefault()
            : dataModel.MetaObjects[MainEntityName];

        if (link == null)
        {
            throw new InvalidOperationException(string.Format(Localizable.Messages.CannotFindLinkForEntityP0.Text, entity.Name));
        }

        var commands = new List<SqlCommandWithDescription>();

        // Builds one command per bridge, each against the same link; when bridges is null, nothing
        // is added.
        bridges?.Select(bridge => bridge.Entity)
            .ForEach(entity =>
            {
                var bridgeSql = new BridgeSqlBuilder(dataModel, entity, link, pdInfo);

                commands.Add(new SqlCommandWithDescription(bridgeSql.Build(),
                    string.Format(Localizable.Strings.LoadingBridgeTableP0, entity.TableName)));
            });

        return commands;
    }

    public IEnumerable<SqlCommandWithDescription> BuildEffectivitySatelliteLoadCommands(DbProviderPushdownInfo pdInfo)
    {
        var entities = GetEntitiesInfoFromInsertInfo(DataModelEntityType.EffectivitySatellite);
        
        var commands = new List<SqlCommandWithDescription>();
        
        entities.ForEach(entity =>
        {
            var esSql = new EffectivitySatelliteSqlBuilder((DbDataModel)DataModel, entity, pdInfo);
            // Adds every command the builder returns for each effectivity satellite, whereas
            // status satellites get exactly one command each.
            commands.AddRange(esSql.Build());
        });

        return commands;
    }

    public IEnumerable<SqlCommandWithDescription> BuildStatusSatLoadCommands(DbProviderPushdownInfo pdInfo)
    {
        var entities = GetEntitiesInfoFromInsertInfo(DataModelEntityType.StatusTrackingSatellite);
        
        var commands = new List<SqlCommandWithDescription>();
        
        entities.ForEach(entity =>
        {
            var statSatSql = new StatusSatelliteSqlBuilder((DbDataModel)DataModel, entity, pdInfo);

            commands.Add(new SqlCommandWithDescription(statSatSql.Build(),
                string.Format(Localizable.Strings.LoadingStatusSatTableP0, entity.Entity.TableName)));
        });

        return commands;
    }

    internal static SqlCommandWithDescription BuildInsertCommand(DvEntityInsertInfos infos, DvEntityInsertInfo insertInfo)
    {
        // Delegates to DvTempTableEltHelper, which receives the whole info set along with the
        // single entity info.
        return new DvTempTableEltHelper(infos, insertInfo).Build();
    }
}
