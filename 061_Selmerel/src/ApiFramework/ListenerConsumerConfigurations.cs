/*
 * Lists the listener's message consumers as ConsumerConfiguration entries keyed by consumer type.
 * TestMessageConsumer and JobCompletedConsumerService pass false as a second argument; the rest
 * pass only the type. CloudServiceConfigurator merges this set last and keeps the first entry per
 * type, so the entries here for PersistableItemChangedConsumerService, TenantConsumer and
 * TestMessageConsumer give way to those from the AI and worker sets.
 */
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Services;
using Selmerel.ApiFramework.Services.MassTransit;
using System;
using System.Collections.Generic;

namespace Selmerel.ApiFramework
{
    public class ListenerConsumerConfigurations : ConsumerConfigurations
    {
        public override Dictionary<Type, ConsumerConfiguration> GetConfigurations()
        {
            // A type listed twice in this initializer would throw when the dictionary is built,
            // because collection initializers call Add.
            return new Dictionary<Type, ConsumerConfiguration>
            {
                {typeof(TestMessageConsumer), new ConsumerConfiguration(typeof(TestMessageConsumer), false)},
                {typeof(TenantConsumer), new ConsumerConfiguration(typeof(TenantConsumer))},
                {
                    typeof(PersistableItemChangedConsumerService),
                    new ConsumerConfiguration(typeof(PersistableItemChangedConsumerService))
                },
                {
                    typeof(CreateDatabaseConnectionConsumerService),
                    new ConsumerConfiguration(typeof(CreateDatabaseConnectionConsumerService))
                },
                {
                    typeof(OpenDatabaseConnectionConsumerService),
                    new ConsumerConfiguration(typeof(OpenDatabaseConnectionConsumerService))
                },
                {
                    typeof(CloseDatabaseConnectionConsumerService),
                    new ConsumerConfiguration(typeof(CloseDatabaseConnectionConsumerService))
                },
                { typeof(LicenseUpdateListenerConsumer), new ConsumerConfiguration(typeof(LicenseUpdateListenerConsumer))},
                {typeof(JobCompletedConsumerService), new ConsumerConfiguration(typeof(JobCompletedConsumerService), false)},

            };
        }
    }
}
