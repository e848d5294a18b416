/*
 * Buffers job trace items and writes them to the config database in bulk. Buffer capacity, batch
 * size and flush interval are read from the cluster's advanced runtime settings.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Persistence;

namespace Selmerel.DataTransfer
{
    public class JobTraceBulkWriter : BulkEntityWriter<TraceItem>, IJobTraceWriter
    {
        public JobTraceBulkWriter(IServerComponentHost host)
	        : base(host,
	               new DbPersister2<TraceItem>(host.DbInfo, true),
	               host.ClusterSettings.ServerRuntimeAdvanceConfig.JobTraceBufferCapacity,
	               host.ClusterSettings.ServerRuntimeAdvanceConfig.JobTraceBatchSize,
	               host.ClusterSettings.ServerRuntimeAdvanceConfig.JobTraceFlushInterval,
	               5000)
        {
        }

        protected override async Task ExecuteBulkFlushAsync(
	        IReadOnlyList<TraceItem> entities,
	        CancellationToken cancellationToken)
        {
	        // Each flush opens its own config-database connection, and the finally block disposes
	        // it even when the bulk insert throws or is cancelled.
	        var connection = _persister.DbInfo.CreateAndOpenConnection(HostConnectionUsage.ConfigDatabase);
	        try
	        {
		        await _persister.BulkInsertAsync(entities, connection, batchSize: BatchSize, cancellationToken: cancellationToken);
	        }
	        finally
	        {
		        connection?.Dispose();
	        }
        }

        protected override void PersistEntityIndividually(TraceItem entity, System.Data.IDbConnection connection)
        {
	        // Unlike the bulk path, this uses the connection the caller passes in and leaves that
	        // connection's lifetime to the caller.
	        _persister.Save(entity, connection);
        }

        public void Write(TraceItem item)
        {
	        // Auto-set timestamp if not provided
	        if (item.CreateDtTm == DateTime.MinValue)
	        {
		        item.CreateDtTm = DateTime.UtcNow;
	        }

	        // The returned task is discarded, so Write returns without waiting for the item to be
	        // buffered or stored.
	        _ = WriteAsync(item, CancellationToken.None);
        }
    }
}
