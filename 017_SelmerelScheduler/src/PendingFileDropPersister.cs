/*
 * Stores PendingFileDrop rows and builds the queries that claim them for processing.
 * GetNextPending loads the lowest-Id Dropped row whose LastMonitored is older than PollingSeconds.
 * GetNextCompleted loads a row through a query built by the database provider. Both run on the
 * caller's connection and transaction, so row locks taken by the query last until that transaction
 * ends. InsertIfNotExistsAndGetId treats UniqueKey as the identity of a drop, so repeated calls
 * for one file yield one row.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Scheduler
{
    public class PendingFileDropPersister : DbPersister2<PendingFileDrop>
    {
        /// <summary>
        /// Seconds a Dropped row's LastMonitored must be in the past before GetNextPending picks it
        /// again; the default is 10.
        /// </summary>
        private readonly int PollingSeconds;
        private readonly string NextReadyToStartQuery;
        private readonly IServerComponentHost Host;

        public PendingFileDropPersister(IServerComponentHost host, int pollingSeconds = 10)
            : base(host?.DbInfo, true)
        {
            Host = host;
            PollingSeconds = pollingSeconds;
            BuildGetNextReadyToStartQueryOld();
            NextReadyToStartQuery = Host.Provider.BuildGetNextReadyToStartQuery();
        }

        /// <summary>
        /// Persister bound to one tenant database, for callers that have no server host.
        /// </summary>
        public PendingFileDropPersister(DatabaseInfo dbInfo, int pollingSeconds = 10)
            : base(dbInfo, true)
        {
            PollingSeconds = pollingSeconds;
            NextReadyToStartQuery = dbInfo.GetProvider().BuildGetNextReadyToStartQuery();
        }

        /// <summary>
        /// Inserts the drop unless a row with the same UniqueKey exists, and returns the stored row
        /// (with its Id) either way.
        /// </summary>
        public PendingFileDrop InsertIfNotExistsAndGetId(PendingFileDrop fileDrop)
        {
            using (var connection = DbInfo.CreateAndOpenConnection())
            using (var transaction = connection.BeginTransaction())
            {
                // The lookup and the insert share one transaction. An existing row is returned as
                // stored, even if the other fields of the new drop differ.
                var existing = Query(SqlBinaryOperator.Create(nameof(PendingFileDrop.UniqueKey), fileDrop.UniqueKey), connection, transaction)
                    .FirstOrDefault();
                var stored = existing ?? InsertAndLoad(fileDrop, connection, transaction);
                transaction.Commit();
                return stored;
            }
        }

        private string NextPendingQuery
        {
            get
            {
                // The cutoff uses UTC and is rebuilt on each read so it moves with time. Example:
                // with 10 seconds at 12:00:30 UTC, only rows with LastMonitored before 12:00:20
                // match.
                var minDt = DateTime.UtcNow.AddSeconds(-PollingSeconds);

                var statusExpression = SqlBinaryOperator.Create("Status", DroppedFileStatus.Dropped.ToString());
                var dateExpression = SqlBinaryOperator.Create("LastMonitored", minDt, SqlBinaryOperatorType.LessThan);

                return BuildQueryForLockAndSelect(new SqlBinaryOperator(statusExpression, dateExpression, SqlBinaryOperatorType.And));
            }
        }

        public IEnumerable<PendingFileDrop> GetDroppedItems(long scheduleTaskId)
        {
            var filter = new PendingFileDropFilter { Status = DroppedFileStatus.Dropped, ScheduledTaskId = scheduleTaskId };
            // Uses the host's connection for select work rather than a connection from DbInfo.
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Select))
            {
                return Query(filter, connection);
            }
        }

        /// <summary>
        /// True when any row has this submission id, whatever its status.
        /// </summary>
        public bool CheckSubmissionExsists(long submissionId)
        {
            var filter = new PendingFileDropSubmissionFilter { SubmissionId = submissionId };

            using (var connection = Host.DbInfo.CreateAndOpenConnection())
            {
                return Query(filter, connection).GetCount() > 0;
            }
        }

        public PendingFileDrop GetNextPending(IDbConnection connection, IDbTransaction transaction = null)
        {
            return LoadFirst(NextPendingQuery, connection, transaction);
        }

        public PendingFileDrop GetNextCompleted(IDbConnection connection, IDbTransaction transaction = null)
        {
            return LoadFirst(NextReadyToStartQuery, connection, transaction);
        }

        private string BuildGetNextReadyToStartQueryOld()
        {
            return BuildQueryForLockAndSelect(SqlBinaryOperator.Create("Status", DroppedFileStatus.DropCompleted.ToString()));
        }

        /// <summary>
        /// Builds one UPDATE statement that sets the lowest-Id DropCompleted row to JobQueued and
        /// returns all its columns through OUTPUT INSERTED, so claiming and reading happen in a
        /// single statement.
        /// </summary>
        private string BuildGetNextReadyToStartQueryNew()
        {
            var update = new SqlUpdate("PendingFileDrop");
            update.AddSet("Status", DroppedFileStatus.JobQueued.ToString());

            update.Output = new SqlOutput();
            var outputColumns = new PersisterSqlCodeDomBuilder(typeof(PendingFileDrop), Host.DbInfo)
                .BuildQueryCodeDom(typeof(PendingFileDrop))
                .Select.SelectItems.Cast<SqlSelectItemColumn>()
                .Select(item => item.Column.Name)
                .Select(item => new SqlSelectItemColumn(item, "INSERTED"));
            update.Output.SelectItems.AddRange(outputColumns);

            var subq = new SqlQuery("PendingFileDrop", "PFD1");
            subq.Select.AddColumn("Id", "PFD1");
            subq.Topn = new SqlTopn(1);

            subq.Where.AddBinaryExpression(new SqlColumn("Status", "PFD1"), DroppedFileStatus.DropCompleted.ToString(), SqlBinaryOperatorType.Equal);

            // Under SQL Server, UPDLOCK with HOLDLOCK keeps the chosen row locked from the
            // subquery to the update, so two servers cannot claim the same Id.
            subq.From.AddHints(new[] { "ROWLOCK", "HOLDLOCK", "UPDLOCK"});

            subq.OrderBy
                .AddColumn("Id", "PFD1");

            update.Where.AddExpression(new SqlBinaryOperator(new SqlColumn("Id", "PendingFileDrop"), new SqlSubquery(subq), SqlBinaryOperatorType.Equal), SqlBinaryOperatorType.And);

            return Host.DbInfo.GenerateSql(update);


        }


        /// <summary>
        /// Builds a top-1 select ordered by Id with the READPAST, ROWLOCK and UPDLOCK hints. Under
        /// SQL Server, inside a transaction the selected row keeps an update lock until commit, and
        /// rows locked by other transactions are skipped instead of waited on. This lets concurrent
        /// servers each take a different row.
        /// </summary>
        private string BuildQueryForLockAndSelect(SqlExpression filter)
        {
            var orderBy = new OrderBy[] { new OrderBy("Id") };

            var sqlQuery = new PersisterSqlCodeDomBuilder(typeof(PendingFileDrop), Host.DbInfo)
                .BuildQueryCodeDom(typeof(PendingFileDrop), filter, orderBy, new[] { "READPAST", "ROWLOCK", "UPDLOCK" });

            sqlQuery.Topn = new SqlTopn
            {
                Count = 1
            };

            return Host.DbInfo.CreateSqlCodeGenerator(sqlQuery).GenerateSql();
        }




        private string BuildGetNextReadyToStartQuery()
        {
            var filter = SqlBinaryOperator.Create("Status", DroppedFileStatus.DropCompleted.ToString());
            return BuildQueryForLockAndSelect(filter);
        }
    }
}
