namespace Selmerel.DataContracts;

/// <summary>
/// Sync, Async or Both, as declared through ISupportRequestProcessingType.
/// </summary>
public enum RequestProcessingType
{
    Sync,
    Async,
    Both,
    Synchronous,
    Upload,
    Download,
    Asynchronous,
    WebSocket,
    SyncAndAll,
    Mixed,
    IQueryable,
    Job,
    WebService
}
