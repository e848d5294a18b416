/*
 * Lists the AI-service message consumers as ConsumerConfiguration entries keyed by consumer type,
 * each built with the one-argument constructor. CloudServiceConfigurator merges this set first, so
 * its entries win when the worker or listener sets name the same type.
 */
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Services;
using System;
using System.Collections.Generic;

namespace Selmerel.ApiFramework
{
    public class AiServiceConsumerConfigurations : ConsumerConfigurations
    {
        public override Dictionary<Type, ConsumerConfiguration> GetConfigurations()
        {
            return new Dictionary<Type, ConsumerConfiguration>
            {
                {typeof(PersistableItemChangedConsumerService), new ConsumerConfiguration(typeof(PersistableItemChangedConsumerService))},
                {typeof(LicenseUpdateAiServiceConsumer), new ConsumerConfiguration(typeof(LicenseUpdateAiServiceConsumer))},
                {typeof(AiAgentRelayMessageConsumer), new ConsumerConfiguration(typeof(AiAgentRelayMessageConsumer))},
            };
        }
    }
}
