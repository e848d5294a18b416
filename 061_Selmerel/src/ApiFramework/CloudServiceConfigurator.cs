/*
 * Registers the shared services of a cloud host: the "AppConfig" settings, a token provider,
 * MassTransit on a configurable transport, a mediator, the Redis cache, merged consumer
 * configurations, a memory cache and timing services. ConfigureServices runs this once per process
 * behind a static flag, while ReConfigureServices repeats it every time it is called. The
 * MassTransit consumer and receive-endpoint callbacks read the ConsumerConfigurations property,
 * which derived hosts can override.
 */
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Transfer;
using MassTransit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;

namespace Selmerel.ApiFramework;

public abstract class CloudServiceConfigurator : IServiceConfigurator
{
    /// <summary>
    /// Static, so the flag is shared by every derived configurator in the process: after the first
    /// ConfigureServices call, later calls on any instance do nothing.
    /// </summary>
    private static bool IsServiceConfigured { get; set; }

    protected CloudServiceConfigurator(IConfiguration configuration)
    {
        // The base dictionary stays empty, so without an override of ConsumerConfigurations the
        // MassTransit callbacks below register no consumers and no endpoints.
        ConsumerConfigurations = new Dictionary<Type, ConsumerConfiguration>();
        // A missing AppConfig section makes Get return null, so construction fails with an
        // exception.
        AppConfig = configuration.GetSection("AppConfig").Get<AppConfig>() ??
            throw new Exception("AppConfig is not set in appsettings.json");
    }

    protected virtual Dictionary<Type, ConsumerConfiguration> ConsumerConfigurations { get; }

    protected AppConfig AppConfig { get; }

    /// <summary>
    /// Passed to SelmerelTimer in milliseconds, so one second becomes 1000.
    /// </summary>
    private readonly TimeSpan _timerInterval = TimeSpan.FromSeconds(1);

    /// <summary>
    /// DI configuration method that derived host classes may override.
    /// </summary>
    public virtual void ConfigureServices(IServiceCollection services)
    {
        if (IsServiceConfigured)
        {
            return;
        }

        ConfigureCoreServices(services);

        IsServiceConfigured = true;
    }

    private void ConfigureCoreServices(IServiceCollection services)
    {
        services.AddScoped<IProvidesHost, TenantServiceWithoutContext>();

        services.AddSingleton(AppConfig);

        // This builds a provider from the collection as it stands here. The token accessor
        // therefore sees only earlier registrations such as AppConfig and IProvidesHost, not those
        // made by the calls after it.
        BuildAzureServiceTokenAccessor(services);
        AddMassTransit(services);
        AddMediator(services);
        AddCacheService(services);
        AddConsumerConfigurationsService(services);
        services.AddMemoryCache();

        services.AddSingleton<ISelmerelTimer>(new SelmerelTimer((long)_timerInterval.TotalMilliseconds));
        services.AddSingleton<ICurrentTimeProvider, CurrentTimeProvider>();
        services.AddSingleton<IFileCopyWatcher, FileCopyWatcher>();
    }

    protected virtual void AddConsumerConfigurationsService(IServiceCollection services)
    {
        // The factory defers building the merged configurations until ConsumerConfigurations is
        // first resolved, and as a singleton it is built once per container.
        services.AddSingleton(_ => GetConsumerConfigurationsInstance());
    }

    protected virtual ConsumerConfigurations GetConsumerConfigurationsInstance()
    {
        // Sets are merged in a fixed order (AI, then worker, then listener) and the first entry
        // for a type is kept. For example, TenantConsumer is in both the worker and listener sets,
        // so the worker entry, built with false, survives.
        var allConsumers = new Dictionary<Type, ConsumerConfiguration>();

        AddConfigurationsSafely(allConsumers, new AiServiceConsumerConfigurations().GetConfigurations());
        AddConfigurationsSafely(allConsumers, new WorkerConsumerConfigurations().GetConfigurations());
        AddConfigurationsSafely(allConsumers, new ListenerConsumerConfigurations().GetConfigurations());


        return new GenericConsumerConfigurations(allConsumers);
    }

    private void AddConfigurationsSafely(Dictionary<Type, ConsumerConfiguration> allConsumers, IEnumerable<KeyValuePair<Type, ConsumerConfiguration>> configurations)
    {
        foreach (var config in configurations)
        {
            // Later duplicates are skipped, since Dictionary.Add would throw on an existing key.
            if (!allConsumers.ContainsKey(config.Key))
            {
                allConsumers.Add(config.Key, config.Value);
            }
        }
    }

    /// <summary>
    /// DI configuration method that derived host classes may override.
    /// This may get called multiple times during service life.
    /// </summary>
    public virtual void ReConfigureServices(IServiceCollection services)
    {
        ConfigureCoreServices(services);
    }

    protected virtual void AddCacheService(IServiceCollection services)
    {
        services.AddRedisService(AppConfig);
    }

    protected virtual void AddMediator(IServiceCollection services)
    {
        services.AddMediator(_ => { });
    }

    protected virtual void AddMassTransit(IServiceCollection services)
    {
        var massTransitConfigurator = new MassTransitConfigurator(AppConfig);

        // Maps the configured transport to the matching MassTransitConfigurator method; any other
        // value throws during service registration.
        Action<IBusRegistrationConfigurator, Action<IBusFactoryConfigurator, IBusRegistrationContext>> transportMethod = AppConfig.QueueTransport switch
        {
            MassTransitTransport.RabbitMq => massTransitConfigurator.UseRabbitMq,
            MassTransitTransport.AzureServiceBus => massTransitConfigurator.UseAzureServiceBus,
            MassTransitTransport.InMemory => massTransitConfigurator.UseInMemory,
            _ => throw new Exception("Invalid transport type")
        };

        massTransitConfigurator.AddMassTransitWithConsumers(
            services,
            ConfigureConsumers,
            transportMethod,
            ConfigureConsumerReceiveEndpoints);
    }

    public virtual void ConfigureConsumerReceiveEndpoints(
        IBusFactoryConfigurator cfg, IBusRegistrationContext context)
    {
        foreach (var config in ConsumerConfigurations.Values)
        {
            // Only configurations flagged IsInstanceSpecificEndpoint get an explicit receive
            // endpoint, named by their QueueName.
            if (!config.IsInstanceSpecificEndpoint)
            {
                continue;
            }

            cfg.ReceiveEndpoint(config.QueueName, ep =>
            {
                ep.ConfigureConsumer(context, config.ConsumerType);
            });
        }
    }

    public virtual void ConfigureConsumers(IBusRegistrationConfigurator busConfigurator)
    {
        foreach (var config in ConsumerConfigurations.Values)
        {
            busConfigurator.AddConsumer(config.ConsumerType, config.ConsumerDefinitionType);
            // The fault handler type is registered as a consumer in its own right, next to the
            // consumer it serves.
            if (config.HasFaultHandler)
            {
                busConfigurator.AddConsumer(config.FaultHandlerType);
            }
        }
    }

    private void BuildAzureServiceTokenAccessor(IServiceCollection services)
    {
        services.AddSingleton<IServiceTokenProvider, AzureServiceTokenProvider>();
        AzureTokenProviderAccessor.Configure(services.BuildServiceProvider());
    }
}
