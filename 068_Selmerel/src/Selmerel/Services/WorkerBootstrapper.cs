/*
 * Hosts a worker process by extending the cloud bootstrapper. The generic host gets a fixed
 * shutdown timeout, and its services come from a TStartup configurator built from the same
 * configuration. Worker-server counters are zeroed before the base bootstrap runs.
 */
using System;
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.Events.ServerEvents;
using Selmerel.Localization;
using Selmerel.WorkerServer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Selmerel.Services;

public class WorkerBootstrapper<TStartup> : CloudAppBootstrapper where TStartup : WorkerConfigurator
{
    public WorkerBootstrapper(AppInitializer appInitializer) : base(appInitializer)
    {
    }

	protected override IHostBuilder CreateHostBuilder(string[] args, IConfiguration configuration)
	{
		return base.CreateHostBuilder(args, configuration)
			.ConfigureHostOptions(o =>
			{
				// set shortened shutdown timeout to give
				// pods more time to shut down gracefully
				o.ShutdownTimeout = TimeSpan.FromSeconds(55);
			})
			.ConfigureServices((_, services) =>
			{
				// Activator needs TStartup to expose a public constructor that accepts the
				// IConfiguration passed to CreateHostBuilder; otherwise it throws.
				var startup = (TStartup)Activator.CreateInstance(typeof(TStartup), configuration);

				if (startup == null)
				{
					throw new InvalidOperationException("Failed to create instance of TStartup");
				}

				startup.ConfigureServices(services);
			});
	}

	protected override IHost Bootstrap(IHostBuilder hostBuilder, MultiTenantServerComponentGroup componentGroup = null)
	{
        // Both counters are raised as zero under the worker-server label before the host is built.
        JaldaLinContext.EventManager.RaiseEvent(new RunningProcessesUpdatedEvent(0, Localizable.Messages.WorkerServer.Text));
        JaldaLinContext.EventManager.RaiseEvent(new PendingCountUpdatedEvent(0, Localizable.Messages.WorkerServer.Text));

        return base.Bootstrap(hostBuilder, componentGroup);
	}
}
