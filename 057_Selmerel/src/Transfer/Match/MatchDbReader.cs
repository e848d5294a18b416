/*
 * Finds pairs of similar records by counting the q-grams they share, stores those pairs, and reads
 * them back. For each match pass, a query is built from SqlQuery objects that joins Record_1 with
 * itself and with the Fields, QgramMaster and Qgram tables, then scores every pair of records.
 * ProcessPass inserts the pairs that reach the pass's minimum score into MatchesFound. Passes
 * after index 0 skip pairs already stored, so passes run in index order after
 * ClearMatchesFoundTable empties the table. GetMatchingPairs, GetLookupResults and
 * GetLargestCluster read results back over their own connections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Match
{
    public class MatchDbReader : FlowProcessor
    {
        #region Constants

        /// <summary>
        /// Table aliases that the generated SQL uses for the two sides of a pair of records; the
        /// score snippet text refers to R1 and R2 by name, so these values must stay in step with
        /// it.
        /// </summary>
        private const string R1 = "R1";
        private const string R2 = "R2";
        private const string Record_1 = "Record_1";
        private const string Record_2 = "Record_2";

        /// <summary>
        /// Aliases for the Fields, QgramMaster and Qgram joins on each side of the pair, plus MF
        /// for MatchesFound in the exists check.
        /// </summary>
        public const string F1 = "F1";
        public const string F2 = "F2";
        public const string Qm1 = "Qm1";
        public const string Qm2 = "Qm2";
        public const string Q1 = "Q1";
        public const string Q2 = "Q2";
        public const string MF = "MF";

        #endregion

        /// <summary>
        /// Supplies the schema prefix, connections, command timeout and SQL code generator for
        /// every query built here.
        /// </summary>
        private readonly DatabaseInfo DbInfo;
        private readonly IDbProvider Provider;
        /// <summary>
        /// Copied from the settings and used only by the hand-written lookup query; the generated
        /// match query reads Settings.QgramPosDiff directly.
        /// </summary>
        private readonly double QgramPosDiff;
        private readonly MatchSettings Settings;

        public MatchDbReader(MatchSettings settings, DatabaseInfo dbInfo)
        {
            QgramPosDiff = settings.QgramPosDiff;
            DbInfo = dbInfo;
            Provider = dbInfo.GetProvider();
            Settings = settings;
        }

        public IEnumerable<MatchEngineRecord> FindMatches()
        {
            yield break;
        }

        /// <summary>
        /// The INSERT column list maps by position onto the four select items built in
        /// BuildMatchSql: R1.RecordID, R2.RecordID, Score and the pass index.
        /// </summary>
        private string BuildMatchSqlWithInsert(MatchPass pass, int passIndex)
        {
            return $"INSERT INTO MatchesFound (RecordID1, RecordID2, Score, MatchPassIndex) {BuildMatchSql(pass, passIndex)}";
        }

        /// <summary>
        /// Runs the whole pass inside the database, so no rows come back to the caller.
        /// </summary>
        public void ProcessPass(MatchPass pass, int passIndex)
        {
            Provider.ExecuteNonQuery(BuildMatchSqlWithInsert(pass, passIndex), DbInfo);
        }

        /// <summary>
        /// Column 0 and column 1 hold the IDs, and the aliases Score, R1Value and R2Value are the
        /// names BuildMatchingPair and GetMatchingPairs read. Ordering by both IDs returns the
        /// pairs grouped by their first record.
        /// </summary>
        private string BuildFoundMatchesSql()
        {
            return @"SELECT MF.RecordID1, MF.RecordID2, MF.Score, R1.InputValues R1Value, R2.InputValues R2Value
            FROM MatchesFound MF
            INNER JOIN Record_1 R1 ON MF.RecordID1 = R1.RecordID
            INNER JOIN Record_1 R2 on MF.RecordID2 = R2.RecordID
            ORDER BY MF.RecordID1, MF.RecordID2, MF.Score";
        }

        internal void ClearMatchesFoundTable()
        {
            // The schema string sits directly in front of the table name with nothing between
            // them, so any separator it needs must be part of the string itself.
            Provider.ExecuteNonQuery("DELETE FROM " + DbInfo.Schema + "MatchesFound", DbInfo);
        }

        /// <summary>
        /// Builds the scoring query for one pass as a SqlQuery tree and hands it to the database's
        /// code generator, so the SQL dialect comes from DbInfo.
        /// </summary>
        private string BuildMatchSql(MatchPass pass, int passIndex)
        {
            var sql = new SqlQuery
            {
                From = { Table = new SqlTable { Name = Record_1, Schema = DbInfo.Schema, Alias = R1 } }
            };
                
            // Build Select

            sql.Select.AddColumn("RecordID", R1);
            sql.Select.AddColumn("RecordID", R2);
            // 0.5*((a+b)+|a-b|) equals the larger of the two q-gram counts. For example, with
            // QgramCount values of 10 and 8 and 6 joined rows, the score is 6/10*100 = 60.
            sql.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlSnippetExpression { Text = "COUNT(*) / (0.5 * ((R1.QgramCount + R2.QgramCount) + ABS(R1.QgramCount - R2.QgramCount)) ) * 100" }, "Score"));
            // The pass index is written into the SQL as a literal, formatted with the invariant
            // culture so the number has no culture-specific formatting.
            sql.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlSnippetExpression { Text = passIndex.ToString(CultureInfo.InvariantCulture) }, "PassIndex"));

            // Build Join        

            var join = new SqlJoinSimple
            {
                JoinTable = new SqlTable { Name = Record_1, Schema = DbInfo.Schema, Alias = R2 }
            };

            // Each engine field must hold equal values on both records, so only records that agree
            // on these fields are compared. With an empty list, only the RecordID inequality
            // restricts the pairs.
            foreach (var item in pass.EngineFieldNames)
            {
                join.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = R1, Name = item.FieldName }, Right = new SqlColumn { TableAlias = R2, Name = item.FieldName } });
            }

            //!=
            join.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = R1, Name = "RecordID" }, JoinOperator = SqlBinaryOperatorType.NotEqual,Right = new SqlColumn { TableAlias = R2, Name = "RecordID" } });

            // The inequality key drops self-pairs, but (A,B) and (B,A) both remain as separate
            // rows.
            sql.AddJoin(join);

            var join1 = new SqlJoinSimple
            {
                JoinTable = new SqlTable { Alias = F1, Schema = DbInfo.Schema, Name = "Fields" }
            };

            join1.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = F1, Name = "RecordID" }, Right = new SqlColumn { TableAlias = R1, Name = "RecordID" } });
            sql.AddJoin(join1);

            var join2 = new SqlJoinSimple
            {
                JoinTable = new SqlTable { Alias = F2, Schema = DbInfo.Schema, Name = "Fields" }
            };

            join2.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = F2, Name = "RecordID" }, Right = new SqlColumn { TableAlias = R2, Name = "RecordID" } });
            // Matching FieldIndex on both sides means q-grams are compared only within the same
            // field of the two records.
            join2.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = F1, Name = "FieldIndex" }, Right = new SqlColumn { TableAlias = F2, Name = "FieldIndex" } });
            sql.AddJoin(join2);

            var join3 = new SqlJoinSimple
            {
                JoinTable = new SqlTable { Alias = Qm1, Schema = DbInfo.Schema, Name = "QgramMaster" }
            };

            join3.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = Qm1, Name = "QgramMasterID" }, Right = new SqlColumn { TableAlias = F1, Name = "QgramMasterID" } });
            sql.AddJoin(join3);

            var join4 = new SqlJoinSimple
            {
                JoinTable = new SqlTable { Alias = Qm2, Schema = DbInfo.Schema, Name = "QgramMaster" }
            };

            join4.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = Qm2, Name = "QgramMasterID" }, Right = new SqlColumn { TableAlias = F2, Name = "QgramMasterID" } });
            sql.AddJoin(join4);

            var join5 = new SqlJoinSimple
            {
                JoinTable = new SqlTable { Alias = Q1, Schema = DbInfo.Schema, Name = "Qgram" }
            };

            join5.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = Q1, Name = "QgramMasterID" }, Right = new SqlColumn { TableAlias = Qm1, Name = "QgramMasterID" } });
            sql.AddJoin(join5);

            var join6 = new SqlJoinSimple
            {
                JoinTable = new SqlTable { Alias = Q2, Schema = DbInfo.Schema, Name = "Qgram" }
            };

            join6.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = Q2, Name = "QgramMasterID" }, Right = new SqlColumn { TableAlias = Qm2, Name = "QgramMasterID" } });
            // Joined rows are q-grams with the same value on both sides. COUNT(*) later counts
            // every such combination that survives the joins, including the position window below.
            join6.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = Q1, Name = "Value" }, Right = new SqlColumn { TableAlias = Q2, Name = "Value" } });
            join6.JoinKeys.AddRange(BuildQgramPosJoinKeys());
            sql.AddJoin(join6);

            // QgramCount is grouped as well because the score expression uses it outside an
            // aggregate.
            sql.GroupBy.AddColumn("RecordID", R1);
            sql.GroupBy.AddColumn("RecordID", R2);
            sql.GroupBy.AddColumn("QgramCount", R1);
            sql.GroupBy.AddColumn("QgramCount", R2);

            // The score expression is repeated here rather than referred to by its alias. The
            // comparison is inclusive, so a pair scoring exactly MinScore is kept.
            sql.GroupBy.Having = new SqlHaving
            {
                Expression = new SqlBinaryOperator
                {
                    Left =
                         new SqlSnippetExpression
                         {
                             Text = "COUNT(*) / (0.5 * ((R1.QgramCount + R2.QgramCount) + ABS(R1.QgramCount - R2.QgramCount)) ) * 100"
                         },
                    Operator = SqlBinaryOperatorType.GreaterThanEqual,
                    Right = new SqlConstant { DataType = DataType.Integer, Value = pass.MinScore }
                }
            };

            // Order
            sql.OrderBy.AddColumn("RecordID", R1);
            sql.OrderBy.AddColumn("RecordID", R2);

            // The first pass adds no exists check. Later passes exclude pairs that are already in
            // MatchesFound.
            if (passIndex > 0)
            {
                AddMatchAlreadyFoundCheck(sql);
            }

            return DbInfo.CreateSqlCodeGenerator(sql).GenerateSql();
        }


        /// <summary>
        /// Adds a NOT EXISTS subquery that drops a candidate when MatchesFound already holds the
        /// same ordered pair. A stored pair (A,B) does not block the candidate (B,A). The query it
        /// is added to must have tables aliased R1 and R2.
        /// </summary>
        private void AddMatchAlreadyFoundCheck(SqlQuery sql)
        {
            var existsWhere = new SqlExists { IsNot = true };
            var existsQuery = new SqlQuery();

            existsQuery.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlConstant { Value = 1, DataType = DataType.Integer }, null));
            existsQuery.From.Table = new SqlTable { Alias = MF, Schema = DbInfo.Schema, Name = "MatchesFound" };

            var existsOperator1 =
                new SqlBinaryOperator
                {
                    Left = new SqlColumn { TableAlias = MF, Name = "RecordID1" },
                    Operator = SqlBinaryOperatorType.Equal,
                    Right = new SqlColumn { TableAlias = R1, Name = "RecordID" }
                };

                existsQuery.Where.AddExpression(existsOperator1, SqlBinaryOperatorType.And);

                var existsOperator2 =
                    new SqlBinaryOperator
                    {
                        Left = new SqlColumn { TableAlias = MF, Name = "RecordID2" },
                        Operator = SqlBinaryOperatorType.Equal,
                        Right = new SqlColumn { TableAlias = R2, Name = "RecordID" }
                    };
                existsQuery.Where.AddExpression(existsOperator2, SqlBinaryOperatorType.And);

            existsWhere.ExistsQuery = existsQuery;
            sql.Where.AddExpression(existsWhere, SqlBinaryOperatorType.And);
       }

        /// <summary>
        /// Returns two join keys that keep Q1.QgramPos within QgramPosDiff of Q2.QgramPos on either
        /// side. For example, with a diff of 2 and Q2 at position 5, Q1 may be at positions 3
        /// through 7.
        /// </summary>
        private IEnumerable<SqlJoinKey> BuildQgramPosJoinKeys()
        {
            var left = new SqlColumn { TableAlias = Q1, Name = "QgramPos" };
            var right =
            new SqlBinaryOperator
            {
                Left = new SqlColumn { TableAlias = Q2, Name = "QgramPos" },
                Operator = SqlBinaryOperatorType.Plus,//lesserEqual
                Right = new SqlConstant { DataType = DataType.Integer, Value = Settings.QgramPosDiff }
            };

            var upperKey = new SqlJoinKey { Left = left, Right = right, JoinOperator = SqlBinaryOperatorType.LessThenEqual };

            var left1 = new SqlColumn { TableAlias = Q1, Name = "QgramPos" };
            var right1 =
            new SqlBinaryOperator
            {
                Left = new SqlColumn { TableAlias = Q2, Name = "QgramPos" },
                Operator = SqlBinaryOperatorType.Minus,//greaterEqual
                Right = new SqlConstant { DataType = DataType.Integer, Value = Settings.QgramPosDiff }
            };
            var lowerKey = new SqlJoinKey { Left = left1, Right = right1, JoinOperator = SqlBinaryOperatorType.GreaterThanEqual };

            return new[] { upperKey, lowerKey };
        }

    

        /// <summary>
        /// A hand-written query rather than a generated one. The position window and MinScore are
        /// written into the SQL text in invariant format, and rows are sorted by record and then by
        /// descending score, which GetLookupResults relies on.
        /// </summary>
        internal string GetLookupSql(MatchPass pass)
        {
            return FormattableString.Invariant($@"SELECT R1.RecordId, R2.RecordID, R1.InputValues R1V, R2.InputValues R2V, Count(*)*100/Max(R2.QGramCount, R1.QgramCount) Score
             FROM Record_1 R2, Qgram Q1, Record_2 R1, Qgram Q2
              WHERE R1.RecordID <>  R2.RecordID
              AND R1.RecordID = Q1.RecordID
              AND R2.RecordID = Q2.RecordID
              AND Q1.Value = Q2.Value
              AND Q1.FieldIndex = Q2.FieldIndex
              AND Q1.QgramPos <= Q2.QgramPos + {QgramPosDiff} AND Q1.QgramPos >= Q2.QgramPos - {QgramPosDiff}
              GROUP BY R1.RecordId, R2.RecordId
              HAVING Score > {pass.MinScore}
              ORDER BY R1.RecordID, Score DESC");
        }

        /// <summary>
        /// Returns null when the query yields no row. Otherwise the first EngineFieldNames.Count
        /// columns are the grouped field values and the next column is the pair count.
        /// </summary>
        public MatchClusterInfo GetLargestCluster(MatchPass pass, int index)
        {
            var sql = BuildLargestClusterSql(pass, index);

            var matchClusterInfo = new MatchClusterInfo();

            using (var conn = DbInfo.CreateAndOpenConnection())
            using (var command = Provider.CreateCommand(sql, conn))
            {
                command.CommandTimeout = DbInfo.CommandTimeOut;
                using (var reader = Provider.ExecuteReader(command))
                {
                    if (!reader.Read())
                    {
                        return null;
                    }
                    matchClusterInfo.Values = new object[pass.EngineFieldNames.Count];
                    for (int fieldIndex = 0; fieldIndex < pass.EngineFieldNames.Count; fieldIndex++)
                    {
                        matchClusterInfo.Values[fieldIndex] = reader[fieldIndex];
                    }
                    matchClusterInfo.Count = Convert.ToInt32(reader[pass.EngineFieldNames.Count]);
                    return matchClusterInfo;
                }
            }
           
        }

        /// <summary>
        /// Groups self-joined pairs of distinct records on the engine fields. A group of n records
        /// with equal values produces n*(n-1) joined rows; for example, 3 records give a QCount of
        /// 6.
        /// </summary>
        private string BuildLargestClusterSql(MatchPass pass, int index)
        {
            var sql = new SqlQuery { Topn = new SqlTopn { Count = 1 }, From = new SqlFrom(R1, Record_1, DbInfo.Schema) };
            const string qCount = "QCount";

            var join = new SqlJoinSimple { JoinTable = new SqlTable { Name = Record_1, Schema = DbInfo.Schema, Alias = R2 } };

            //select
            foreach (var item in pass.EngineFieldNames)
            {
                sql.Select.AddColumn(item.FieldName, R1);
                join.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = R1, Name = item.FieldName }, Right = new SqlColumn { TableAlias = R2, Name = item.FieldName } });
                sql.GroupBy.Columns.Add(new SqlColumn { TableAlias = R1, Name = item.FieldName });
            }
            
            sql.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlSnippetExpression { Text = "COUNT(*)" }, qCount));

            join.JoinKeys.Add(new SqlJoinKey { Left = new SqlColumn { TableAlias = R1, Name = "RecordID" }, Right = new SqlColumn { TableAlias = R2, Name = "RecordID" }, JoinOperator = SqlBinaryOperatorType.NotEqual });
              

            //join
            sql.AddJoin(join);

            // The query is sorted on the QCount alias and limited to one row by Topn, so only one
            // group is read back.
            sql.OrderBy.AddColumn(qCount, null, true);

            if (index > 0)
            {
                AddMatchAlreadyFoundCheck(sql);
            }

            return DbInfo.CreateSqlCodeGenerator(sql).GenerateSql();
        }

        /// <summary>
        /// Lazy: the query runs, and the connection opens, only when enumeration starts. Each row
        /// is mapped before the shared reader advances.
        /// </summary>
        public IEnumerable<MatchingPair> GetMatchingPairs()
        {
            var sql = BuildFoundMatchesSql();

            var result = GetReader(sql).Select(reader =>
            new MatchingPair {
                Record1ID = Convert.ToInt64(reader[0]),
                Record2ID = Convert.ToInt64(reader[1]),
                Score = Convert.ToDouble(reader["Score"]),
                Record1 = (byte[])reader["R1Value"],
                Record2 = (byte[])reader["R2Value"]
            });

            return result;
        }

        /// <summary>
        /// Reads the two IDs by position and the remaining values by the column names that
        /// BuildFoundMatchesSql gives them.
        /// </summary>
        private MatchingPair BuildMatchingPair(IDataReader reader)
        {
            var matchPair = new MatchingPair {
                Record1ID = Convert.ToInt64(reader[0]),
                Record2ID = Convert.ToInt64(reader[1]),
                Score = Convert.ToDouble(reader["Score"]),
                Record1 = (byte[])reader["R1Value"],
                Record2 = (byte[])reader["R2Value"]
            };

            return matchPair;
        }

        /// <summary>
        /// Yields the same reader object for every row, so each item is valid only until the next
        /// step. The connection and reader are disposed when enumeration finishes or is abandoned.
        /// </summary>
        private IEnumerable<IDataReader> GetReader(string sql)
        {
            using (var connection = DbInfo.CreateAndOpenConnection())
            using (var command = Provider.CreateCommand(sql, connection))
            {
                command.CommandTimeout = DbInfo.CommandTimeOut;
                using (var reader = Provider.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        yield return reader;
                    }
                }
            }
        }

        /// <summary>
        /// Because rows arrive sorted by Record1ID and then by descending score, keeping only the
        /// first row for each Record1ID yields each record's best-scoring partner.
        /// </summary>
        public IEnumerable<MatchingPair> GetLookupResults(MatchPass pass, int index, bool returnMultiple = true)
        {
            var sql = GetLookupSql(pass);

            MatchingPair prevResult = null;

            using (var connection = DbInfo.CreateAndOpenConnection())
            {
                Provider.ExecuteNonQuery("Pragma cache_size=100000", connection);

                using (var command = Provider.CreateCommand(sql, connection))
                {
                    command.CommandTimeout = DbInfo.CommandTimeOut;
                    using (var reader = Provider.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            var result = BuildMatchingPair(reader);
                            if (prevResult != null && result.Record1ID == prevResult.Record1ID)
                            {
                                continue;
                            }
                                
                            prevResult = result;
                            yield return result;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// One stored or looked-up pair: the IDs and input values of both records and the pair's score.
    /// </summary>
    public class MatchingPair
    {
        public long Record1ID { get; set; }

        public long Record2ID { get; set; }

        public byte[] Record1 { get; set; }

        public byte[] Record2 { get; set; }

        public double Score { get; set; }
    }

    /// <summary>
    /// Values holds the grouped engine-field values in pass order, and Count holds the pair count
    /// for that group.
    /// </summary>
    public class MatchClusterInfo
    {
        public object[] Values { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// Values is set only when GetLargestCluster reads a row.
        /// </summary>
        public string ValueStr => Values.ToDelimitedString(",");
    }
}
