/*
 * Extends the cloud service initializer for the landlord product. After base setup it resolves the
 * tenant server from the built container, hands it the global multitenant config, then initializes
 * and starts it, in that order.
 */
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Multitenancy;
using Selmerel.Services;
using Selmerel.Transfer.Server;
using Microsoft.Extensions.DependencyInjection;

namespace MultitenantLandlordService;

public class LandlordServiceInitializer(
    ProgramArguments programArguments,
    string serviceName)
    : CloudServiceInitializer(ProductType.Landlord, programArguments, serviceName)
{
    public override void SetupServices(IServiceProvider serviceProvider)
    {
        base.SetupServices(serviceProvider);
        var tenantServer = serviceProvider.GetRequiredService<ITenantServer>();

        InitializeTenantServer(tenantServer);
    }

    private void InitializeTenantServer(ITenantServer tenantServer)
    {
        MultitenantConfig multiTenantConfig = JaldaLinContext.MultitenantConfig;
        // Throws ArgumentNullException before the tenant server is touched when no multitenant
        // config is present.
        ArgumentNullException.ThrowIfNull(multiTenantConfig, nameof(multiTenantConfig));

        tenantServer.SetMultitenantConfig(multiTenantConfig);
        tenantServer.Initialize();
        tenantServer.Start();
    }
}
