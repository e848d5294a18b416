/*
 * Forwards job status to the one subscriber registered for a process id, where the first
 * registration wins. Running statuses are held back, so subscribers hear only about states that
 * are not running.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.DataTransfer.MessageQueue;

public class TaskNotifier
{
    private readonly ConcurrentDictionary<long, ITaskSubscriber> _subscribers = new();

    public void RegisterSubscriber(ITaskSubscriber subscriber)
    {
        _subscribers.TryAdd(subscriber.ProcessId, subscriber);
    }

    public void UnregisterSubscriber(ITaskSubscriber subscriber)
    {
        _subscribers.TryRemove(subscriber.ProcessId, out _);
    }

    public void NotifySubscribers(long processId, JobStatus status, IJobMonitoringInfo info)
    {
        if (!_subscribers.TryGetValue(processId, out var value) || status.IsRunning())
            return;

        value.OnTaskExecuted(status, info);
    }
}
