/*
 * Buffers PendingFileDrop entities and writes them in batches through a PendingFileDropPersister.
 * The capacity, batch size and flush interval come from the cluster's advanced runtime settings.
 * After each flush, the host's last-update time for pending file drops is set to the current UTC
 * time.
 */
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Scheduler.Scheduler;

public class PendingFileDropBulkWriter : BulkEntityWriter<PendingFileDrop>
{
    private IServerComponentHost _serverComponentHost;

    public PendingFileDropBulkWriter(IServerComponentHost host)
        : base(host,
            new PendingFileDropPersister(host),
            host.ClusterSettings.ServerRuntimeAdvanceConfig.PendingFileDropBulkWriterCapacity,
            host.ClusterSettings.ServerRuntimeAdvanceConfig.PendingFileDropBulkWriterBatchSize,
            host.ClusterSettings.ServerRuntimeAdvanceConfig.PendingFileDropBulkWriterFlushInterval)
    {
        _serverComponentHost = host;
    }
    
    protected override void OnEntitiesFlushed(IReadOnlyList<PendingFileDrop> entities)
    {
        _serverComponentHost.LastUpdateDates.PendingFileDrop = DateTime.UtcNow;
    }
}
