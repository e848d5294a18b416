/*
 * Finds likely primary and foreign keys by querying table data. AnalyzePrimaryKeys first creates
 * an analysis for each integer and string column of every entity table and runs a grouped
 * statistics query for each eligible column. It then tests the best candidates of each table
 * against every column of every table with a count of child values that have no parent value. A
 * pair with no such values is linked on both sides: on the parent in PotentialForeignKeys and on
 * the child in CompatiblePk. Finally it prunes parents and child links. All steps share
 * Analysis.Tables and resolve cross-links by table.column names through GetColumn.
 */
using Selmerel.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Table = Selmerel.Core.Table;

namespace Selmerel.Transfer
{
    public class DatabaseAnalyzer
    {
        /// <summary>
        /// Aliases shared by the inner and outer statistics queries; the outer query reads the
        /// inner columns by these names, so each pair must match.
        /// </summary>
        private const string TotalCount = "TotalCount";
        private const string InnerQuery = "InnerQuery";
        private const string MaxLength = "MaxLength";
        private const string MinValue = "MinValue";
        private const string MaxValue = "MaxValue";
        private const string NullCount = "NullCount";
        private const string MAX = "MAX";
        private const string MIN = "MIN";
        private const string SUM = "SUM";
        private const string COUNT = "COUNT";
        private const string LEN = "LEN";
        private const string DistinctCount = "DistinctCount";
        private const string PkAlias = "PkAlias";
        private const string FkAlias = "FkAlias";
        /// <summary>
        /// Storage types a string column must have to be profiled when it is neither a declared key
        /// nor uniquely indexed.
        /// </summary>
        private static readonly CoreDbType[] allowedCharTypes;
        public readonly DatabaseAnalysis Analysis;
        private readonly StringComparer Comparer;
        private readonly DataModelDocument DataModel;
        private readonly DatabaseInfo DbInfo;
        public readonly DbAnalyzerOptions Options;
        private readonly SqlExpression CountExpression = new SqlSnippetExpression("COUNT(*)");

        public DatabaseAnalyzer(DataModelDocument dataModel, DatabaseInfo dbInfo, DbAnalyzerOptions options)
        {
            DataModel = dataModel;
            DbInfo = dbInfo;
            Options = options;
            // The comparer decides how string minimum and maximum values are ordered in the range
            // check for foreign key candidates.
            Comparer = options.IsCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveComparer : JaldaLinContext.Comparers.CaseInsensitiveComparer;
            Analysis = new DatabaseAnalysis { Options = options };
        }

        private IDbProvider Provider => DbInfo.GetProvider();

        private IEnumerable<DataModelItemDataEntityTable> Entities => DataModel.Actions.Select(item => item.ItemData).OfType<DataModelItemDataEntityTable>();

        /// <summary>
        /// The three steps must run in this order: the foreign key search reads the scores and
        /// thresholds set by the per-table statistics, and pruning reads the links that the search
        /// creates.
        /// </summary>
        public void AnalyzePrimaryKeys()
        {
            foreach (var entity in Entities)
            {
                AnalyzePrimaryKeys(entity);
            }

            AnalyzeForeignKeys();

            EliminateRedundantKeys();
        }

        /// <summary>
        /// Resolves a full name such as Orders.CustomerId: the part before the first dot, Orders,
        /// selects the table, and the whole name selects its column, since column analyses are
        /// named table.column.
        /// </summary>
        private ColumnAnalysis GetColumn(string fullName)
        {
            var parts = fullName.Split('.');
            var table = Analysis.Tables[parts[0]];
            var column = table.Columns[fullName];

            return column;
        }

        private void AnalyzeForeignKeys()
        {
            // Only tables with at least one candidate can act as parent.
            foreach (var tableAnalysis in Analysis.Tables.Where(item => item.PkCandidateCount != 0))
            {
                FindPotentialForeignKeys(tableAnalysis);
            }
        }

        private void FindPotentialForeignKeys(TableAnalysis tableAnalysis)
        {
            // Each table is checked as a possible child on the thread pool, and each count query
            // opens its own connection.
            Parallel.ForEach(Analysis.Tables, item =>
            {
                BuildPotentialForeignKeyList(tableAnalysis, item);
            });
        }

