/*
 * The ways a request can be processed, from sync and async to jobs.
 */
namespace Selmerel.DataContracts;

public enum RequestProcessingType
{
    Sync,
    Async,
    Both,
    Upload,
    Download,
    WebSocket,
    IQueryable,
    Job,
    WebService
}
