/*
 * On an Azure Service Bus endpoint, gives NonJobConsumer a two-minute lock renewed automatically
 * for up to 24 hours, allows up to 101 deliveries and dead-letters expired messages; other
 * transports keep their defaults.
 */
using MassTransit;

namespace Selmerel.WorkerServer.Services
{
    public class NonJobConsumerDefinition : ConsumerDefinition<NonJobConsumer>
    {
        protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<NonJobConsumer> consumerConfigurator, IRegistrationContext context)
        {
            if (endpointConfigurator is IServiceBusReceiveEndpointConfigurator sbConfigurator)
            {
                sbConfigurator.LockDuration = TimeSpan.FromMinutes(2);
                sbConfigurator.MaxAutoRenewDuration = TimeSpan.FromHours(24);
                sbConfigurator.MaxDeliveryCount = 101;
                sbConfigurator.EnableDeadLetteringOnMessageExpiration = true;
            }
        }
    }
}
