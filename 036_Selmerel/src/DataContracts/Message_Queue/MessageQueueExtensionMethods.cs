/*
 * Lets callers publish a MassTransit message on a thread-pool task whose returned task is
 * discarded, so the caller never waits for the publish.
 */
using MassTransit;

namespace Selmerel.DataContracts.Message_Queue;

public static class MessageQueueExtensionMethods
{
    public static void PublishNoBlock<T>(this IBus bus, T message) where T : class
    {
        Task.Run(() => bus.Publish(message));
    }
}
