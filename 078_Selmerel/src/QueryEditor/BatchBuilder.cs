/*
 * Creates a table-copy transfer batch whose source connection comes prefilled from the base class
 * defaults, plus a destination connection for database destinations.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.QueryEditor
{
    internal class BatchBuilder : BuilderBase
    {
        public TransferBatchTableCopy BuildBatch(DataProviderType sourceDataProvider, DbBatchDestinationType destinationType, DataProviderType destinationDataProvider)
        {
            var batch = new TransferBatchTableCopy
            {
                DbBatchDestinationType = destinationType,
                SourceDbInfo = GetDefaultSourceDbInfo(sourceDataProvider)
            };

            // Only a database destination gets a connection here; other destination types leave
            // DestinationDbInfo unset.
            if (destinationType == DbBatchDestinationType.Database)
            {
                batch.DestinationDbInfo = GetDefaultDestinationDbInfo(destinationDataProvider);
            }
            return batch;
        }
    }
}