        /// <summary>
        /// Parent candidates are narrowed on every table before child collisions are resolved, so
        /// collision handling sees only the links that survived.
        /// </summary>
        public void EliminateRedundantKeys()
        {
            foreach (var tableAnalysis in Analysis.Tables)
            {
                NarrowDownPrimaryKeys(tableAnalysis);
            }


            foreach (var tableAnalysis in Analysis.Tables)
            {
                ResolveCollisionForForeignKeys(tableAnalysis);
            }
        }

        private void ResolveCollisionForForeignKeys(TableAnalysis item)
        {
            // Only child columns that are still linked to more than one candidate parent need
            // resolving.
            foreach (var columnAnalysis in item.Columns.Where(col => col.CompatiblePk.Count > 1))
            {
                ResolveCollisionForForeignKey(columnAnalysis);
            }
        }

        /// <summary>
        /// Applies tie-breakers in order, and each one drops only the parents that fail it, and
        /// only when at least one parent remains. The tie-breakers are: differing storage type,
        /// same table as the child, differing length, then preferring a parent whose bare column
        /// name equals the child's. Example: Orders.CustomerId linked to Customers.CustomerId and
        /// Suppliers.Id with equal type and length keeps only Customers.CustomerId.
        /// </summary>
        private void ResolveCollisionForForeignKey(ColumnAnalysis ca)
        {
            RemoveForeignKeys(ca, item => item.Column.CoreDbType != ca.Column.CoreDbType);
            RemoveForeignKeys(ca, item => item.TableName == ca.TableName);
            RemoveForeignKeys(ca, item => item.Column.Length != ca.Column.Length);
            if (ca.CompatiblePk.Count > 1 &&
                ca.CompatiblePk.Any(item => GetColumn(item).Column.Name == ca.Column.Name))
            {
                RemoveForeignKeys(ca, item => item.Column.Name != ca.Column.Name);
            }

            // The last step prefers a parent whose bare name equals this column's full name
            // followed by its bare name.
            var keyName = ca.Name + ca.Column.Name;
            if (ca.CompatiblePk.Count > 1 &&
                ca.CompatiblePk.Any(item => GetColumn(item).Column.Name == keyName))
            {
                RemoveForeignKeys(ca, item => item.Column.Name != keyName);
            }
        }

        /// <summary>
        /// Removes the parents for which the filter is true from both sides of the link, unless the
        /// filter holds for all of them. With parents A and B where only B matches, B is dropped
        /// and A stays.
        /// </summary>
        private void RemoveForeignKeys(ColumnAnalysis ca, Func<ColumnAnalysis, bool> filter)
        {
            if (ca.CompatiblePk.Count <= 1) return;
            var keyList = ca.CompatiblePk.ToArray();
            var matches = keyList.Select(GetColumn).Where(filter).ToArray();
            if (matches.Length == keyList.Length) return;
            foreach (var item in matches)
            {
                ca.CompatiblePk.Remove(item.Name);
                item.PotentialForeignKeys.Remove(ca.Name);
            }
        }

        /// <summary>
        /// A candidate with no referencing child is dropped first, then a nullable one; each step
        /// keeps at least one candidate.
        /// </summary>
        private void NarrowDownPrimaryKeys(TableAnalysis item)
        {
            RemoveKeys(item, col =>
                    col.PotentialForeignKeys.Count == 0
                , ColumnAnalysisPrimaryKeyStatus.EliminatedNoReferences);
            RemoveKeys(item, col =>
                    col.Column.AllowsNull
                , ColumnAnalysisPrimaryKeyStatus.EliminatedNullable);
        }

        /// <summary>
        /// Works on a snapshot of the best candidates, because changing a status changes what the
        /// lazy property returns. Nothing happens with one candidate, or when all candidates match
        /// the filter. Otherwise each match gets the status, which takes it out of the best
        /// candidates, and its links to child columns are removed. Example: Id with three children
        /// and Code with none, both scoring 100, leaves Code marked EliminatedNoReferences.
        /// </summary>
        private void RemoveKeys(TableAnalysis item, Func<ColumnAnalysis, bool> filter
            , ColumnAnalysisPrimaryKeyStatus status)
        {
            var pkCandidates = item.BestPkCandidates.ToArray();
            if (pkCandidates.Length <= 1) return;

            var foreignKeys = pkCandidates.Where(filter).ToArray();
            if (foreignKeys.Length == pkCandidates.Length) return;
            foreach (var candidate in foreignKeys)
            {
                candidate.Status = status;

                // The names are copied to an array first because the loop removes entries from the
                // same list.
                foreach (var fk in candidate.PotentialForeignKeys.Select(cp => cp.Name)
                    .ToArray()
                    .Select(GetColumn)
                    .Where(fk => fk.CompatiblePk.Contains(candidate.Name)))
                {
                    fk.CompatiblePk.Remove(candidate.Name);
                    candidate.PotentialForeignKeys.Remove(fk.Name);
                }

                candidate.Status = status;
            }
        }

