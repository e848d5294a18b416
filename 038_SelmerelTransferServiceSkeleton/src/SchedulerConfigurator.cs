using System;
using System.Collections.Generic;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Services;
using Selmerel.IntegrationService;
using Microsoft.Extensions.Configuration;

namespace JobsOrchestrator;

/// <summary>
/// Configures the job orchestrator (scheduler) component: it consumes the tenant database and
/// licence change messages meant for the orchestrator.
/// </summary>
public class SchedulerConfigurator : CloudServiceConfigurator
{
    public SchedulerConfigurator(IConfiguration configuration) : base(configuration)
    {
    }

    protected override Dictionary<Type, ConsumerConfiguration> ConsumerConfigurations => new()
    {
        { typeof(ServerDatabaseInfoModifiedJobOrchestratorConsumer), new ConsumerConfiguration(typeof(ServerDatabaseInfoModifiedJobOrchestratorConsumer), false) },
        { typeof(LicenseUpdateJobOrchestratorConsumer), new ConsumerConfiguration(typeof(LicenseUpdateJobOrchestratorConsumer)) },
        { typeof(ContinuousScheduledJobConsumer), new ConsumerConfiguration(typeof(ContinuousScheduledJobConsumer)) },
    };
}
