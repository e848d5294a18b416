using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Server.Components.Authorization;
using Selmerel.Transfer;

namespace Selmerel.ApiFramework.Services;

/// <summary>
/// The landlord keeps its administrators in the tenant database; every other service, and an
/// unknown one, works on the users of the current tenant's server. No server gives no persister.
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
        return host == null ? null : new AuthPersister(host);
    }
}
