/*
 * Builds the landlord host from the base API bootstrapper, hands the built service provider to the
 * initializer, and reports the health-check route as the start URL.
 */
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Services;
using Selmerel.DataContracts.Multitenancy;
using Selmerel.Core.Multitenancy;
using Selmerel.Core;
using Microsoft.Extensions.Hosting;

namespace MultitenantLandlordService;

public class LandlordBootstrapper<TStartup>(CloudServiceInitializer appInit, int apiPort,
    int apiPortHttps = 0)
    : ApiServiceBootstrapper<TStartup>(appInit, apiPort, apiPortHttps)
    where TStartup : ApiServicesConfigurator
{
    protected override IHost Bootstrap(IHostBuilder hostBuilder, MultiTenantServerComponentGroup componentGroup = null)
    {
        IHost host = hostBuilder.Build();
        // Runs only after Build, because the service provider exists only once the host has been
        // built.
        appInit.SetupServices(host.Services);
        return host;
    }

    public override string GetServerStartUrl()
    {
        return "api/MultiTenant/HealthCheck";
    }
}
