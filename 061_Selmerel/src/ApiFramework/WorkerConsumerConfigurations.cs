/*
 * Lists the worker's message consumers as ConsumerConfiguration entries keyed by consumer type,
 * covering preview, job, file-drop, server-settings, license and AI-agent consumers. Two entries
 * pick their types from JaldaLinContext.RunMonolithServer, and two add GeneralFaultHandler with
 * message-retry settings. CloudServiceConfigurator merges this set after the AI set and before the
 * listener set, so its entries for TenantConsumer and TestMessageConsumer take precedence over the
 * listener's.
 */
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.WorkerServer;
using Selmerel.WorkerServer.Services;
using System;
using System.Collections.Generic;

namespace Selmerel.ApiFramework
{
    public class WorkerConsumerConfigurations : ConsumerConfigurations
    {
        /// <summary>
        /// A fresh dictionary is built on each call, so the RunMonolithServer choices follow the
        /// flag's value at that moment. The JobConsumer entry stays keyed by typeof(JobConsumer)
        /// even when its ConsumerType is MonolithJobConsumer, so the key and the type registered
        /// with MassTransit can differ.
        /// </summary>
        public override Dictionary<Type, ConsumerConfiguration> GetConfigurations()
        {
            // FileDropJobConsumer gets GeneralFaultHandler and, when RunMonolithServer is true,
            // MonolithFileDropJobConsumerDefinition in place of FileDropJobConsumerDefinition. It
            // sets retries to a count of 5 at 5-second intervals. PreviewJobConsumer gets the same
            // handler and retry values but passes no definition type.
            return new Dictionary<Type, ConsumerConfiguration>
            {
                {
                    typeof(DisposePreviewProcessConsumer),
                    new ConsumerConfiguration(typeof(DisposePreviewProcessConsumer))
                },
                {
                    typeof(TerminatePreviewJobConsumer),
                    new ConsumerConfiguration(typeof(TerminatePreviewJobConsumer))
                },
               
                {typeof(TaskExecutedConsumerService), new ConsumerConfiguration(typeof(TaskExecutedConsumerService))},
                {typeof(JobTerminationConsumer), new ConsumerConfiguration(typeof(JobTerminationConsumer))},
                {typeof(TenantConsumer), new ConsumerConfiguration(typeof(TenantConsumer), false)},
                {typeof(TestMessageConsumer), new ConsumerConfiguration(typeof(TestMessageConsumer), false)},
                {typeof(EndpointRequestQueueConsumer), new ConsumerConfiguration(typeof(EndpointRequestQueueConsumer), false)},
                {
                    typeof(FileDropJobConsumer),
                    new ConsumerConfiguration(typeof(FileDropJobConsumer), false, typeof(GeneralFaultHandler), JaldaLinContext.RunMonolithServer ? typeof(MonolithFileDropJobConsumerDefinition) : typeof(FileDropJobConsumerDefinition))
                    {
                        UseMessageRetries = true,
                        MessageRetryCount = 5,
                        MessageRetryIntervalSeconds = 5
                    }
                },
                {
                    typeof(JobConsumer),
                    new ConsumerConfiguration(JaldaLinContext.RunMonolithServer ? typeof(MonolithJobConsumer) : typeof(JobConsumer) , false, null, JaldaLinContext.RunMonolithServer ? typeof(MonolithJobConsumerDefinition) : typeof(JobConsumerDefinition))
                },
                { typeof(ServerPropertiesModifiedConsumer), new ConsumerConfiguration(typeof(ServerPropertiesModifiedConsumer), false)},
                { typeof(ClusterSettingsModifiedConsumer), new ConsumerConfiguration(typeof(ClusterSettingsModifiedConsumer), false)},
                { typeof(ServerProfileModifiedConsumer), new ConsumerConfiguration(typeof(ServerProfileModifiedConsumer), false)},
                { typeof(ServerConnectPropertiesGeneralModifiedConsumer), new ConsumerConfiguration(typeof(ServerConnectPropertiesGeneralModifiedConsumer), false)},
                {
                    typeof(PreviewJobConsumer),
                    new ConsumerConfiguration(typeof(PreviewJobConsumer), false, typeof(GeneralFaultHandler))
                    {
                        UseMessageRetries = true,
                        MessageRetryCount = 5,
                        MessageRetryIntervalSeconds = 5
                    }
                },
                {typeof(LicenseUpdateWorkerConsumer), new ConsumerConfiguration(typeof(LicenseUpdateWorkerConsumer))},
                { typeof(ServerDatabaseInfoModifiedWorkerConsumer), new ConsumerConfiguration(typeof(ServerDatabaseInfoModifiedWorkerConsumer), false)},
                { typeof(GeneralFaultHandler), new ConsumerConfiguration(typeof(GeneralFaultHandler), false)},
                {typeof(AiAgentMessageConsumer), new ConsumerConfiguration(typeof(AiAgentMessageConsumer))},
                { typeof(AiAgentTemplateMessageConsumer), new ConsumerConfiguration(typeof(AiAgentTemplateMessageConsumer), false)},
                { typeof(AiFunctionCallResponseConsumer), new ConsumerConfiguration(typeof(AiFunctionCallResponseConsumer))},
                { typeof(AiClientProjectTemplateRequestConsumer), new ConsumerConfiguration(typeof(AiClientProjectTemplateRequestConsumer))},
            };
        }
    }
}