        /// <summary>
        /// Tests every best candidate of the parent table against the columns of the given child
        /// table.
        /// </summary>
        private void BuildPotentialForeignKeyList(TableAnalysis tableAnalysis, TableAnalysis childColumn)
        {
            foreach (var candidatePk in tableAnalysis.BestPkCandidates)
            {
                BuildPotentialForeignKeyList(childColumn, candidatePk);
            }
        }

        private void BuildPotentialForeignKeyList(TableAnalysis childTable, ColumnAnalysis candidatePk)
        {
            // A link is recorded only when every non-null child value is found in the parent
            // column. It is stored on the parent as a PotentialForeignKey and on the child as the
            // parent's full name.
            foreach (var item in childTable.Columns.Where(item => IsCompatibleFK(candidatePk, item)))
            {
                var matchingRecords = GetCompatibility(candidatePk, item);
                if (matchingRecords.NonMatchingRecordCount == 0)
                {
                    candidatePk.PotentialForeignKeys.Add(matchingRecords);
                    item.CompatiblePk.Add(candidatePk.Name);
                }
            }
        }

        /// <summary>
        /// Cheap checks on the stored statistics filter out pairs before any count query runs. A
        /// child scoring 100 is skipped, since it is a declared key or fully distinct. With the
        /// default options, the parent's declared length must be at most 30 and the two declared
        /// lengths must be equal.
        /// </summary>
        private bool IsCompatibleFK(ColumnAnalysis pk, ColumnAnalysis childColumn)
        {
            if (pk.Name == childColumn.Name) return false; // same column
            if (childColumn.PkScore == 100) return false; // child is no foreign key
            return pk.Column.DataType == childColumn.Column.DataType
                   && childColumn.MaxLength <= pk.MaxLength
                   && pk.Column.Length <= Options.MaxFieldLength
                   && Math.Abs(pk.Column.Length - childColumn.Column.Length) <= Options.MaxFkFieldLengthDiscrepancy
                   && ChildValuesAreInPakValueRange(pk, childColumn);
        }

