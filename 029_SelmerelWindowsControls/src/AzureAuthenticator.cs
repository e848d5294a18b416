/*
 * Wraps the OAuth2 library for Azure sign-in. GetAppConfig builds the settings from AzureConstants
 * for a given authenticator type, and both interactive sign-in and silent refresh build their
 * OpenID Connect calls from that config. The web refresh path goes through the multi-tenant server
 * instead and turns a missing result into a CPException.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls;

public static class AzureAuthenticator
{
    /// <summary>
    /// A static initializer runs once, so this keeps the object the user context held when the
    /// class was first used; TryRefreshingAccessToken passes in and returns this same instance.
    /// </summary>
    public static WebAuthentication AuthInfo = JaldaLinContext.UserContext.WebAuthentication;

    public static OAuth2AutheticatorInfoBase GetAppConfig(OAuth2Authenticators authType)
    {
        return new OAuth2AutheticatorInfoBase
        {
            ClientId = AzureConstants.ClientId,
            TenantId = AzureConstants.TenantId,
            RedirectUrl = AzureConstants.RedirectUri,
            AccountType = AccountType.OwnOrganization,
            OAuth2Authenticator = authType
        };
    }

    /// <summary>
    /// Defaults to OAuth2Authenticators.None and only awaits AuthenticateUser.
    /// </summary>
    public static async Task<WebAuthentication> PerformUserAuthentication(OAuth2Authenticators authType = OAuth2Authenticators.None)
    {
        return await AuthenticateUser(authType);
    }

    private static bool ShouldPromptUserForLogin(WebAuthentication webAuthentication)
    {
        // True when there is no usable token (null object, or a null or whitespace access token)
        // or when auto-login is turned off.
        return string.IsNullOrWhiteSpace(webAuthentication?.AccessToken) ||
               !JaldaLinContext.Client.UserContext.AutoLogin;
    }

    public static async Task<WebAuthentication?> TryRefreshingAccessToken(OAuth2Authenticators authType = OAuth2Authenticators.None)
    {
        try
        {
            var config = GetAppConfig(authType);
            var authenticator = OAuth2AuthenticatorFactory.GetOAuth2Authenticator(OAuth2AuthenticatorProtocol.OpenIDConnect, config);

            // Returns the shared AuthInfo object, not a new one; any failure from the factory or
            // the refresh request propagates to the caller.
            await authenticator.RequestRefreshTokenAsync(AuthInfo);
            return AuthInfo;
        }
        catch
        {
            throw;
        }
    }

    private static async Task<WebAuthentication> AuthenticateUser(OAuth2Authenticators authType)
    {
        var printIntentConfig = GetAppConfig(authType);

        // Users-type info built from the same config is passed to the OpenID Connect user
        // authorization, and its result is returned unchanged.
        var info = OAuth2AuthenticatorInfoFactory.GetOAuth2AuthenticatorInfoType(printIntentConfig,
            OAuth2AuthenticatorInfoType.Users);

        var auth =
            await OAuth2Authorization.GetUsersOAuth2Authorization(OAuth2AuthenticatorProtocol.OpenIDConnect, info, false);

        return auth;
    }

    /// <summary>
    /// Runs synchronously and returns a completed task. It uses fixed scopes including
    /// offline_access and throws the localized login-failed CPException when the server is absent
    /// or returns null.
    /// </summary>
    public static Task<AzureToken?> RefreshTokenForWeb(string refreshToken, bool IsLocalAccount, string policyName)
    {
        var loginModel = new TokenRequest()
        {
            ClientId = AzureConstants.ClientId,
            TenantId = AzureConstants.TenantId,
            RedirectUri = AzureConstants.RedirectUri,
            ScopesQuery = "profile openid email offline_access",
            RefreshToken = refreshToken
        };

        var result = JaldaLinContext.MultiTenantServer?.RefreshAzureAuthToken(loginModel, IsLocalAccount, policyName);

        if (result == null)
        {
            throw new CPException(Localizable.Messages.LoginFailed.Text);
        }

        return Task.FromResult(result);
    }
}
