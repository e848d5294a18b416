// Stand-in for the maker's Azure AD B2C sign-in registration (a sign-in service, which is not rebuilt here).
// Its values come from the application settings of the same names; each is empty where no setting is made.
using System.Configuration;

namespace Selmerel.DataContracts;

public static class AzureConstants
{
    public static readonly string ClientId = Setting(nameof(ClientId));
    public static readonly string TenantId = Setting(nameof(TenantId));
    public static readonly string RedirectUri = Setting(nameof(RedirectUri));

    /// <summary>
    /// Format of the B2C endpoint: {0} is the policy name, {1} "authorize" or "token".
    /// </summary>
    public static readonly string AzureB2CEndPoint = Setting(nameof(AzureB2CEndPoint));
    public static readonly string AzureB2CAuthorityUri = Setting(nameof(AzureB2CAuthorityUri));

    private static string Setting(string name) => ConfigurationManager.AppSettings["AzureB2C." + name] ?? string.Empty;
}
