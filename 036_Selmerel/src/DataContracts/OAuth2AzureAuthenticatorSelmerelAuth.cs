/*
 * Runs an Azure authorization-code login with PKCE. SetupAuthorizationUri creates a fresh verifier
 * and challenge and puts the challenge in the authorize URL. RequestAuthorization then exchanges
 * the returned code, together with the stored verifier, at the token endpoint. On Windows the
 * resulting access token is exchanged again through the multitenant server before it becomes a
 * WebAuthentication. Refreshing goes only through the multitenant server. Both calls must use the
 * same instance, in that order.
 */
using System.Globalization;
using System.Net;
using Selmerel.Core;
using Selmerel.QC.Infrastructure.TestCommon.Base.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataContracts;

public class OAuth2AzureAuthenticatorSelmerelAuth(OAuth2AutheticatorInfoBase autheticatorInfo) 
    : OAuth2AzureLoginAuthenticator(autheticatorInfo)
{
    /// <summary>
    /// Both are set only by InitializePkceParams. If no authorize URL was built first,
    /// string.Format writes an empty code_verifier.
    /// </summary>
    private string CodeChallenge;
    private string CodeVerifier;

    public ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

    public ITransferServerMultitenantProxy MultiTenantServer => JaldaLinContext.MultiTenantServer;
    
    protected override string[] DefaultScopes { get; } = ["profile", "openid", "email", "offline_access"];

    public override async Task<WebAuthentication> RequestAuthorization(string authorizationCode)
    {
        try
        {
            AuthorizationCode = authorizationCode;
            var azureAccessToken = await GetAzureAccessToken();

            // A null MultiTenantServer makes the null-conditional call yield a null token here.
            if (JaldaLinContext.IsWindows)
            {
                var refreshAuthToken = CreateTokenRequest(azureAccessToken.AccessToken);

                // destinations servers would be different (i.e tenants) and could be in WA or CA
                azureAccessToken = MultiTenantServer?.RefreshAzureAuthTokenWithAccessToken(refreshAuthToken);
            }

            return OAuth2HelperMethods.BuildAzureAuthResponse(azureAccessToken);
        }

        catch (ServiceException ex) when (ex?.ErrorInfo?.ExceptionClassName == typeof(SelmerelApiForbiddenException).FullName)
        {
            // This filtered catch must precede the general one: forbidden errors keep the server's
            // message, while all other failures get the generic FailedToObtainAuthorizationCode
            // text.
            throw new Exception(ex.Message, ex);
        }

        catch (Exception ex)
        {
            throw new Exception(Strings.FailedToObtainAuthorizationCode, ex);
        }
    }

    protected async Task<AzureToken> GetAzureAccessToken()
    {
        var query = BuildAuthTokenQuery();
        var response = await OAuth2HelperMethods.PostRequestForTokenAsync(TokenEndpoint, query);
        return OAuth2HelperMethods.ParseAzureToken(response);
    }

    private AzureToken GetNewTokenUsingRefreshToken(string refreshToken)
    {
        var tokenRequest = CreateTokenRequest(refreshToken);

        // If the client or user context is missing, the B2C local-account flag falls back to false
        // and the policy name to null.
        var token = MultiTenantServer?
            .RefreshAzureAuthToken(tokenRequest, JaldaLinContext.Client?.UserContext?.IsB2CLocalAccount
                    ?? false, JaldaLinContext.Client?.UserContext?.B2CPolicyName);

        if (token == null)
            throw new CPException(Messages.LoginFailed.Text);

        return token;
    }


    /// <summary>
    /// The work runs synchronously and updates Authorization in place, with the expiry read from
    /// the new access token.
    /// </summary>
    public override Task RequestRefreshTokenAsync(WebAuthentication Authorization)
    {
        try
        {
            var token = GetNewTokenUsingRefreshToken(Authorization.RefreshToken);
            Authorization.AccessToken = token.AccessToken;
            Authorization.RefreshToken = token.RefreshToken;
            Authorization.TokenExpiryDateTime = OAuth2HelperMethods.GetTokenExpiryDateTimeInUTC(token.AccessToken);
        }
        catch (HttpRequestException ex) when (ex.HttpRequestError is HttpRequestError.ConnectionError or HttpRequestError.NameResolutionError)
        {
            // Connection and name-resolution failures propagate unchanged, so callers can tell a
            // network outage from an expired session. Every other failure, including the
            // LoginFailed from a null token, becomes SessionExpiredException.
            throw;
        }
        catch (Exception ex)
        {
            throw new SessionExpiredException(Messages.YourSessionHasExpired.Text, ex);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// ScopesQuery fills both scope and scopesQuery. Only the redirect URL and the secret are
    /// URL-escaped, and a null secret is sent as empty.
    /// </summary>
    protected override string BuildAccessTokenQuery(string authorizationCode) => string.Format(CultureInfo.InvariantCulture,
        "grant_type=authorization_code&code={0}&scope={1}&redirect_uri={2}&client_id={3}&scopesQuery={4}&client_secret={5}",
        authorizationCode, ScopesQuery, Uri.EscapeDataString(OAuth2AutheticatorInfo.RedirectUrl),
        OAuth2AutheticatorInfo.ClientId, ScopesQuery, Uri.EscapeDataString(OAuth2AutheticatorInfo.ClientSecret ?? string.Empty));

    /// <summary>
    /// Every call regenerates the PKCE pair, so only a code issued for the most recently built URL
    /// matches the stored verifier.
    /// </summary>
    protected override string SetupAuthorizationUri()
    {
        InitializePkceParams();
        return string.Format(CultureInfo.InvariantCulture,
            "{0}?client_id={1}&response_type=code&response_mode=query&redirect_uri={2}&scope={3}&prompt={4}&code_challenge={5}&code_challenge_method={6}",
            AuthorizeEndpoint, OAuth2AutheticatorInfo.ClientId, Uri.EscapeDataString(OAuth2AutheticatorInfo.RedirectUrl),
            ScopesQuery, "select_account", CodeChallenge, PkceUtility.CodeChallengeMethod);
    }

    /// <summary>
    /// The PKCE code_verifier stands in for a client secret in this exchange.
    /// </summary>
    private string BuildAuthTokenQuery()
    {
        return string.Format(CultureInfo.InvariantCulture,
            "grant_type=authorization_code&client_id={0}&code={1}&redirect_uri={2}&code_verifier={3}",
            OAuth2AutheticatorInfo.ClientId,
            AuthorizationCode,
            Uri.EscapeDataString(OAuth2AutheticatorInfo.RedirectUrl),
            CodeVerifier);
    }

    private void InitializePkceParams()
    {
        CodeVerifier = PkceUtility.GenerateCodeVerifier();
        CodeChallenge = PkceUtility.GenerateCodeChallenge(CodeVerifier);
    }

    /// <summary>
    /// Used for both exchanges: RequestAuthorization passes the Azure access token into
    /// RefreshToken, and the refresh path passes a real refresh token.
    /// </summary>
    private TokenRequest CreateTokenRequest(string token)
    {
        return new TokenRequest
        {
            ClientId = OAuth2AutheticatorInfo.ClientId,
            ClientSecret = OAuth2AutheticatorInfo.ClientSecret,
            TenantId = OAuth2AutheticatorInfo.TenantId,
            RedirectUri = OAuth2AutheticatorInfo.RedirectUrl,
            Code = AuthorizationCode,
            ScopesQuery = ScopesQuery,
            RefreshToken = token
        };
    }
}
