/*
 * Sets fixed limits for MonolithJobConsumer: at most 40 messages processed at once and a prefetch
 * of 50, with no configuration lookup.
 */
using MassTransit;

namespace Selmerel.WorkerServer.Services;

/// <summary>
/// Monolith consumer definition — no AppConfig dependency.
/// </summary>
public class MonolithJobConsumerDefinition : ConsumerDefinition<MonolithJobConsumer>
{
    public MonolithJobConsumerDefinition()
    {
        ConcurrentMessageLimit = 40;
    }

    protected override void ConfigureConsumer(
        IReceiveEndpointConfigurator endpointConfigurator,
        IConsumerConfigurator<MonolithJobConsumer> consumerConfigurator
    )
    {
        endpointConfigurator.PrefetchCount = 50;
    }
}
