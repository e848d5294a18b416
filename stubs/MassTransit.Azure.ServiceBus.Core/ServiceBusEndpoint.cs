// Stand-in for the Azure Service Bus endpoint types of MassTransit.Azure.ServiceBus.Core (no registry here serves
// it): the in-memory transport offers no Service Bus endpoint and adds no Service Bus message context, so callers
// that ask for them take their other branch.
namespace MassTransit
{
    /// <summary>
    /// Broker settings of an Azure Service Bus queue endpoint.
    /// </summary>
    public interface IServiceBusReceiveEndpointConfigurator : IReceiveEndpointConfigurator
    {
        TimeSpan LockDuration { set; }

        TimeSpan MaxAutoRenewDuration { set; }

        int MaxDeliveryCount { set; }

        bool EnableDeadLetteringOnMessageExpiration { set; }
    }

    /// <summary>
    /// The broker's view of a received Azure Service Bus message.
    /// </summary>
    public interface ServiceBusMessageContext
    {
        /// <summary>
        /// How many times the broker has delivered the message, this delivery included.
        /// </summary>
        int DeliveryCount { get; }
    }
}
