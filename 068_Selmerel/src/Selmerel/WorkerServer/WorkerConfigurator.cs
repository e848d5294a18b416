/*
 * Registers the worker's dependency-injection services on top of the shared cloud configuration,
 * adding telemetry and a Prometheus metrics service only when running on the cloud.
 */
using System.Collections.Generic;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Consumers;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Services;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Selmerel.WorkerServer;

public class WorkerConfigurator : CloudServiceConfigurator
{
    public WorkerConfigurator(IConfiguration configuration) : base(configuration)
    {
    }

	/// <summary>
	/// A fresh dictionary is built on every read of this property.
	/// </summary>
	protected override Dictionary<System.Type, ConsumerConfiguration> ConsumerConfigurations => 
		new WorkerConsumerConfigurations().GetConfigurations();

	public override void ConfigureServices(IServiceCollection services)
    {
        base.ConfigureServices(services);

        services.AddScoped<EndpointExecuterService>();

		if (JaldaLinContext.IsCurrentlyRunningOnCloud)
        {
            // The factory runs once, on first resolution; the container then constructs the
            // TelemetryClient registered below from this configuration.
            services.AddSingleton(_ =>
            {
                var configuration = TelemetryConfiguration.CreateDefault();
				configuration.ConnectionString = AppConfig.AzureApplicationInsightsConfig.ConnectionString;
				return configuration;
			});
            services.AddSingleton<TelemetryClient>();
        }

        services.AddScoped<IJobService, JobService>();
        services.AddScoped<IRequestPreprocessors, RequestPreprocessorsWorker>();
		services.AddScoped<IUserInfo, UserInfo>();
		
		if (JaldaLinContext.IsCurrentlyRunningOnCloud)
        {
			// The service instance is created here at registration time with the configured worker
			// port, not by the container.
			services.AddSingleton<IHostedService>(new PrometheusMetricsHostedService(AppConfig.PrometheusConfig.WorkerPort));
		}
    }
}
