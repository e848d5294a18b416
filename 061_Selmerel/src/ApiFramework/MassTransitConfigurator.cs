/*
 * Registers MassTransit with consumers and a transport chosen by the caller.
 * AddMassTransitWithConsumers adds the scheduler, the caller's consumers, an endpoint readiness
 * hook and a request client, then passes the endpoint callback to useTransport. useTransport is
 * meant to call UseRabbitMq, UseInMemory or UseAzureServiceBus. Each transport sets Newtonsoft
 * JSON, applies the tenant consume filter, runs the caller's endpoint setup and then
 * auto-configures the remaining endpoints. Only the Azure Service Bus path adds a kill switch,
 * delayed redelivery and immediate retry, with redelivery intervals from Backoff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.Oql;
using Selmerel.Services.Service;
using Selmerel.Transfer.Server;
using MassTransit;
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.ApiFramework;

public class MassTransitConfigurator
{
    /// <summary>
    /// Number of delayed-redelivery intervals generated for Azure Service Bus, so a message can be
    /// redelivered up to 100 times.
    /// </summary>
    public const int MaxDeliveryCount = 100;

    AppConfig _appConfig;

    public MassTransitConfigurator(AppConfig appConfig)
    {
        _appConfig = appConfig;
    }

    public IServiceCollection AddMassTransitWithConsumers(IServiceCollection services,
        Action<IBusRegistrationConfigurator> configureConsumers,
        Action<IBusRegistrationConfigurator, Action<IBusFactoryConfigurator, IBusRegistrationContext>> useTransport,
        Action<IBusFactoryConfigurator, IBusRegistrationContext> configureConsumerReceiveEndpoints = null)
    {
        services.AddMassTransit(busRegistrationConfigurator =>
        {
            busRegistrationConfigurator.AddServiceBusMessageScheduler();

            configureConsumers(busRegistrationConfigurator);

            // The callback runs for each endpoint that ConfigureEndpoints creates. On cloud, each
            // endpoint waits on AppReadyEndpointDependency before it starts receiving.
            busRegistrationConfigurator.AddConfigureEndpointsCallback((name, ep) =>
            {
                if (JaldaLinContext.IsCurrentlyRunningOnCloud)
                    ep.AddDependency(new AppReadyEndpointDependency());
            });

            busRegistrationConfigurator
                .AddRequestClient<StartPreviewJobQueueMessage>(TimeSpan.FromMinutes(5));

            // The transport is chosen last, after consumers and clients are registered, so that
            // its ConfigureEndpoints call can see them.
            useTransport(busRegistrationConfigurator, configureConsumerReceiveEndpoints);
        });

        return services;
    }

    public void UseRabbitMq(IBusRegistrationConfigurator busRegistrationConfigurator,
        Action<IRabbitMqBusFactoryConfigurator, IBusRegistrationContext> configureConsumerReceiveEndpoints)
    {
        busRegistrationConfigurator.UsingRabbitMq((context, cfg) =>
        {
            cfg.UseNewtonsoftJsonDeserializer(false);
            cfg.UseNewtonsoftJsonSerializer();

            // This lambda runs when the bus is built, not when services are registered, so missing
            // configuration surfaces at bus startup.
            var rabbitMqConfig = _appConfig.RabbitMqConfig
                                 ?? throw new CPInitializationException("RabbitMq configuration is not set in appsettings.json");

            cfg.Host(rabbitMqConfig.Host, "/",
                h =>
                {
                    h.Username(rabbitMqConfig.UserName);
                    h.Password(rabbitMqConfig.Password);
                });

            // The open generic filter is closed over each consumed message type, so it wraps every
            // consumer on this bus.
            cfg.UseConsumeFilter(typeof(TenantConsumeFilter<>), context);

            // Explicit endpoint setup runs before ConfigureEndpoints, which then creates receive
            // endpoints for the registered consumers.
            configureConsumerReceiveEndpoints?.Invoke(cfg, context);

            cfg.ConfigureEndpoints(context);
        });
    }

    public void UseInMemory(IBusRegistrationConfigurator busRegistrationConfigurator,
        Action<IInMemoryBusFactoryConfigurator, IBusRegistrationContext> configureConsumerReceiveEndpoints)
    {
        busRegistrationConfigurator.UsingInMemory((context, cfg) =>
        {
            cfg.UseNewtonsoftJsonDeserializer(false);
            cfg.UseNewtonsoftJsonSerializer();

            cfg.UseConsumeFilter(typeof(TenantConsumeFilter<>), context);

            configureConsumerReceiveEndpoints?.Invoke(cfg, context);

            cfg.ConfigureEndpoints(context);
        });
    }

    public void UseAzureServiceBus(IBusRegistrationConfigurator busRegistrationConfigurator,
        Action<IServiceBusBusFactoryConfigurator, IBusRegistrationContext> configureConsumerReceiveEndpoints)
    {
        busRegistrationConfigurator.UsingAzureServiceBus((context, cfg) =>
        {
            var serviceBusConfig = _appConfig.AzureServiceBusConfig
                                   ?? throw new CPInitializationException("Azure Service Bus configuration is not set in appsettings.json");

            var connectionString = serviceBusConfig.ConnectionString;
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new Exception("Azure Service Bus connection string is not set in appsettings.json");

            cfg.Host(connectionString);

            cfg.UseKillSwitch(options =>
            {
                // The kill switch is evaluated only after limit - 1 messages in the tracking
                // window; with a limit of 20 that is 19. Ten percent failures then trips it, and
                // it restarts after 10 minutes.
                options.ActivationThreshold = _appConfig.QueueConcurrentMessageLimit - 1;
                options.RestartTimeout = TimeSpan.FromMinutes(10);
                options.TrackingPeriod = TimeSpan.FromMinutes(5);
                options.TripThreshold = 10;
            });

            cfg.UseNewtonsoftJsonDeserializer(false);
            cfg.UseNewtonsoftJsonSerializer();

            cfg.UseServiceBusMessageScheduler();

            // The two ignored exception types fail the message without redelivery. Other failures
            // are scheduled again using the Backoff intervals.
            cfg.UseDelayedRedelivery(r =>
            {
                r.Ignore<JobAbortException>();
                r.Ignore<Transfer.TransferException>();

                // Trace: 10s, 12.5s, 15.625s, 19.53s and so on. Because 10 × 1.25^16 is about
                // 355s, the seventeenth interval and every later one is capped at 300s.
                var intervals = Backoff(MaxDeliveryCount, TimeSpan.FromSeconds(10), TimeSpan.FromMinutes(5)).ToArray();
                r.Intervals(intervals);
            });

            // Configured after redelivery, so these immediate retries run inside each delivery.
            // Only after the 5 retries are used up does delayed redelivery apply.
            cfg.UseMessageRetry(r =>
            {
                r.Handle<TimeoutException>();
                r.Handle<HttpRequestException>();
                r.Handle<DbProviderException>();
                r.Exponential(retryLimit: 5, minInterval: TimeSpan.FromSeconds(5), maxInterval: TimeSpan.FromMinutes(2), intervalDelta: TimeSpan.FromSeconds(2));
            });

            cfg.UseConsumeFilter(typeof(TenantConsumeFilter<>), context);

            configureConsumerReceiveEndpoints?.Invoke(cfg, context);

            cfg.ConfigureEndpoints(context);
        });
    }

    /// <summary>
    /// Yields exactly count values. The first is start, and each later value is the previous one
    /// times factor, capped at max; the cast to long drops fractional ticks.
    /// </summary>
    static IEnumerable<TimeSpan> Backoff(int count, TimeSpan start, TimeSpan max, double factor = 1.25)
    {
        var interval = start;
        for (var i = 0; i < count; i++)
        {
            yield return interval;

            interval = TimeSpan.FromTicks((long)Math.Min(max.Ticks, interval.Ticks * factor));
        }
    }
}
