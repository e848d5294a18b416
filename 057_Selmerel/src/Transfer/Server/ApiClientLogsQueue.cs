/*
 * Holds pending log builders in a concurrent queue and turns them into log items only when they
 * are drained. DequeueAllLogs empties the queue and builds each builder according to its concrete
 * type. Builders that throw or have an unrecognised type are skipped.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class ApiClientLogsQueue : ApiClientLogsQueueBase
{
    private readonly ConcurrentQueue<ILogBuilder> _LogsQueue;
    
    public ApiClientLogsQueue()
    {
        _LogsQueue = new ConcurrentQueue<ILogBuilder>();
    }

    public override long Count()
    {
        return _LogsQueue.Count;
    }
    
    public override ApiClientLogItemList DequeueAllLogs()
    {
        var list = new ApiClientLogItemList();
        // The loop checks the live count, so builders enqueued while draining are collected in the
        // same call.
        while (Count() != 0)
        {
            var item = SafeDequeue();
            if(item != null)
                list.Add(item);
        }

        return list;
    }

    private ApiClientLogItem SafeDequeue()
    {
        var deqeueResult = _LogsQueue.TryDequeue(out ILogBuilder logsBuilder);

        // Another consumer may take the last item between the count check and this call, in which
        // case nothing is added.
        if (!deqeueResult) return null;

        // A builder that throws gives null, so only its record is dropped and the rest of the
        // drain is kept.
        try
        {
            return BuildApiLogObject(logsBuilder);
        }
        catch
        {
            return null;
        }
    }

    private ApiClientLogItem BuildApiLogObject(ILogBuilder logsBuilder)
    {
        // Only these three builder types are recognised; any other type gives null and is left out
        // of the list.
        ApiClientLogItem item = logsBuilder switch
        {
            ApiClientLogsBuilder clientBuilder => clientBuilder.BuildObject(),
            ApiPublishingLogsBuilder publisher => publisher.BuildObject(),
            AuthLogsBuilder authBuilder => authBuilder.BuildObject(),
            _ => null
        };
        return item;
    }

    public override void EnqueueLogs(ILogBuilder item)
    {
        _LogsQueue.Enqueue(item);
    }
}
