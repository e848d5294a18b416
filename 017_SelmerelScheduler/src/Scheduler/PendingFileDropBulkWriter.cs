using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Scheduler.Scheduler;

public class PendingFileDropBulkWriter : BulkEntityWriter<PendingFileDrop>
{
    private IServerComponentHost _serverComponentHost;
    
    /// <summary>
    /// Records when pending file drops were last flushed, for consumers of LastUpdateDates.
    /// </summary>
    protected override void OnEntitiesFlushed(IReadOnlyList<PendingFileDrop> entities)
    {
        _serverComponentHost.LastUpdateDates.PendingFileDrop = DateTime.UtcNow;
    }
}
