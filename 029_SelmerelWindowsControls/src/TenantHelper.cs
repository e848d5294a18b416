/*
 * Helpers for choosing a tenant of the signed-in user's organization and for refreshing the
 * session. LoadTenants fetches the organization's tenants. The eligibility checks match a tenant
 * by name and require it to be active and the user to be authorized for it.
 * TryAutoConnectingWithTenant stores the first eligible tenant's name on the client and on
 * TenantContext. The string overload of the check reports problems in error boxes, while the array
 * overload fails silently.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.WindowsControls;

public static class TenantHelper
{
    public static async Task<bool> CheckIfTenantIsEligibleToConnect(string tenantName)
    {
        var loadedTenants = await LoadTenants();
        // Names match case-insensitively under the current culture, so "Sales" finds "sales".
        var tenant = loadedTenants?.FirstOrDefault(t => t.Name.Equals(tenantName, StringComparison.CurrentCultureIgnoreCase));

        if (tenant == null)
            return false;

        if (tenant.IsActive is false)
        {
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.TheServerIsInActive.Text, tenant.Name));
            return false;
        }

        var isTenantReachable = false;

        try
        {
            isTenantReachable = await JaldaLinContext.MultiTenantServer.CheckIfUserAuthorizeForTenant(tenant.Name, JaldaLinContext.UserContext.Email);
        }
        catch (Exception ex)
        {
            // Any exception from the authorization call is shown to the user and counts as not
            // eligible.
            InfoBoxWPF.ShowError(ex.Message);
            return false;
        }

        if (isTenantReachable is false)
            return false;

        return true;
    }

    public static async Task<TenantInfoDTO[]> LoadTenants()
    {
        var organization = JaldaLinContext.UserContext.Organization;

        if (organization is null || string.IsNullOrWhiteSpace(organization?.Id.ToString()) || organization?.Id == Guid.Empty)
            throw new CPException(Localizable.Messages.OrganizationIdMustValid.Text);

        var tenants = await JaldaLinContext.MultiTenantServer?.LoadTenantsAsync(new TenantInfoFilter { OrganizationId = organization.Id.ToString() });

        // Only an empty array enters this branch: a null result makes the comparison false and is
        // returned as null. An empty array turns off reconnecting, logs the user out and then
        // throws.
        if (tenants?.Length == 0)
        {
            JaldaLinContext.Client.ConnectAgain = false;
            JaldaLinContext.UserAccess.LogoutUser();
            throw new CPException(Localizable.Messages.YourOrganizationHasNoTenant.Text);
        }

        return tenants;
    }

    public static async Task<bool> CheckIfTenantIsEligibleToConnect(TenantInfoDTO[] tenants, string tenantName)
    {
        var tenant = tenants?.FirstOrDefault(t => t.Name.Equals(tenantName, StringComparison.CurrentCultureIgnoreCase));

        if (tenant == null)
            return false;

        if (tenant.IsActive is false)
            return false;

        try
        {
            return await JaldaLinContext.MultiTenantServer.CheckIfUserAuthorizeForTenant(tenant.Name, JaldaLinContext.UserContext.Email);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static async Task<bool> TryAutoConnectingWithTenant(TenantInfoDTO[] tenants)
    {
        var organization = JaldaLinContext.UserContext.Organization;

        // A missing organization or an empty Id means no auto-connect, and unlike LoadTenants this
        // returns false instead of throwing.
        if (string.IsNullOrWhiteSpace(organization?.Id.ToString()) || organization?.Id == Guid.Empty)
            return false;

        if (tenants?.Length >= 1)
        {
            // Tenants are tried one at a time in array order, each with its own server
            // authorization call. The first eligible tenant wins, and the rest are not checked.
            foreach (var tenant in tenants)
            {
                var isAbleToConnectWithTenant = await CheckIfTenantIsEligibleToConnect(tenants, tenant.Name);

                if (isAbleToConnectWithTenant)
                {
                    JaldaLinContext.Client.TenantName = tenant.Name;
                    TenantContext.TenantName = tenant.Name;
                    return true;
                }
            }
        }

        return false;
    }

    public static void RefreshUserSession(string accessToken, User userDetails)
    {
        try
        {
            // Nothing is loaded when there is no current server. Roles are joined with commas, for
            // example ["Admin","Editor"] becomes "Admin,Editor".
            JaldaLinContext.Client.Servers.Current?.LoadPermissions(new AuthModel
            {
                AuthToken = accessToken,
                UserName = userDetails?.UserName,
                Email = userDetails?.EmailAddress,
                IsSuperUser = userDetails?.IsSuperUser,
                Name = userDetails?.Name,
                Roles = userDetails?.GetRoles() != null ? string.Join(",", userDetails?.GetRoles()) : null,
                OrganizationId = userDetails?.OrganizationId.ToString(),
                UserId = userDetails.Id
            });
        }
        catch (ServiceException) { }

        // Reached even when LoadPermissions threw a ServiceException, because that exception is
        // swallowed above.
        UserOptions.SaveOptions();
    }
}
