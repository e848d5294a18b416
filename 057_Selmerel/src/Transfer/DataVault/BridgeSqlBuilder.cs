/*
 * Generates one SQL statement that loads new rows into a bridge table from a chosen link
 * (fromLink) and from the hubs and links connected to the bridge. Build makes a CTE holding a
 * cutoff timestamp taken from the bridge's latest snapshot. The CTE then gets an INSERT over all
 * bridge columns, whose SELECT starts from fromLink. Joins are added by walking the bridge's links
 * and deferring any link that shares no hub joined so far, which reorders the Links list. The
 * WHERE keeps link rows loaded after the cutoff that have no bridge row with the same primary key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;

namespace Selmerel.Transfer.DataVault;

internal sealed class BridgeSqlBuilder : BusinessVaultSqlBuilder
{
    /// <summary>
    /// Minutes subtracted from the latest bridge snapshot to form the load cutoff; with the default
    /// 2 and a latest snapshot of 10:00, rows loaded after 09:58 qualify.
    /// </summary>
    public int SnapshotGraceMinutes { get; set; } = 2;
    private IEnumerable<IDbMetaObject> Hubs { get; }
    /// <summary>
    /// Kept as a mutable list because join building moves links that cannot be joined yet to its
    /// end.
    /// </summary>
    private List<IDbMetaObject> Links { get; }
    private IDbMetaObject FromLink { get; }
    private IDbMetaObject Bridge { get; }    
    private string BridgeAlias => "brg";
    private string BridgeSnapshotAlias => $"{BridgeAlias}_{SnapshotAlias.ToLower()}";
    private string MaxSnapshotLessMinAlias => $"Max{SnapshotAlias}LessOneMin";
    private TableInfo BridgeTableInfo => new(Bridge.TableName, Bridge.TableSchema);    

    public BridgeSqlBuilder(DbDataModel dataModel, IDbMetaObject bridge, IDbMetaObject fromLink, DbProviderPushdownInfo pdInfo) : base(dataModel, pdInfo)
    {
        // Taken once at construction, not on each Build call.
        SnapshotDate = GetCurrentDate();
        Bridge = bridge;
        // Hubs are the bridge's Dimension neighbours and Links its Fact neighbours; together they
        // limit which objects the joins may reference.
        Hubs = Traverser.GetConnectedEntities(bridge, DataModelEntityType.Dimension).ToList();
        Links = Traverser.GetConnectedEntities(bridge, DataModelEntityType.Fact).ToList();
        FromLink = fromLink;
    }
    
    public SqlBase Build()
    {
        // The insert is appended to the CTE's statements, so the cutoff expression is defined
        // ahead of the SELECT that reads it.
        var cte = BuildCte();
        var insertStatement = BuildInsert();

        var fromTable = new TableInfo(FromLink.TableName, FromLink.TableSchema);
        var selectQuery = new SqlQuery(fromTable);

        // Joins grow outward from FromLink; this call also reorders Links.
        selectQuery.AddJoinRange(BuildOrReorderAndBuildAppropriateJoins());

        selectQuery.Select.SelectItems.AddRange(BuildSelect());
        selectQuery.Where = BuildWhere();
        
        insertStatement.Query = selectQuery;
        cte.Statements.Add(insertStatement);
        
        return cte;
    }
    
    private SqlWithCte BuildCte()
    {
        var cte = new SqlWithCte();
        
        var cteSelect = new SqlQuery(BridgeTableInfo);
        
        // MAX of the bridge snapshot column minus SnapshotGraceMinutes; on an empty bridge the MAX
        // is NULL, so the COALESCE below falls back to the start-date constant.
        SqlExpression snapshotDateLessOneMin = PdInfo.AddDate(new SqlSubquery(GetMax(GetSnapshotColumn())), 
            new SqlConstant(-1 * SnapshotGraceMinutes, DataType.Integer), TimeInterval.Minute);
        
        cteSelect.Select.AddColumn(PdInfo.BuildCoalesce(snapshotDateLessOneMin, GetStartDateConstant()), MaxSnapshotLessMinAlias);
        cte.Expressions.Add(GetCteExpression(cteSelect, BridgeSnapshotAlias));
        
        return cte;
    }
    
    private SqlInsert BuildInsert()
    {
        var insert = new SqlInsert(Bridge.TableName, Bridge.TableSchema);
        insert.AddSets(Bridge.Elements.Cast<IColumn>().Select(col => col.Name));
        if (insert.Table is SqlTable intoTable)
        {
            // SQL Server hints that keep the rows read from the bridge locked until the
            // transaction ends, so the NOT EXISTS check and the insert see the same rows under
            // concurrent loads.
            intoTable.AddHints("HOLDLOCK", "UPDLOCK");
        }
        return insert;
    }
    
    private IEnumerable<SqlSelectItem> BuildSelect() =>
        Bridge.Elements.Cast<IDbMetaElement>().Select<IDbMetaElement, SqlSelectItem>(column =>
        {
            // The Constant SCD column is filled with the snapshot date, not with a source value.
            if (column.ScdFieldType == ScdFieldType.Constant)
            {
                return new SqlSelectItemExpression(GetSnapshotDate(false), SnapshotAlias);
            }

            // Every other bridge column must map to a key on a hub, link or satellite; otherwise
            // the build stops with an error naming the column and the bridge.
            var sourceObject = GetCorrespondingObject(Bridge, (IColumn)column,
                DataModelEntityType.DvHub | DataModelEntityType.DvLink | DataModelEntityType.DvSatellite);

            if (sourceObject == null)
            {
                throw new InvalidOperationException(string.Format(Localizable.Messages
                    .CannotFindCorrespondingObjectForColumnP0InP1.Text, column.Name, Bridge.Name));
            }

            return new SqlSelectItemColumn(GetCorrespondingKey(Bridge, sourceObject, column).Name,
                sourceObject.TableName);
        }
        );
    
    private SqlWhere BuildWhere()
    {
        // Builds "(SELECT cutoff FROM cte) < FromLink load timestamp", so only link rows loaded
        // after the grace-adjusted latest snapshot pass.
        SqlExpression CompareDtsWithNewSnapshot(IDbMetaObject link)
        {
            var maxSnapshotQuery = new SqlQuery { From = { Table = new SqlTableForCte(BridgeSnapshotAlias) } };
            maxSnapshotQuery.Select.AddColumn(MaxSnapshotLessMinAlias);
            
            return new SqlBinaryOperator(new SqlSubquery(maxSnapshotQuery), GetLoadDtsColumn(link),
                SqlBinaryOperatorType.LessThan);
        }

        var where = new SqlWhere();
        // NOT EXISTS over the bridge, correlated on each primary key column, skips source rows
        // already present in the bridge.
        var exists = new SqlExists() {IsNot = true};
        
        var sql = new SqlQuery(BridgeTableInfo);
        sql.Select.AddColumn(new SqlSelectItemExpression(new SqlConstant(1, DataType.Integer)));
        
        Bridge.Elements
            .Cast<IDbMetaElement>()
            .Where(col => col.IsPrimaryKey)
            .Select(bridgeColumn =>
            {
                // Left unqualified so it resolves to the bridge table inside the subquery; the
                // right side is qualified with the source table name and so refers to the outer
                // query.
                var fromColumn = new SqlColumn(bridgeColumn.ColumnName);
                var sourceObject = GetCorrespondingObject(Bridge, (IColumn)bridgeColumn,
                    DataModelEntityType.DvHub | DataModelEntityType.DvLink | DataModelEntityType.DvSatellite);
            
                if (sourceObject == null)
                {
                    throw new InvalidOperationException(string.Format(Localizable.Messages
                        .CannotFindCorrespondingObjectForColumnP0InP1.Text, bridgeColumn.Name, Bridge.Name));
                }
            
                var toColumn = new SqlColumn(GetCorrespondingKey(Bridge, sourceObject, bridgeColumn).Name,
                    sourceObject.TableName);
                return (SqlExpression) new SqlBinaryOperator(fromColumn, toColumn);
            })
            .ForEach(condition => sql.Where.AddExpression(condition));
        where.AddExpression(CompareDtsWithNewSnapshot(FromLink));
        
        exists.ExistsQuery = sql;
        where.AddExpression(exists);

        return where;
    }

    private IEnumerable<SqlJoinBase> BuildOrReorderAndBuildAppropriateJoins()
    {
        var joins = new List<SqlJoinBase>();
        var joinedAlready = new List<IDbMetaObject>();
        var linkJoinRetryCount = new Dictionary<IDbMetaObject, int>();
        
        void UpdateRetryCount(IDbMetaObject link)
        {
            linkJoinRetryCount.TryAdd(link, 0);
            linkJoinRetryCount[link]++;
        }

        // A single link may be deferred at most Links.Count - 1 times; with three links, its third
        // deferral throws.
        var maxRetry = Links.Count - 1;
        var index = 0;
        
        while (index < Links.Count)
        {
            var link = Links[index];
            var sqlJoins = BuildAppropriateJoins(link, joinedAlready);

            // Null means the link shares no hub joined so far; index stays put because moving the
            // link to the end shifts the next link into this slot.
            if (sqlJoins == null)
            {
                SendToEndOfLinks(link);
                UpdateRetryCount(link);
                
                if (linkJoinRetryCount[link] > maxRetry)
                {
                    throw new InvalidOperationException(string.Format(Localizable.Messages.CannotFindJoinsForLinkP0.Text, link.Name));
                }
                
                continue;
            }
        
            joins.AddRange(sqlJoins);
            index++;
        }
        
        return joins;
    }
    
    private void SendToEndOfLinks(IDbMetaObject link)
    {
        Links.Remove(link);
        Links.Add(link);
    }

    private IEnumerable<SqlJoinBase> BuildAppropriateJoins(IDbMetaObject link, List<IDbMetaObject> joinedAlready)
    {
        var joins = new List<SqlJoinBase>();

        void AddHubJoin(IDbMetaObject hub)
        {
            joins.Add(BuildJoin(hub, new[] { link }));
            joinedAlready.Add(hub);
        }

        // Only hubs connected to both this link and the bridge are joined.
        var hubs = FilterOutRedundantObjects(Traverser.GetConnectedEntities(link, DataModelEntityType.Dimension))
            .ToList();

        // FromLink is already the FROM table, so it needs no join of its own; each of its hubs is
        // joined on FromLink's key columns.
        if (link == FromLink)
        {
            hubs.ForEach(AddHubJoin);
            return joins;
        }

        // Other links join on hubs already present, then bring in their remaining hubs keyed on
        // themselves: if FromLink L1 has hubs A and B and link L2 has hubs B and C, L1 adds A and
        // B, then L2 joins on B and adds C.
        var joinable = hubs.Where(joinedAlready.Contains).ToList();
        if (!joinable.Any()) return null;
        
        joins.Add(BuildJoin(link, joinable));
        hubs.Where(hub => !joinedAlready.Contains(hub)).ForEach(AddHubJoin);
        
        return joins;
    }

    private SqlJoinBase BuildJoin(IDbMetaObject joinObject, IEnumerable<IDbMetaObject> keyObjects)
    {
        var simpleJoin = new SqlJoinSimple
        {
            JoinType = SqlJoinType.Inner,
            JoinTable = new SqlTable(joinObject.TableName, joinObject.TableSchema)
        };

        simpleJoin.JoinKeys.AddRange(keyObjects.Select(hub => BuildJoinKey(joinObject, hub)));

        return simpleJoin;
    }

    private SqlJoinKey BuildJoinKey(IDbMetaObject joinObject, IDbMetaObject keyObject)
    {
        var isUnsortedLink = joinObject.EntityType == DataModelEntityType.Dimension;

        // When the joined object is a hub the roles swap, so the key is always the hub's primary
        // key matched to the corresponding column on the link.
        if (isUnsortedLink)
        {
            (keyObject, joinObject) = (joinObject, keyObject);
        }
        
        var keyObjectKey = (IDbMetaElement) GetPrimaryKey(keyObject);
        var joinObjectColumn = GetCorrespondingKey(keyObject, joinObject, keyObjectKey);

        return new SqlJoinKey(
            new SqlColumn(joinObjectColumn.Name, joinObject.TableName),
            new SqlColumn(keyObjectKey.ColumnName, keyObject.TableName));
    }
    
    private IEnumerable<IDbMetaObject> FilterOutRedundantObjects(IEnumerable<IDbMetaObject> objects)
    {
        // The bridge's own hubs and links; objects outside this set are dropped.
        var bridgeRawVaultReferences = Hubs.Concat(Links);

        return objects.Where(obj => bridgeRawVaultReferences.Contains(obj));
    }

    /// <summary>
    /// First throws when the object has no primary key column.
    /// </summary>
    private static IColumn GetPrimaryKey(IDbMetaObject metaObject)
        => GetPrimaryKeys(metaObject).First(c => c.IsPrimaryKey);
}
