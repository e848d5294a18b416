/*
 * Two MassTransit consumer definitions for FileDropJobConsumer. One takes the concurrent-message
 * limit and prefetch count from AppConfig; the other, for monolith hosting, fixes them at 40 and
 * 50.
 */
using Selmerel.Core.Multitenancy;
using MassTransit;

namespace Selmerel.WorkerServer.Services;

public class FileDropJobConsumerDefinition : ConsumerDefinition<FileDropJobConsumer>
{
    private AppConfig _appConfig;

    public FileDropJobConsumerDefinition(AppConfig appConfig)
    {
        _appConfig = appConfig;
        ConcurrentMessageLimit = _appConfig.QueueConcurrentMessageLimit;
    }

    protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<FileDropJobConsumer> consumerConfigurator)
    {
        // Prefetch sets how many messages the endpoint pulls ahead of processing, separately from
        // the concurrency limit set in the constructor.
        endpointConfigurator.PrefetchCount = _appConfig.QueuePrefetchCount;
    }
}

/// <summary>
/// Monolith consumer definition — no AppConfig dependency.
/// </summary>
public class MonolithFileDropJobConsumerDefinition : ConsumerDefinition<FileDropJobConsumer>
{
    public MonolithFileDropJobConsumerDefinition()
    {
        ConcurrentMessageLimit = 40;
    }

    protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<FileDropJobConsumer> consumerConfigurator)
    {
        endpointConfigurator.PrefetchCount = 50;
    }
}
