/*
 * Holds how one message consumer is wired to the bus: its type, its queue and error-queue names,
 * whether the endpoint is per-instance, an optional fault handler and retry settings. The queue
 * names are derived once in the constructor from the consumer type, so they do not change when
 * other properties are set later.
 */
using MassTransit;
using System;

namespace Selmerel.ApiFramework.Services
{
    public class ConsumerConfiguration
    {
        public Type ConsumerType { get; private set; }
        public string QueueName { get; private set; }
        public string FaultHandlerQueueName { get; private set; }
        public bool IsInstanceSpecificEndpoint { get; private set; }
        public bool HasFaultHandler => FaultHandlerType != null;
        public Type FaultHandlerType { get; set; }
        /// <summary>
        /// Retries are off by default, and the count and interval stay 0 until they are set.
        /// </summary>
        public bool UseMessageRetries { get; set; } = false;
        public int MessageRetryCount { get; set; } = 0;
        public int MessageRetryIntervalSeconds { get; set; } = 0;

        public ConsumerConfiguration(Type consumerType, bool isInstanceSpecificEndpoint = false, Type faultHandlerType = null, Type consumerDefinitionType = null)
        {
            ConsumerType = consumerType;
            QueueName = consumerType.GetConsumerName(false, isInstanceSpecificEndpoint);
            FaultHandlerQueueName = consumerType.GetConsumerName(true, isInstanceSpecificEndpoint);
            IsInstanceSpecificEndpoint = isInstanceSpecificEndpoint;
            FaultHandlerType = faultHandlerType;
            ConsumerDefinitionType = consumerDefinitionType;
        }

        public Type ConsumerDefinitionType { get; set; }
    }
}
