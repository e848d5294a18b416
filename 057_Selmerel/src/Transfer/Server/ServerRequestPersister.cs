/*
 * Keeps a queue of server requests in the ServerRequestQueue table and removes them one at a time
 * or in batches, only for rows whose ServerName matches this host's resolved server name. The
 * constructor fixes that filter and an ascending-Id order. It then prepares reusable commands
 * whose shape depends on whether the provider uses select-for-update: either one combined dequeue
 * statement, or a load query plus a delete. Dequeue and DequeueBatch pick the matching path at
 * call time, and the batch paths build their SQL fresh on each call and run it inside a
 * read-committed transaction. DisposeCommands releases the prepared commands.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server
{
    internal class ServerRequestPersister : DbPersister2<ServerRequest>
    {
        private IServerComponentHost Host;
        private OrderBy[] OrderBys;
        /// <summary>
        /// Built once in the constructor from the resolved server name, so every dequeue and
        /// ClearAll are limited to that server's rows; a later change in the resolved name does not
        /// reach them.
        /// </summary>
        private SqlExpression WhereClause;
        /// <summary>
        /// Created only on the select-for-update path and null otherwise, which is why
        /// DisposeCommands checks it for null.
        /// </summary>
        private IDbCommand DeleteCommand;
        /// <summary>
        /// Shared by every single-row dequeue; each call reassigns its connection, and its
        /// transaction where one is used, before running it.
        /// </summary>
        private IDbCommand QueryCommand;

        private string ServerName => ServerNameResolver.GetResolvedServerName(Host);

        public ServerRequestPersister(IServerComponentHost host) : base(host.DbInfo, true)
        {
            Host = host;
            // Must be set before the command builders below run, since both embed WhereClause and
            // OrderBys in their SQL.
            WhereClause = SqlBinaryOperator.Create(nameof(ServerRequest.ServerName), ServerName);
            // Ascending Id puts the lowest Id first, so a single dequeue takes the lowest-Id row
            // for this server.
            OrderBys = new OrderBy[]
            {
                new OrderBy("Id", SortOrder.Ascending),
            };

            // Select-for-update providers get a separate load and delete command; others get one
            // statement built by BuildDequeueCodeDom.
            if (Host.DbInfo.GetProvider().UsesSelectForUpdate)
            {
                BuildMultiCommandDequeue();
            }
            else
            {
                BuildSingleQueryDequeueCommand();
            }
        }

        private void BuildSingleQueryDequeueCommand()
        {
            var builder = new PersisterSqlCodeDomBuilder(typeof(ServerRequest), Host.DbInfo);
            var sqlDelete = builder.BuildDequeueCodeDom(typeof(ServerRequest), WhereClause, OrderBys);

            QueryCommand = Host.Provider.CreateCommand(builder.GenerateSqlText(sqlDelete));
        }

        private void BuildMultiCommandDequeue()
        {
            var builder = new PersisterSqlCodeDomBuilder(typeof(ServerRequest), Host.DbInfo);
            var sqlQueries = builder.BuildDequeueWithLoadAndDelete(typeof(ServerRequest), WhereClause, OrderBys);

            // The builder returns the load query first and the delete second, and the assignments
            // depend on that order.
            QueryCommand = Host.Provider.CreateCommand(builder.GenerateSqlText(sqlQueries[0]));
            DeleteCommand = Host.Provider.CreateCommand(builder.GenerateSqlText(sqlQueries[1]));
        }

        /// <summary>
        /// Loads the first matching row and deletes it by Id inside one transaction on a fresh
        /// connection, committing only after the delete. Needs the commands from
        /// BuildMultiCommandDequeue, because DeleteCommand is null otherwise.
        /// </summary>
        public ServerRequest DequeueWithSelectAndDelete()
        {
            using (var conn = Host.CreateAndOpenConnection(HostConnectionUsage.LongRunningOperation))
            using (var tran = Host.Provider.BeginTransaction(conn, "Dequeue"))
            {
                // Both prepared commands are bound to this call's connection and transaction, so
                // the load and the delete run in the same transaction.
                QueryCommand.Connection = DeleteCommand.Connection = conn;
                QueryCommand.Transaction = DeleteCommand.Transaction = tran;

                var request = LoadFirst(QueryCommand);
                if (request == null)
                {
                    // Nothing is queued for this server, so the method returns without committing.
                    return null;
                }

                var deleteItem = new SqlDelete("ServerRequestQueue");
                deleteItem.Where.AddBinaryExpression(nameof(ServerRequest.Id), request.Id, SqlBinaryOperatorType.Equal);

                // Replaces the delete text prepared in the constructor with one for this request
                // only; for example, Id 42 yields a delete of row 42 alone.
                DeleteCommand.CommandText = Provider.CreateSqlCodeGenerator(deleteItem, DbInfo).GenerateSql();

                var deleted = Provider.ExecuteNonQuery(DeleteCommand);
                Provider.CommitTransaction(tran, "Dequeue");

                // If the delete removed no row, null is returned even though the transaction was
                // committed, so a caller only receives a request whose row this call deleted.
                return deleted == 0 ? null : request;
            }
        }

        /// <summary>
        /// Routes on the provider's select-for-update flag; the single-command path runs without an
        /// explicit transaction.
        /// </summary>
        public ServerRequest Dequeue()
        {
            if (!Host.Provider.UsesSelectForUpdate)
            {
                return SingleCommandDequeue();
            }

            return DequeueWithSelectAndDelete();
        }

        /// <summary>
        /// Returns up to batchSize of the lowest-Id requests for this server, removed in the same
        /// transaction that read them; an empty list means nothing was queued.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ServerRequest> DequeueBatch(int batchSize)
        {
            if (!Host.Provider.UsesSelectForUpdate)
            {
                return DequeueBatchSingleCommand(batchSize);
            }

            return DequeueBatchWithSelectAndDelete(batchSize);
        }

        /// <summary>
        /// Single-command batch dequeue: DELETE ... OUTPUT DELETED columns with a TOP N subquery,
        /// returning the deleted records within the same transaction.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<ServerRequest> DequeueBatchSingleCommand(int batchSize)
        {
            var sql = BuildBatchDequeueSql(batchSize);

            using (var conn = Host.CreateAndOpenConnection(HostConnectionUsage.LongRunningOperation))
            using (var tran = Host.Provider.BeginTransaction(conn, "ServerRequestQueue", IsolationLevel.ReadCommitted))
            {
                try
                {
                    // Created without a transaction and given one on the next line, so the
                    // statement runs inside tran.
                    using var cmd = Host.Provider.CreateCommand(sql, conn, (IDbTransaction)null);
                    cmd.Transaction = tran;

                    // Running the delete as a query returns its OUTPUT rows, which are the
                    // requests just removed.
                    var items = RunSqlQuery(cmd, true).ToList();

                    // An empty result leaves the transaction uncommitted, since no row was
                    // deleted.
                    if (items.Count > 0)
                    {
                        Provider.CommitTransaction(tran, "ServerRequestQueue");
                    }

                    return items;
                }
                catch
                {
                    // Rolling back on any failure puts deleted rows back in the queue before the
                    // exception is rethrown.
                    Provider.RollBackTransaction(tran, "ServerRequestQueue");
                    throw;
                }
            }
        }

        /// <summary>
        /// Select-for-update batch dequeue: SELECT with (UPDLOCK, READPAST) to lock rows,
        /// then DELETE the locked rows. Two separate commands needed.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<ServerRequest> DequeueBatchWithSelectAndDelete(int batchSize)
        {
            using (var conn = Host.CreateAndOpenConnection(HostConnectionUsage.LongRunningOperation))
            using (var tran = Host.Provider.BeginTransaction(conn, "ServerRequestQueue", IsolationLevel.ReadCommitted))
            {
                try
                {
                    var sql = BuildBatchSelectForUpdateSql(batchSize);

                    using var cmd = Host.Provider.CreateCommand(sql, conn, (IDbTransaction)null);
                    cmd.Transaction = tran;

                    // The lock hints keep the rows read here locked until the transaction ends, so
                    // the delete below removes exactly these rows.
                    var items = RunSqlQuery(cmd, true).ToList();

                    if (items.Count > 0)
                    {
                        // Example: reading Ids 4, 7 and 9 deletes exactly those three rows and
                        // then commits.
                        var ids = items.Select(i => i.Id).ToList();
                        var deleteSql = BuildDeleteByIdsSql(ids);
                        Host.Provider.ExecuteNonQuery(deleteSql, conn, tran);

                        Provider.CommitTransaction(tran, "ServerRequestQueue");
                    }

                    return items;
                }
                catch
                {
                    Provider.RollBackTransaction(tran, "ServerRequestQueue");
                    throw;
                }
            }
        }

        /// <summary>
        /// Build single-command batch dequeue SQL: DELETE FROM ... WHERE Id IN (SELECT TOP N Id ... WITH (READPAST, UPDLOCK, ...)) OUTPUT DELETED.*
        /// </summary>
        private string BuildBatchDequeueSql(int batchSize)
        {
            var table = new SqlTable("ServerRequestQueue");

            // Only these seven columns come back from the delete, so a ServerRequestQueue column
            // missing from this list is not returned.
            var sqlDelete = new SqlDelete
            {
                Table = table,
                Output = new SqlOutput
                {
                    SelectItems = new SqlSelectItemList
                    {
                        new SqlSelectItemColumn { Column = new SqlColumn { TableAlias = "DELETED", Name = "Id" } },
                        new SqlSelectItemColumn { Column = new SqlColumn { TableAlias = "DELETED", Name = "JobId" } },
                        new SqlSelectItemColumn { Column = new SqlColumn { TableAlias = "DELETED", Name = "SessionId" } },
                        new SqlSelectItemColumn { Column = new SqlColumn { TableAlias = "DELETED", Name = "ServerName" } },
                        new SqlSelectItemColumn { Column = new SqlColumn { TableAlias = "DELETED", Name = "CreateDtTm" } },
                        new SqlSelectItemColumn { Column = new SqlColumn { TableAlias = "DELETED", Name = "RequestType" } },
                        new SqlSelectItemColumn { Column = new SqlColumn { TableAlias = "DELETED", Name = "UserId" } },
                    }
                }
            };

            var subquery = new SqlQuery
            {
                Select = new SqlSelect()
            };

            var subFrom = new SqlTable("ServerRequestQueue");
            subquery.From = new SqlFrom { Table = subFrom };
            // READPAST skips rows locked by other transactions and UPDLOCK keeps two dequeuers
            // from claiming the same row, so concurrent batches do not overlap.
            subFrom.Hints.AddRange(["READPAST", "UPDLOCK", "ROWLOCK"]);
            // batchSize caps the subquery: a batchSize of 10 removes at most 10 rows, and the Id
            // ordering makes them the lowest Ids for this server.
            subquery.Topn = new SqlTopn { Count = batchSize };

            subquery.Select.SelectItems.Add(new SqlSelectItemColumn
            {
                Column = new SqlColumn { TableAlias = subFrom.Name, Name = "Id" }
            });

            // The server filter sits in the subquery, so the outer delete only touches Ids the
            // subquery selected.
            subquery.Where.AddExpression(WhereClause, SqlBinaryOperatorType.And);
            subquery.OrderBy.Columns.Add(new SqlOrderByColumn(new SqlColumn("Id")));

            // Build: WHERE Id IN (SELECT TOP N Id FROM ServerRequestQueue WITH (...) WHERE ServerName = '...')
            var inCondition = new SqlBinaryOperator
            {
                Left = new SqlColumn { TableAlias = table.Name, Name = "Id" },
                Operator = SqlBinaryOperatorType.In,
                Right = new SqlSubquery { SubQuery = subquery }
            };

            sqlDelete.Where.AddExpression(inCondition, SqlBinaryOperatorType.And);
            sqlDelete.AddHints("ROWLOCK", "UPDLOCK", "READPAST");

            return Provider.CreateSqlCodeGenerator(sqlDelete, DbInfo).GenerateSql();
        }

        /// <summary>
        /// Build SELECT TOP N ... WITH (UPDLOCK, READPAST, ROWLOCK) SQL for select-for-update batch dequeue.
        /// </summary>
        private string BuildBatchSelectForUpdateSql(int batchSize)
        {
            var table = new SqlTable("ServerRequestQueue");
            table.Hints.AddRange(["READPAST", "UPDLOCK", "ROWLOCK"]);

            var sqlQuery = new SqlQuery
            {
                ForUpdate = true,
                Topn = new SqlTopn { Count = batchSize },
                From = { Table = table },
                Select = new SqlSelect()
            };

            // Selects every column, unlike the single-command path, which returns a fixed list of
            // seven.
            sqlQuery.Select.AddStar();
            sqlQuery.Where.AddExpression(WhereClause, SqlBinaryOperatorType.And);
            sqlQuery.OrderBy.Columns.Add(new SqlOrderByColumn(new SqlColumn("Id")));

            return Provider.CreateSqlCodeGenerator(sqlQuery, DbInfo).GenerateSql();
        }

        /// <summary>
        /// Build DELETE WHERE Id IN (...) SQL for deleting by specific IDs.
        /// </summary>
        private string BuildDeleteByIdsSql(List<long> ids)
        {
            // Only called with a non-empty list, because the caller checks the count first; for
            // Ids 4, 7 and 9 the condition is Id IN (4, 7, 9). No server filter is added because
            // the Ids already came from the filtered select.
            var sqlDelete = new SqlDelete("ServerRequestQueue", null);

            var inList = new SqlInList(ids.Select(id => new SqlConstant(id)));
            var inCondition = new SqlBinaryOperator(new SqlColumn("Id"), inList, SqlBinaryOperatorType.In);
            sqlDelete.Where.AddExpression(inCondition, SqlBinaryOperatorType.And);

            return Provider.CreateSqlCodeGenerator(sqlDelete, DbInfo).GenerateSql();
        }

        /// <summary>
        /// Runs the prepared combined statement on a fresh connection and returns its first row, or
        /// null when nothing is queued for this server.
        /// </summary>
        private ServerRequest SingleCommandDequeue()
        {
            using (var conn = Host.CreateAndOpenConnection(HostConnectionUsage.LongRunningOperation))
            {
                QueryCommand.Connection = conn;
                return LoadFirst(QueryCommand);
            }
        }

        /// <summary>
        /// DeleteCommand exists only on the select-for-update path, hence the null-conditional
        /// calls.
        /// </summary>
        public void DisposeCommands()
        {
            QueryCommand?.Dispose();
            DeleteCommand?.Dispose();
        }

        /// <summary>
        /// Deletes every queued request for this server without a transaction and returns the
        /// affected row count reported by the provider.
        /// </summary>
        internal int ClearAll()
        {
            var sqlDelete = new SqlDelete("ServerRequestQueue");
            sqlDelete.Where.AddExpression(WhereClause, SqlBinaryOperatorType.And);
            using (var conn = Host.CreateAndOpenConnection(HostConnectionUsage.LongRunningOperation))
            {
                var sql = Provider.CreateSqlCodeGenerator(sqlDelete, Host.DbInfo).GenerateSql();
                return Host.Provider.ExecuteNonQuery(sql, conn);
            }
        }
    }
}
