/*
 * Sends each test message back unchanged to its sender as the response and completes
 * synchronously.
 */
using Selmerel.DataContracts;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class TestMessageConsumer : IConsumer<QueueTestMessage>
{
    public Task Consume(ConsumeContext<QueueTestMessage> context)
    {
        context.Respond(context.Message);
        return Task.CompletedTask;
    }
}
