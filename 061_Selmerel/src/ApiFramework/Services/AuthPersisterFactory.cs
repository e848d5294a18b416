using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Server.Components.Authorization;
using Selmerel.Transfer;

namespace Selmerel.ApiFramework.Services;

/// <summary>
/// The landlord keeps its administrators in the tenant database; every other service, and an
/// unknown one, works on the users of the current tenant's server. The monolith serves the
/// landlord's routes too, whose path names no tenant: they work on the users of the default
/// tenant, the one a cloud deployment manages its tenants from. No server gives no persister.
/// </summary>
public class AuthPersisterFactory : IAuthPersisterFactory
{
    public IAuthPersister CreateAuthPersister(ApiService? serviceType, IProvidesHost tenantService)
    {
        if (serviceType == ApiService.Landlord)
        {
            return new AuthPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
        }

        var host = tenantService.GetCurrentServer();
        if (host == null && serviceType == ApiService.Platform)
            host = tenantService.GetHost(MultiTenancyConstants.StrDefault);

        return host == null ? null : new AuthPersister(host);
    }
}