        /// <summary>
        /// The child's value range must lie inside the parent's. For integers, a parent ranging 1
        /// to 500 accepts a child ranging 3 to 480 but not one ranging 0 to 480. Strings need
        /// values on both sides and are compared with the chosen comparer; other types pass.
        /// </summary>
        private bool ChildValuesAreInPakValueRange(ColumnAnalysis pk, ColumnAnalysis childColumn)
        {
            switch (pk.Column.DataType)
            {
                case var _ when pk.Column.DataType == DataType.Integer:
                    {
                        if (Convert.ToInt64(pk.MinValue).CompareTo(Convert.ToInt64(childColumn.MinValue)) > 0
                            || Convert.ToInt64(pk.MaxValue).CompareTo(Convert.ToInt64(childColumn.MaxValue)) < 0)
                        {
                            return false;
                        }

                        break;
                    }
                case var _ when pk.Column.DataType == DataType.String:
                    {
                        if (childColumn.TotalCount == 0 || childColumn.MaxValue == null ||
                            childColumn.MinValue == null || pk.TotalCount == 0 || pk.MaxValue == null)
                        {
                            return false;
                        }

                        if (pk.Column.DataType == DataType.String)
                        {
                            if (Comparer.Compare(pk.MinValue.ToString(), childColumn.MinValue) > 0)
                            {
                                return false;
                            }

                            if (Comparer.Compare(pk.MaxValue.ToString(), childColumn.MaxValue.ToString()) < 0)
                            {
                                return false;
                            }
                        }

                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Builds the link record for the child column, carrying the child's full name and its
        /// count of values without a parent.
        /// </summary>
        private PotentialForeignKey GetCompatibility(ColumnAnalysis candidatePk, ColumnAnalysis column)
        {
            var fk = new PotentialForeignKey(column);
            fk.NonMatchingRecordCount = GetNonMatchingCount(candidatePk, column);
            fk.CompatibilityScore = column.TotalCount == 0 ? (0) :
                (fk.NonMatchingRecordCount) / (column.TotalCount);
            return fk;
        }

        /// <summary>
        /// Runs the count on a fresh connection for each pair.
        /// </summary>
        private int GetNonMatchingCount(ColumnAnalysis pk, ColumnAnalysis fk)
        {
            var sql = BuildNonMatchingSql(pk, fk);
            using var connection = DbInfo.CreateAndOpenConnection();
            return Convert.ToInt32(Provider.ExecuteScalar(DbInfo.GenerateSql(sql), connection));
        }

        /// <summary>
        /// Builds, with NOLOCK, a count of child rows that have no row in the parent table with an
        /// equal key value. Rows where the child column is null are left out, as they reference no
        /// parent row.
        /// </summary>
        private SqlQuery BuildNonMatchingSql(ColumnAnalysis pk, ColumnAnalysis fk)
        {
            var sql = new SqlQuery(Analysis.Tables[fk.TableName].Table, FkAlias);
            sql.From.AddHints("NOLOCK");
            sql.Select.AddColumn(new SqlSelectItemExpression(CountExpression) { Alias = TotalCount });
            var existsQuery = new SqlQuery(Analysis.Tables[pk.TableName].Table, PkAlias);
            // The selected constant does not matter; NOT EXISTS only tests whether a matching
            // parent row exists.
            existsQuery.Select.AddColumn(new SqlConstant("x"));
            existsQuery.Where.AddBinaryExpression(PkAlias, pk.Column.Name, FkAlias, fk.Column.Name);
            sql.Where.AddBinaryExpression(fk.Column.Name, new SqlNull(), SqlBinaryOperatorType.IsNot, FkAlias);
            sql.Where.AddExpression(new SqlExists
            {
                ExistsQuery = existsQuery,
                IsNot = true
            });

            return sql;
        }

        /// <summary>
        /// Builds the table from the entity's layout, profiles its columns, then registers the
        /// result under the entity name, which GetColumn uses as the table part of each column
        /// name.
        /// </summary>
        private void AnalyzePrimaryKeys(DataModelItemDataEntityTable entity)
        {
            var table = entity.DbLayout.CreateTable(entity.TableInfo);

            TableAnalysis tableAnalysis = new TableAnalysis(entity.Name, table);
            AnalyzePrimaryKeys(tableAnalysis);
            Analysis.Tables.Add(tableAnalysis);
        }

        private void AnalyzePrimaryKeys(TableAnalysis tableAnalysis)
        {
            // Runs before any statistics are read, so IsPkCandidate here reflects only a declared
            // key, because MeetsDistinctThreshold is still false. Integer columns always qualify;
            // string columns qualify with a key, a unique index or an allowed storage type.
            bool CanBePrimaryKey(ColumnAnalysis colAnalysis)
            {
                var col = colAnalysis.Column;
                if (col.DataType == DataType.Guid)
                {
                    return true;
                }

                if (colAnalysis.IsPkCandidate || colAnalysis.HasUniqueIndex || colAnalysis.IsPkInDatabase)
                {
                    return true;
                }

                if (col.DataType == DataType.Integer
                    || col.DataType == DataType.String && allowedCharTypes.Contains(col.CoreDbType)
                   )
                {
                    return true;
                }

                return false;
            }

            var table = tableAnalysis.Table;
            // Only integer and string columns get an analysis, so columns of other types are never
            // considered as keys.
            foreach (var column in table.Columns.Where(item => item.DataType == DataType.Integer || item.DataType == DataType.String))
            {
                tableAnalysis.Columns.Add(new ColumnAnalysis(tableAnalysis.Name, table, column));
            }

            foreach (var columnAnalysis in tableAnalysis.Columns.Where(CanBePrimaryKey))
            {
                AnalyzePrimaryKey(tableAnalysis, columnAnalysis);
            }
        }

        /// <summary>
        /// Reads the single row of the statistics query; ordinals 0 to 5 follow the order in which
        /// BuildSqlForDistinct adds its outer select columns.
        /// </summary>
        private void AnalyzePrimaryKey(TableAnalysis tableAnalysis, ColumnAnalysis column)
        {
            var sql = BuildSqlForDistinct(tableAnalysis, column);
            using var connection = DbInfo.CreateAndOpenConnection();
            using var command = Provider.CreateCommand(DbInfo.GenerateSql(sql), connection);
            using var reader = DbInfo.GetProvider().ExecuteReader(command);
            reader.Read();
            column.DistinctCount = reader.GetInt32Safe(0);
            column.TotalCount = reader.GetInt32Safe(1);
            column.MaxValue = reader.GetValueSafe(2);
            column.MinValue = reader.GetValueSafe(3);
            column.NullCount = reader.GetInt32Safe(4);

            if (column.Column.DataType == DataType.String) column.MaxLength = reader.GetInt32Safe(5);

            // With the default threshold of 100, every row must have its own value: 100 distinct
            // of 100 meets it, 99 of 100 does not. A threshold of 0 or an empty table leaves the
            // flag false.
            if (Options.PkDistinctThresholdPercentage > 0 && column.TotalCount > 0)
            {
                column.MeetsDistinctThreshold =
                    column.DistinctCount * 100.0 / column.TotalCount >= Options.PkDistinctThresholdPercentage;
            }
        }

        /// <summary>
        /// The inner query groups by the column, giving one row per value with its row count,
        /// minimum and maximum. The outer query over that derived table counts the groups as
        /// DistinctCount and sums the counts as TotalCount. Example: values A, A, B and null form
        /// three groups, so DistinctCount is 3 and TotalCount is 4.
        /// </summary>
        private SqlBase BuildSqlForDistinct(TableAnalysis tableAnalysis, ColumnAnalysis colAnalysis)
        {
            var sql = new SqlQuery(tableAnalysis.Table);

            var column = colAnalysis.Column;
            sql.Select.AddColumn(column.Name);
            sql.From = new SqlFrom(tableAnalysis.Table);
            sql.From.AddHints("NOLOCK");
            sql.GroupBy.AddColumn(column.Name);

            var minFunc = new SqlFunction("MIN", new SqlColumn(column.Name));
            var maxFunc = new SqlFunction("MAX", new SqlColumn(column.Name));

            sql.AddSelectColumn(new SqlSelectItemExpression
            {
                Alias = TotalCount,
                Expression = CountExpression,
                IsAggregate = true
            });

            sql.AddSelectColumn(new SqlSelectItemExpression
            {
                Alias = MaxValue,
                Expression = maxFunc,
                IsAggregate = true
            });

            sql.AddSelectColumn(new SqlSelectItemExpression
            {
                Alias = MinValue,
                Expression = minFunc,
                IsAggregate = true
            });

            // Yields the group's row count when the grouped value compares equal to null and 0
            // otherwise, as a provider-specific conditional; the outer SUM of it becomes
            // NullCount.
            SqlExpression BuildIfForNullCount()
            {
                var condition = new SqlBinaryOperator(new SqlColumn(column.Name), new SqlNull(), SqlBinaryOperatorType.Equal);
                var trueValue = new SqlColumn(TotalCount, InnerQuery);
                var falseValue = new SqlConstant(0, DataType.Integer);
                return Provider.PushdownInfo.BuildIf(DbInfo, condition, trueValue, falseValue);
            }

            var summarizer = new SqlQuery
            {
                From =
                {
                    Table = new SqlDerivedTable(sql,InnerQuery)
                }
            };
            summarizer.AddSelectColumn(new SqlSelectItemExpression { Expression = CountExpression, Alias = DistinctCount });
            summarizer.AddSelectColumn(new SqlFunction(SUM, new SqlColumn(TotalCount, InnerQuery)), TotalCount);
            summarizer.AddSelectColumn(new SqlFunction(MAX, new SqlColumn(MaxValue, InnerQuery)), MaxValue);
            summarizer.AddSelectColumn(new SqlFunction(MIN, new SqlColumn(MinValue, InnerQuery)), MinValue);
            summarizer.Select.SelectItems.Add(new SqlSelectItemExpression((new SqlFunction(SUM, BuildIfForNullCount()))) { Alias = NullCount, });
            // MaxLength is added last on both levels, so for string columns it is read at ordinal
            // 5.
            if (column.DataType == DataType.String)
            {
                sql.AddSelectColumn(new SqlSelectItemExpression { Alias = MaxLength, Expression = new SqlFunction(MAX, new SqlFunction(LEN, new SqlColumn(column.Name))) });
                summarizer.AddSelectColumn(new SqlSelectItemExpression { Alias = MaxLength, Expression = new SqlFunction(MAX, new SqlColumn(MaxLength, InnerQuery)) });
            }

            return summarizer;
        }
    }
}
