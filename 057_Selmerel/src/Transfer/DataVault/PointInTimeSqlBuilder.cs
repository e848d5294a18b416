/*
 * Generates one SQL batch that refreshes a Data Vault point-in-time (PIT) table. A chain of CTEs
 * builds a day-by-day series of snapshot dates. A load CTE then finds, for each hub key and
 * snapshot, the latest load date of every parent satellite, and a MERGE writes those rows into the
 * PIT table. Build fixes the order: tally CTEs first, then the pit_load CTE that joins the tally,
 * then the MERGE that reads pit_load. Column aliases go through a per-instance cache, so names
 * chosen in the load CTE reappear unchanged in the MERGE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.Core.Versioning.Git;

namespace Selmerel.Transfer.DataVault
{
    /// <inheritdoc />
    internal sealed class PointInTimeSqlBuilder : BusinessVaultSqlBuilder
    {
        /// <summary>
        /// Name of the final date-series CTE; BuildTallyJoin joins it by this name and the load CTE
        /// selects its snapshot column from it, so both must match the declaration.
        /// </summary>
        private const string TallyTableCteAlias = "tally";
        /// <summary>
        /// Name of the load CTE; the MERGE source and the right side of every merge key refer to it
        /// by this name.
        /// </summary>
        private const string PitLoadTableAlias = "pit_load";
        /// <summary>
        /// Column alias given to the coalesced last load date in the pit_last_load_date CTE and
        /// read back by the date-series query.
        /// </summary>
        private const string PitLastLoadDateColumnAlias = "last_load_date";
        /// <summary>
        /// Number of days that GetCurrentDate adds to the base current date.
        /// </summary>
        private const int AddDays = 1;
        /// <summary>
        /// The hub whose keys drive every PIT row; its table is the FROM source of both the load
        /// CTE and the last-load-date query.
        /// </summary>
        private IDbMetaObject Hub { get; }
        private IDbMetaObject Pit { get; }
        /// <summary>
        /// All satellites that are parents of the PIT; each contributes a left join, a MAX
        /// load-date column and any multi-active key columns.
        /// </summary>
        private IEnumerable<IDbMetaObject> Satellites { get; }
        /// <summary>
        /// Satellite whose PIT load-date column decides where the date series resumes; only
        /// BuildPitLastLoadDate uses it.
        /// </summary>
        private IDbMetaObject LoadingSatellite { get; }
        private TableInfo HubTable => new TableInfo(Hub.TableName, Hub.TableSchema);
        /// <summary>
        /// Cache from a per-column key to its generated alias, so repeated requests within one
        /// builder return the identical string.
        /// </summary>
        private readonly Dictionary<string, string> _aliasStore = new();

        public PointInTimeSqlBuilder(DbDataModel dataModel, IDbMetaObject hub, IDbMetaObject satellite,
            IDbMetaObject pit, DbProviderPushdownInfo pdInfo, DateTime? startDate = null)
            : base(dataModel, pdInfo, startDate)
        {
            Pit = pit;
            Hub = hub;
            LoadingSatellite = satellite;
            // ToList fixes the satellite set, so the many later enumerations see the same entities
            // in the same order without repeating the traversal.
            Satellites = Traverser.GetParentEntities(pit, DataModelEntityType.DvSatellite).ToList();
            // GetCurrentDate resolves to the override below, so the snapshot date is one day after
            // the base current date.
            SnapshotDate = GetCurrentDate();
        }

        /// <summary>Builds the SQL associated with updating PointInTime Table</summary>
        /// <returns>The generated SQL for PointInTime Table.</returns>
        public SqlBase Build()
        {
            // The WITH clause from BuildTallyTableCte is the container. The load CTE is appended
            // after the tally CTEs it joins, and the MERGE is the statement that consumes them.
            // Reordering would reference CTEs before they are defined.
            var sqlCtEs = BuildTallyTableCte();
            sqlCtEs.Expressions.Add(BuildPointInTimeLoadCte());
            sqlCtEs.Statements.Add(BuildMergeQuery());
            return sqlCtEs;
        }

        /// <summary>
        /// Builds a Merge Query used for updating Point in Table
        /// </summary>
        /// <returns>a Merge Query</returns>
        private SqlBase BuildMergeQuery()
        {
            // MergeKeys starts empty and is filled from the PIT primary keys; the MERGE reads the
            // pit_load CTE as its source.
            var mergeStatement = new SqlMergeWithSourceTable
            {
                TargetTable = new SqlTable(Pit.TableName, Pit.TableSchema),
                SourceTable = new SqlTableForCte(PitLoadTableAlias),
                MergeKeys = { }
            };

            mergeStatement.MergeKeys.AddRange(GetMergeJoinKeys());

            var whenMatchedAction = new SqlWhenMatched();
            var updateEntity = BuildUpdateForMerge();
            // The update's table is cleared because inside a MERGE the matched action applies to
            // the merge target already set above.
            updateEntity.Table = null;
            whenMatchedAction.ActionDml.Add(updateEntity);
            mergeStatement.WhenMatchedActions.Add(whenMatchedAction);

            // A second action with NotFoundInTarget models WHEN NOT MATCHED: keys present in
            // pit_load but absent from the PIT are inserted.
            var whenNotMatched = new SqlWhenMatched { FoundType = FoundType.NotFoundInTarget };
            var insertEntity = BuildInsertForMerge();
            // Query and Table are cleared so the insert is emitted as a column and value list tied
            // to the merge target, not as a standalone INSERT with its own source.
            insertEntity.Query = null;
            insertEntity.Table = null;
            whenNotMatched.ActionDml.Add(insertEntity);
            mergeStatement.WhenMatchedActions.Add(whenNotMatched);

            // SQL Server table hints: UPDLOCK with HOLDLOCK keeps the touched key ranges locked
            // from the match check through the insert, so concurrent runs cannot both insert the
            // same PIT row.
            mergeStatement.TargetTable.AddHints("HOLDLOCK", "UPDLOCK");
            mergeStatement.Comment = new SqlComment(
                string.Format(Localizable.Strings.MergePointInTimeTableP0, Pit.TableName),
                SqlCommentStyle.TwoDashes);
            return mergeStatement;
        }

        /// <summary>
        /// Gets Join Keys for Merge Query
        /// </summary>
        /// <returns>an enumerable of SqlJoinKey</returns>
        private IEnumerable<SqlJoinKey> GetMergeJoinKeys()
        {
            // Each PIT primary key becomes one ON condition. MatchColumn maps the PIT hash key to
            // the hub hash key and the snapshot key to the snapshot column, both qualified by
            // pit_load on the right side.
            var pks = GetPrimaryKeys(Pit);

            foreach (var key in pks)
            {
                var sqlColumn = MatchColumn(key, Pit.TableName).Column;
                // The left side is forced to the PIT table name so it refers to the merge target.
                sqlColumn.TableAlias = Pit.TableName;

                yield return new SqlJoinKey
                {
                    Left = sqlColumn,
                    Right = MatchColumn(key, PitLoadTableAlias).Value as SqlColumn,
                };
            }
        }

        /// <summary>
        /// Builds Sql Insert for Merge Query
        /// </summary>
        /// <returns>an Sql Insert</returns>
        private SqlInsert BuildInsertForMerge()
        {
            var insert = new SqlInsert { IsMergeInsert = true };
            // Values are unqualified because they name merge-source columns. The insert supplies
            // every PIT key plus the multi-active and satellite load-date columns, while the
            // update refreshes only the latter two.
            insert.ColumnValues.AddRange(BuildPrimaryColumns(false));
            insert.ColumnValues.AddRange(BuildMultiActiveColumns());
            insert.ColumnValues.AddRange(GetSqlColumnValueFromSatellites(false));
            return insert;
        }

        /// <summary>
        /// Builds Multi Active Columns
        /// </summary>
        /// <returns>an enumerable of SqlColumnValues</returns>
        private IEnumerable<SqlColumnValue> BuildMultiActiveColumns()
        {
            // For each satellite's multi-active key, MatchColumn takes its MultiActiveKeys branch.
            // It pairs the column with a value column named by the cached multi-active alias, the
            // same alias the load CTE gave that column.
            IEnumerable<SqlColumnValue> BuildForSatellite(IDbMetaObject sat)
                => GetMultiActiveKeys(sat.Elements)
                    .Select(col => MatchColumn(col, GetMultiActiveAlias(sat, col.Name)));

            return Satellites.SelectMany(BuildForSatellite);
        }

        /// <summary>
        /// Gets Sql ColumnValue from Satellites
        /// </summary>
        /// <param name="includeAlias">should alias be included.</param>
        /// <returns>an enumerable of SqlColumnValues</returns>
        private IEnumerable<SqlColumnValue> GetSqlColumnValueFromSatellites(bool includeAlias = true)
        {
            // One pair per satellite: the PIT column that stores that satellite's load date, set
            // from the pit_load column holding the MAX of the satellite's load date.
            return Satellites.Select(satellite =>
            {
                var ldtsColumn = GetPitLdtsColumn(satellite, includeAlias);
                var pitLoadLdtsAlias = GetLoadDtsAlias(satellite);
                // With includeAlias false, neither side is qualified by a table name.
                return new SqlColumnValue(ldtsColumn, new SqlColumn(pitLoadLdtsAlias, includeAlias ? PitLoadTableAlias : null));
            });
        }

        /// <summary>
        /// Builds Sql Update for Merge Query
        /// </summary>
        /// <returns>an Sql Update</returns>
        private SqlUpdate BuildUpdateForMerge()
        {
            var update = new SqlUpdate
                { Table = new SqlTable { Name = Pit.TableName, Schema = Pit.TableSchema }};

            // No key columns are set, because the keys form the MERGE join condition and matched
            // rows already agree on them.
            update.ColumnValues.AddRange(BuildMultiActiveColumns());
            update.ColumnValues.AddRange(GetSqlColumnValueFromSatellites(false));

            return update;
        }

        /// <summary>
        /// Builds a Cte Expression for point in time load
        /// </summary>
        /// <returns>a Cte Expression</returns>
        private CteExpression BuildPointInTimeLoadCte()
        {
            // select point in time primary keys
            var query = new SqlQuery(HubTable);
            
            // Select list in order: hub key columns other than the load date, one MAX load date
            // per satellite, each satellite's multi-active columns under their cached alias, then
            // the snapshot date from the tally CTE.
            var columns = GetNonLdtsPrimaryColumns(Hub)
                .Select(col => new SqlSelectItemColumn(col.Name, HubTable.Name))
                .Concat(BuildSatelliteMaxSelect())
                .Concat(Satellites.SelectMany(sat =>
                    GetMultiActiveColumns(sat)
                        .Select(col => new SqlSelectItemColumn(col, GetMultiActiveAlias(sat, col.Name)))))
                .Append(GetSnapshotSelectColumn(TallyTableCteAlias));

            AddColumnsToSelect(columns, query);

            // An inner join to the tally gives one row per hub key for each snapshot on or after
            // the hub load day. A left join per satellite follows.
            BuildTallyAndSatelliteJoin().ForEach(query.AddJoin);

            IEnumerable<SqlSelectItem> BuildSatelliteMaxSelect()
            {
                // Add selection for loaddts
                return Satellites.Select(satellite =>
                {
                    var tableName = satellite.TableName;
                    // MAX over satellite rows joined up to the snapshot gives the latest satellite
                    // load date known at that snapshot. A hub with no such satellite rows gets
                    // NULL through the left join.
                    var fieldName = GetLoadDtsField(satellite.Elements);

                    var sqlColumn = new SqlColumn { Name = fieldName.Name, TableAlias = tableName };

                    return new SqlSelectItemExpression
                    {
                        Expression = GetMax(sqlColumn),
                        Alias = GetLoadDtsAlias(satellite)
                    };
                });
            }

            // add group bys
            var columnsToAddInGroupBys =
                GetNonLdtsPrimaryColumns(Hub, Hub.TableName)
                    .Concat(Satellites.SelectMany(sat => GetMultiActiveColumns(sat)))
                    .Append(GetSnapshotColumn());

            // Grouping by hub keys, multi-active columns and snapshot gives one row per key and
            // snapshot, which the MAX aggregates collapse. Every non-aggregated select column must
            // appear here.
            columnsToAddInGroupBys.ForEach(query.GroupBy.Columns.Add);

            query.Comment = new SqlComment(Localizable.Strings.CreatePointInTimeLoadCte);

            // Wrapped as the pit_load CTE that the MERGE reads as its source.
            return GetCteExpression(query, PitLoadTableAlias);
        }

        /// <summary>
        /// Gets Alias For MultiActive
        /// </summary>
        /// <param name="satellite">an Entity</param>
        /// <param name="columnName">a column name</param>
        /// <returns>an alias as string</returns>
        private string GetMultiActiveAlias(IDbMetaObject satellite, string columnName)
            => GetAlias(satellite, columnName, satellite.TableSchema + satellite.TableName + columnName + "MultiActive");

        /// <summary>
        /// The load-date alias is cached per satellite table name plus suffix and takes the form
        /// schema_table_suffix.
        /// </summary>
        private string GetLoadDtsAlias(IDbMetaObject satellite)
            => GetAlias(satellite, LoadedDateSuffix, satellite.TableName + LoadedDateSuffix);
        
        /// <summary>
        /// Gets Alias For a column 
        /// </summary>
        /// <remarks>
        /// This method caches the alias for each column so that the alias is same for the same column .
        /// This allows us to use the same index for a column with n number of pit when we merge it to pit. 
        /// </remarks>
        /// <param name="satellite">an Entity</param>
        /// <param name="suffix">a suffix</param>
        /// <param name="forTableName">a column name</param>
        /// <returns>an alias as string</returns>
        private string GetAlias(IDbMetaObject satellite, string suffix, string forTableName)
        {
            // The cache key differs from the returned alias. For schema dv, table sat_a and column
            // code, the multi-active key is "dvsat_acodeMultiActive" and the alias
            // "dv_sat_a_code". A later call with the same key returns that stored alias.
            var hasAlias = _aliasStore.TryGetValue(forTableName, out var alias);

            if (hasAlias) return alias!;

            alias = $@"{satellite.TableSchema}_{satellite.TableName}_{suffix}";

            _aliasStore[forTableName] = alias;

            return alias;
        }

        /// <summary>
        /// Builds Primary Columns
        /// </summary>
        /// <returns>an enumerable of SqlColumnValues</returns>
        private IEnumerable<SqlColumnValue> BuildPrimaryColumns(bool includeAlias = true) =>
            GetPrimaryKeys(Pit).Select(col => MatchColumn(col, includeAlias ? PitLoadTableAlias : null));

        /// <summary>
        /// Adds AddDays through the provider's date function, so the arithmetic follows the target
        /// dialect; a base date of day D becomes D + 1.
        /// </summary>
        public override SqlExpression GetCurrentDate()
        {
            var baseCurrentDate = base.GetCurrentDate();
            return PdInfo.AddDate(baseCurrentDate, new SqlConstant(AddDays), TimeInterval.Day);
        }

        private SqlColumn GetPitLdtsColumn(IDbMetaObject satellite, bool includeAlias = true)
        {
            if (satellite is null || satellite.EntityType != DataModelEntityType.DvSatellite)
            {
                throw new InvalidArgumentException(Localizable.Messages.OnlySatellitesCanBeUsed.Text, nameof(satellite));
            }

            // GetCorrespondingKey finds the PIT column linked to this satellite's load-date
            // element. That PIT column's name is returned.
            var loadDtsField = GetLoadDtsField(satellite.Elements);
            var correspondingColumn = GetCorrespondingKey(satellite, Pit, (IDbMetaElement)loadDtsField);
            return new SqlColumn(correspondingColumn.Name, includeAlias ? Pit.TableName : null);
        }
        
        /// <summary>
        /// Matches a column from Bk Table to a column of Pit.
        /// </summary>
        /// <param name="column">An Ibk in bk table</param>
        /// <param name="alias">alias to use</param>
        /// <returns>a Sql Column Value</returns>
        private SqlColumnValue MatchColumn(IColumn column, string? alias = null)
        {
            // The first arm is tested before the field type, so the PIT hash key maps to the hub's
            // hash column whatever its SCD type. Multi-active keys get a value column named by the
            // alias argument itself, and all other columns keep their own name under that alias.
            return column.ScdFieldType switch
            {
                _ when column.Name == GetPrimaryHashKey(Pit.Elements).Name =>
                    new SqlColumnValue(column.Name, GetPrimaryHashColumn(Hub, alias)),
                ScdFieldType.Snapshot =>
                    new SqlColumnValue(column.Name, GetSnapshotColumn(alias)),
                ScdFieldType.MultiActiveKeys =>
                    new SqlColumnValue(column.Name, new SqlColumn(alias)),
                _ =>
                    new SqlColumnValue(column.Name, new SqlColumn(column.Name, alias))
            };
        }

        /// <summary>
        /// Creates a Cte Expression for PitLast Load Date
        /// </summary>
        /// <returns>a Sql Query</returns>
        private SqlQuery BuildPitLastLoadDate()
        {
            SqlSelectItem BuildSelect()
            {
                // COALESCE picks where the series starts: the latest load date the PIT already
                // holds for the loading satellite, else the earliest hub load date, else the
                // start-date constant. The result is cast to a date, so an empty PIT over hubs
                // first loaded on day D starts at D.
                var pitMaxColumn = GetMax(GetPitLdtsColumn(LoadingSatellite));
                var maxLoadHub = GetMin(GetLoadDtsColumn(Hub, null));
                var coalesceExpression = PdInfo.BuildCoalesce([pitMaxColumn, maxLoadHub, GetStartDateConstant()]);
                return new SqlSelectItemExpression(CastDateTimeToDate(coalesceExpression),
                    PitLastLoadDateColumnAlias);
            }

            SqlJoinBase BuildJoin()
            {
                // The left join on hash keys keeps every hub row, so the PIT MAX is NULL when no
                // PIT rows match and the COALESCE falls through.
                return new SqlJoinSimple
                {
                    JoinTable = new SqlTable(Pit.TableName, Pit.TableSchema),
                    JoinType = SqlJoinType.LeftOuter,
                    JoinKeys = {
                        new(GetPrimaryHashColumn(Hub, Hub.TableName), GetPrimaryHashColumn(Pit, Pit.TableName)),
                    }
                };
            }

            // There is no GROUP BY, so the aggregates reduce the query to the single row that the
            // date-series query pairs with each number.
            var query = new SqlQuery(HubTable);
            query.AddSelectColumn(BuildSelect());
            query.AddJoin(BuildJoin());
            query.Comment = new SqlComment(Localizable.Strings.CreatePitLastLoadDateTableCte);
            return query;
        }

        /// <summary>
        /// Builds Tally and Satellite Join
        /// </summary>
        /// <returns>an enumerable of SqlJoinBase</returns>
        private IEnumerable<SqlJoinBase> BuildTallyAndSatelliteJoin()
        {
            // The tally join comes first because every satellite join compares against the
            // snapshot column it provides.
            SqlJoinBase[] joins = {BuildTallyJoin()};
            joins = [..joins, ..Satellites.Select(BuildSatelliteJoin)];
            return joins;
        }

        /// <summary>
        /// Builds Satellite join
        /// </summary>
        /// <returns>a Sql Join</returns>
        private SqlJoinBase BuildSatelliteJoin(IDbMetaObject satellite)
        {
            // Left outer join with two conditions: same hash key, and satellite load day on or
            // before the snapshot. Only versions already loaded at each snapshot can reach the
            // MAX.
            return new SqlJoinSimple
            {
                JoinTable = new SqlTable(satellite.TableName, satellite.TableSchema),
                JoinType = SqlJoinType.LeftOuter,
                JoinKeys =
                {
                    new SqlJoinKey(
                        GetPrimaryHashColumn(Hub, Hub.TableName),
                        GetPrimaryHashColumn(satellite, satellite.TableName)),
                    GetLessThanSnapshotJoinKey(satellite)
                }
            };
        }

        /// <summary>
        /// Builds Tally join
        /// </summary>
        /// <returns>a Tally join</returns>
        private SqlJoinBase BuildTallyJoin()
        {
            // The inner join drops snapshots before the hub row's load day, so no PIT row predates
            // its hub key.
            var joinTally = new SqlJoinSimple
            {
                JoinTable = new SqlTableForCte(TallyTableCteAlias) { IsStaging = true },
                JoinType = SqlJoinType.Inner,
                JoinKeys = { GetLessThanSnapshotJoinKey(Hub) }
            };
            return joinTally;
        }

        /// <summary>
        /// Gets Less Than Snapshot Join Keys
        /// </summary>
        /// <param name="entity">an entity</param>
        /// <returns>a SqlJoinKey</returns>
        private SqlJoinKey GetLessThanSnapshotJoinKey(IDbMetaObject entity)
        {
            // The load timestamp is cast to a date first, so a row loaded at any time during the
            // snapshot day counts as on or before it.
            return new SqlJoinKey
            {
                Left = CastDateTimeToDate(GetLoadDtsColumn(entity, null)),
                Right = GetSnapshotColumn(),
                JoinOperator = SqlBinaryOperatorType.LessThanOrEqual
            };
        }

        /// <summary>
        /// Builds a Tally Table with Cte
        /// </summary>
        /// <returns>a Sql Query Tally Table</returns>
        private SqlWithCte BuildTallyTableCte()
        {
            var tallyTableCteSql = new SqlWithCte();

            CteExpression BuildRowNumberExpression()
            {
                // num_tally(N) numbers the rows of e16 with ROW_NUMBER ordered by (SELECT NULL),
                // giving 1, 2, 3 and so on without sorting on a real column.
                var innerQueryNumberTable = new SqlQuery
                {
                    From = { Table = new SqlTableForCte("e16") }
                };

                var orderBy = new SqlOrderBy();
                orderBy.AddColumn(new SqlOrderByColumn(new SqlSubquery(new SqlQuery
                {
                    Select =
                    {
                        SelectItems = { new SqlSelectItemExpression(new SqlNull()) }
                    }
                })));

                var attribute = new SqlWindow
                {
                    Value = null,
                    Type = WindowFunctionType.RowNumber,
                    OrderBy = orderBy
                };

                innerQueryNumberTable.Select.SelectItems.Add(new SqlSelectItemExpression(attribute));
                return GetCteExpression(innerQueryNumberTable, "num_tally(N)");
            }

            // Levels of the number generator: each later name is built by cross joining the
            // previous one with itself.
            List<string> subquery = ["e00", "e02", "e04", "e08", "e16"];

            var selectOne = new SqlSelectItemExpression(new SqlConstant(1));

            SqlQuery BuildDateAddSelect()
            {
                // Typed as Date so the provider's date functions treat the last load date as a
                // date.
                var columnLastLLoadDate =
                    new SqlColumn(PitLastLoadDateColumnAlias, "pit_last_load_date") { DataType = DataType.Date };
                var query = new SqlQuery();
                // num_tally and pit_last_load_date are listed as comma-joined tables. The latter
                // holds one row, so this yields one candidate per N.
                query.From.Table = new SqlTableForCte("num_tally") { IsStaging = true };
                query.From.AdditionalTables.Add(new SqlTableForCte("pit_last_load_date") { IsStaging = true });

                // Snapshot = last load date + (N − 1) days, and the WHERE keeps N up to the day
                // difference from the last load date to the snapshot date. If that difference is
                // 3, N runs 1 to 3, and the snapshots are the last load date and the two days
                // after it.
                var df = PdInfo.AddDate(columnLastLLoadDate, new SqlConstant("N - 1"), TimeInterval.Day);
                query.Select.SelectItems.Add(new SqlSelectItemExpression(df, SnapshotAlias));

                query.Where = new SqlWhere();

                var dateDiff = PdInfo.DateDiff(columnLastLLoadDate, GetSnapshotDate(), TimeInterval.Day);
                query.Where.AddBinaryExpression(new SqlConstant("N"), dateDiff, SqlBinaryOperatorType.LessThanOrEqual);
                return query;
            }

            CteExpression BuildMinDateExpression()
            {
                return GetCteExpression(
                    BuildPitLastLoadDate(),
                    "pit_last_load_date");
            }

            // SELECT 1 FROM t a, t b: the comma cross join squares the previous level's row count.
            // With two rows in e00, the levels hold 4, 16, 256 and 65,536 rows, which bounds the
            // number of days one run can generate.
            CteExpression BuildCrossExpression(string tableName, string alias)
            {
                var query = new SqlQuery();
                query.Select.SelectItems.Add(selectOne);
                query.From.Table = new SqlTableForCte(tableName) { Alias = "a" };
                query.From.AdditionalTables.Add(new SqlTableForCte(tableName) { Alias = "b" });
                return GetCteExpression(query, $"{alias}(N)");
            }

            CteExpression BuildUnionExpression()
            {
                // e00(N) is the seed: a SELECT 1 combined by union with a second SELECT 1.
                var query = new SqlQuery();
                query.Select.SelectItems.Add(selectOne);

                var unionQuery = new SqlQuery();
                unionQuery.Select.SelectItems.Add(selectOne);

                query.Union = new SqlUnion
                {
                    UnionQuery = unionQuery
                };
                return GetCteExpression(query, "e00(N)");
            }

            // Expressions are added in dependency order: e00, e02 to e16, num_tally,
            // pit_last_load_date, then tally. Each CTE may only reference those declared before
            // it.
            tallyTableCteSql.Expressions.Add(BuildUnionExpression());

            for (int i = 1; i < subquery.Count; ++i)
            {
                tallyTableCteSql.Expressions.Add(BuildCrossExpression(subquery[i - 1], subquery[i]));
            }

            tallyTableCteSql.Expressions.Add(BuildRowNumberExpression());
            tallyTableCteSql.Expressions.Add(BuildMinDateExpression());

            var dateSelect = BuildDateAddSelect();
            // The final CTE, named tally, holds one snapshot date per row and is the one
            // BuildTallyJoin joins.
            tallyTableCteSql.Expressions.Add(GetCteExpression(dateSelect, TallyTableCteAlias));

            tallyTableCteSql.Comment = new SqlComment(Localizable.Strings.CreateDateSeriesTallyTableCte);
            return tallyTableCteSql;
        }

        /// <summary>
        /// Gets Non Ldts Primary Columns
        /// </summary>
        /// <param name="entity">an Entity</param>
        /// <param name="alias">alias to use</param>
        /// <returns>an enumerable of Sql Columns</returns>
        private static IEnumerable<SqlColumn> GetNonLdtsPrimaryColumns(IDbMetaObject entity, string? alias = null)
            => GetNonLdtsPrimaryKeys(entity.Elements)
                .Select(e => new SqlColumn { TableAlias = alias, Name = e.Name, Schema = entity.TableSchema });

        /// <summary>
        /// Gets a Primary Hash Key <see cref="SqlColumn"/> from the <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="alias">The alias to use.</param>
        private static SqlColumn GetPrimaryHashColumn(IDbMetaObject entity, string? alias = null)
            => new()
            {
                TableAlias = alias,
                Name = GetPrimaryHashKey(entity.Elements).Name,
                Schema = entity.TableSchema
            };

        /// <summary>
        /// Gets Multi Active Columns.
        /// </summary>
        /// <param name="entity">an Entity</param>
        /// <param name="alias">alias to use</param>
        /// <returns>an enumerable of Sql Columns</returns>
        private static IEnumerable<SqlColumn> GetMultiActiveColumns(IDbMetaObject entity, string? alias = null)
            => GetMultiActiveKeys(entity.Elements)
                .Select(e => new SqlColumn { TableAlias = alias, Name = e.Name, Schema = entity.TableSchema });

        /// <summary>
        /// Gets Multi Active Keys
        /// </summary>
        /// <param name="entityElements">Entity Elements</param>
        /// <returns>an enumerable Of IColumn</returns>
        private static IEnumerable<IColumn> GetMultiActiveKeys(IDbMetaElementList entityElements)
            => entityElements.Cast<IColumn>()
                .Where(e => e.ScdFieldType == ScdFieldType.MultiActiveKeys);
    }
}
