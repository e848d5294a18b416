/*
 * Writes every queued log in one bulk insert. The queue is drained into a DataTable, which goes to
 * the provider's bulk insert together with a DataTableReader over the same table. GetRecords and
 * GetTableName are virtual, so a subclass can change the data source or the target table. A
 * failure is raised to the host and rethrown.
 */
using System;
using System.Data;
using System.Threading.Tasks.Dataflow;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server
{
    public class PublishingWriterBulk : PublishingLogWriterBase, IWritesPublishingLogs
    {
        public void Write()
        {
            try
            {

                // The queue is drained here, before the connection opens, so items taken out are
                // not restored if opening or inserting fails.
                var options = GetInsertOptions();

                using (var connection = Provider.CreateAndOpenConnection(DbInfo,Host,HostConnectionUsage.None))
                {
                    Provider.ExecuteBulkCommandInsert(connection, null, options);
                }
            }
            catch (Exception ex)
            {
                Host?.RaiseErrorEvent(new ErrorInfo(ex));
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
      

        /// <summary>
        /// Rows come from PublishingLogItemList, so the column names match the item's property
        /// names.
        /// </summary>
        protected virtual DataTable GetRecords()
        {
            return _Factory.DequeueAllLogs().ToDataTable();
        }

        protected virtual string GetTableName()
        {
            return "Request";
        }
    }
}
