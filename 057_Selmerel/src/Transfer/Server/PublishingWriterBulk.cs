/*
 * Takes all queued publishing logs from the factory as a DataTable and writes them to one table
 * with a single bulk insert over a newly opened server connection. Subclasses can change the rows
 * or the target table by overriding GetRecords and GetTableName. Any failure is passed to the
 * host's error event when a host is set, and is then rethrown.
 */
using System;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class PublishingWriterBulk : PublishingLogWriterBase, IWritesPublishingLogs
    {
        public void Write()
        {
            try
            {
                BulkInsertOptions insertOptions = GetInsertOptions();

                using IDbConnection connection = Provider.CreateAndOpenConnection(DbInfo, Host, HostConnectionUsage.Server);
                // The options carry the target table, the rows and a reader over those same rows.
                Provider.ExecuteBulkCommandInsert(connection, null, insertOptions);
            }
            catch (Exception exception)
            {
                Host?.RaiseErrorEvent(new ErrorInfo(exception));
                // Rethrowing keeps the original stack trace after the host has been told.
                throw;
            }
        }

        private BulkInsertOptions GetInsertOptions()
        {
            var records = GetRecords();

            return new BulkInsertOptions
            {
                TableName = GetTableName(),
                DataTable = records,
                DbInfo = DbInfo,
                Reader = new DataTableReader(records)
            };
        }

        protected virtual DataTable GetRecords()
        {
            return _Factory.DequeueAllLogs().ToDataTable();
        }

        protected virtual string GetTableName()
        {
            // Default target table when no subclass overrides it.
            return "Request";
        }

        public PublishingWriterBulk(IServerComponentHost host) : base(host) { }
    }
}
