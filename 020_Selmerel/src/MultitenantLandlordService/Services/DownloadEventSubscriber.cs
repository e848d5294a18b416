/*
 * Listens for download events from the start and records each downloaded file's temporary copy in
 * the tenant's file cache. The cache entry maps FilePath to TempFilePath.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events.FileEvents;

namespace MultitenantLandlordService.Services;

public class DownloadEventSubscriber : BaseEventSubscriber
{
    public override string Name { get; } = nameof(DownloadEventSubscriber);
    public override bool IsListening { get; protected set; } = true;

    public void EventRaised(DownloadEvent downloadEvent)
    {
        // A download with no temp file has nothing to cache, so it is skipped.
        if (string.IsNullOrEmpty(downloadEvent.TempFilePath))
        {
            return;
        }
        TenantContext.FilesCache.AddTempFile(downloadEvent.FilePath, downloadEvent.TempFilePath);
    }
}
