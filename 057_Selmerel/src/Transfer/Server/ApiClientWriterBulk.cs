/*
 * Writes all queued API log records in one bulk insert. Write drains the shared queue into a
 * DataTable and wraps it with the target table and schema in insert options. It then opens a
 * connection and passes everything to the provider's bulk insert. Errors are reported to the host
 * and rethrown.
 */
using System;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class ApiClientWriterBulk : ApiLogWriterBase, IWritesApiClientLogs
    {
        public ApiClientWriterBulk(IServerComponentHost host) : base(host)
        {
        }

        public void Write()
        {
            try
            {
                var options = GetInsertOptions();

                if (options == null)
                    return;

                using var connection = Provider.CreateAndOpenConnection(DbInfo, Host, HostConnectionUsage.Create);
                Provider.ExecuteBulkCommandInsert(connection, null, options);
            }
            catch (Exception exception)
            {
                Host?.RaiseErrorEvent(new ErrorInfo(exception));
                throw;
            }
        }

        private BulkInsertOptions GetInsertOptions()
        {
            // The queue is drained before the connection opens, so the records are already removed
            // from the queue if opening or inserting fails.
            var records = GetRecords();
            var tableInfo = new TableInfo(GetTableName(), DbInfo.Schema);

            var options = new BulkInsertOptions
            {
                TableInfo = tableInfo,
                TableName = tableInfo.SchemaTableName,
                DataTable = records,
                DbInfo = DbInfo,
                Reader = new DataTableReader(records)
            };

            return options;
        }

        /// <summary>
        /// This is virtual so a subclass can supply rows from another source; the default drains
        /// the shared queue.
        /// </summary>
        protected virtual DataTable GetRecords()
        {
            var itemList = _Factory.DequeueAllLogs();
            var records = itemList.ToDataTable();

            return records;
        }

        /// <summary>
        /// Override this together with GetRecords to target another table in DbInfo's schema.
        /// </summary>
        protected virtual string GetTableName()
        {
            return "ApiLogs";
        }
    }
}
