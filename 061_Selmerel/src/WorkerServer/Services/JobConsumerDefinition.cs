/*
 * Configures the JobConsumer endpoint from AppConfig. On Azure Service Bus it also adjusts locking
 * and delivery limits, so a message can stay held while its job runs.
 */
using Selmerel.Core.Multitenancy;
using MassTransit;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.MessageQueue;

namespace Selmerel.WorkerServer.Services;

public class JobConsumerDefinition : ConsumerDefinition<JobConsumer>
{
    private AppConfig _appConfig;

    public JobConsumerDefinition(AppConfig appConfig)
    {
        _appConfig = appConfig;
        ConcurrentMessageLimit = _appConfig.QueueConcurrentMessageLimit;
    }

    protected override void ConfigureConsumer(
        IReceiveEndpointConfigurator endpointConfigurator,
        IConsumerConfigurator<JobConsumer> consumerConfigurator,
        IRegistrationContext context
    )
    {
        endpointConfigurator.PrefetchCount = _appConfig.QueuePrefetchCount;
        endpointConfigurator.ConcurrentMessageLimit = _appConfig.QueueConcurrentMessageLimit;

        if (endpointConfigurator is IServiceBusReceiveEndpointConfigurator serviceBusConfigurator)
        {
            // A two-minute lock, renewed automatically for up to 24 hours, lets Consume keep
            // awaiting a long job without the message being released to another receiver. After
            // 101 deliveries, Service Bus dead-letters the message.
            serviceBusConfigurator.LockDuration = TimeSpan.FromMinutes(2);
            serviceBusConfigurator.MaxAutoRenewDuration = TimeSpan.FromHours(24);
            serviceBusConfigurator.MaxDeliveryCount = 101;
            serviceBusConfigurator.EnableDeadLetteringOnMessageExpiration = true;
        }
    }
}
