/*
 * Declares the queue contract the writers use: a count, a drain of everything as log items, and an
 * enqueue of a builder.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public abstract class ApiClientLogsQueueBase : IApiClientLogsQueue
{
    public abstract long Count();
    public abstract ApiClientLogItemList DequeueAllLogs();
    public abstract void EnqueueLogs(ILogBuilder item);
}
