using System.Globalization;
using Selmerel.Core;

namespace Selmerel.DataContracts;

/// <summary>
/// Signs in to Microsoft's identity platform (v2.0 endpoints) with the authorization code flow.
/// On creation it builds the authorization URI into the info, which the login form opens; the
/// code the form returns is then traded for tokens. Subclasses choose the scopes.
/// </summary>
public abstract class OAuth2AzureAuthenticatorBase : IOAuth2Authenticator
{
    private const string LoginEndpoint = "https://login.microsoftonline.com";

    protected OAuth2AzureAuthenticatorBase(OAuth2AutheticatorInfoBase autheticatorInfo)
    {
        OAuth2AutheticatorInfo = autheticatorInfo;
        OAuth2AutheticatorInfo.AuthorizationUri = SetupAuthorizationUri();
    }

    public OAuth2AutheticatorInfoBase OAuth2AutheticatorInfo { get; }

    /// <summary>
    /// The code returned by the authorization endpoint, kept for the token request.
    /// </summary>
    protected string AuthorizationCode { get; set; }

    /// <summary>
    /// offline_access keeps a refresh token available with every authorization.
    /// </summary>
    protected virtual string[] DefaultScopes { get; } = ["openid", "profile", "offline_access"];

    protected abstract string[] GetAuthenticationScopes();

    /// <summary>
    /// The scopes, space separated and escaped for a query string.
    /// </summary>
    protected string ScopesQuery => Uri.EscapeDataString(string.Join(" ", GetAuthenticationScopes()));

    /// <summary>
    /// The tenant of the info; "common" (any account) when none is set.
    /// </summary>
    protected string Tenant => string.IsNullOrWhiteSpace(OAuth2AutheticatorInfo.TenantId)
        ? "common"
        : OAuth2AutheticatorInfo.TenantId;

    protected string AuthorizeEndpoint => GetAuthorizeEndpoint();

    protected string TokenEndpoint => $"{LoginEndpoint}/{Tenant}/oauth2/v2.0/token";

    protected virtual string GetAuthorizeEndpoint() => $"{LoginEndpoint}/{Tenant}/oauth2/v2.0/authorize";

    protected virtual string SetupAuthorizationUri()
    {
        return string.Format(CultureInfo.InvariantCulture,
            "{0}?client_id={1}&response_type=code&response_mode=query&redirect_uri={2}&scope={3}",
            AuthorizeEndpoint, OAuth2AutheticatorInfo.ClientId,
            Uri.EscapeDataString(OAuth2AutheticatorInfo.RedirectUrl ?? string.Empty), ScopesQuery);
    }

    protected virtual string BuildAccessTokenQuery(string authorizationCode)
    {
        return string.Format(CultureInfo.InvariantCulture,
            "grant_type=authorization_code&code={0}&scope={1}&redirect_uri={2}&client_id={3}&client_secret={4}",
            Uri.EscapeDataString(authorizationCode ?? string.Empty), ScopesQuery,
            Uri.EscapeDataString(OAuth2AutheticatorInfo.RedirectUrl ?? string.Empty),
            OAuth2AutheticatorInfo.ClientId, Uri.EscapeDataString(OAuth2AutheticatorInfo.ClientSecret ?? string.Empty));
    }

    protected virtual string BuildRefreshTokenQuery(string refreshToken)
    {
        return string.Format(CultureInfo.InvariantCulture,
            "grant_type=refresh_token&refresh_token={0}&scope={1}&client_id={2}&client_secret={3}",
            Uri.EscapeDataString(refreshToken ?? string.Empty), ScopesQuery,
            OAuth2AutheticatorInfo.ClientId, Uri.EscapeDataString(OAuth2AutheticatorInfo.ClientSecret ?? string.Empty));
    }

    /// <summary>
    /// Trades the authorization code for tokens.
    /// </summary>
    public virtual async Task<WebAuthentication> RequestAuthorization(string authorizationCode)
    {
        AuthorizationCode = authorizationCode;
        var response = await OAuth2HelperMethods.PostRequestForTokenAsync(TokenEndpoint, BuildAccessTokenQuery(authorizationCode));
        return OAuth2HelperMethods.BuildAzureAuthResponse(OAuth2HelperMethods.ParseAzureToken(response));
    }

    /// <summary>
    /// Replaces the access token, refresh token and expiry of the authorization with new ones.
    /// </summary>
    public virtual async Task RequestRefreshTokenAsync(WebAuthentication Authorization)
    {
        var response = await OAuth2HelperMethods.PostRequestForTokenAsync(TokenEndpoint, BuildRefreshTokenQuery(Authorization.RefreshToken));
        var token = OAuth2HelperMethods.ParseAzureToken(response);

        Authorization.AccessToken = token.AccessToken;
        if (!string.IsNullOrEmpty(token.RefreshToken))
            Authorization.RefreshToken = token.RefreshToken;
        Authorization.TokenExpiryDateTime = OAuth2HelperMethods.GetTokenExpiryDateTimeInUTC(token.AccessToken);
    }
}
