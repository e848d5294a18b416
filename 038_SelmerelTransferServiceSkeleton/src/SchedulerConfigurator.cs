using System;
using System.Collections.Generic;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Services;
using Selmerel.IntegrationService;
using Selmerel.Transfer;
using Microsoft.Extensions.Configuration;

namespace JobsOrchestrator;

/// <summary>
/// Configures the job orchestrator (scheduler) component: it consumes the tenant database and
/// licence change messages meant for the orchestrator, and the ends of its continuous and file-drop jobs.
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
        { typeof(FileDropJobCompletionConsumer), new ConsumerConfiguration(typeof(FileDropJobCompletionConsumer)) },
    };
}
