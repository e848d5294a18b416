/*
 * Runs Azure AD B2C sign-in with PKCE for the client. SetupAuthorizationUri creates a fresh
 * verifier and challenge, puts the challenge in the authorize URL, and keeps the verifier on this
 * instance. RequestAuthorization then stores the returned code and posts it with that verifier to
 * the token endpoint, so both calls must run on the same object and in that order. Refreshing goes
 * through the multitenant server proxy instead and replaces the tokens inside the given
 * WebAuthentication. Both endpoint URLs carry a B2C policy picked from the license manager and the
 * product type.
 */
using System.Globalization;
using System.Net;
using System.Net.Http;
using Selmerel.Core;
using Selmerel.QC.Infrastructure.TestCommon.Base.Core;
using static Selmerel.Localization.Localizable;
using static System.Uri;

namespace Selmerel.DataContracts;

public class OAuth2AzureB2CAuthenticator : OAuth2AzureLoginAuthenticator
{
    /// <summary>
    /// Filled by InitializePkceParams; the challenge goes into the authorize URL and the verifier
    /// into the later token request.
    /// </summary>
    private string CodeChallenge;
    private string CodeVerifier;

    /// <summary>
    /// Read through the shared context on every access, so it follows whichever server is current
    /// at the time.
    /// </summary>
    public ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

    public ITransferServerMultitenantProxy MultiTenantServer => JaldaLinContext.MultiTenantServer;

    /// <summary>
    /// offline_access asks the identity provider for a refresh token, which
    /// RequestRefreshTokenAsync relies on.
    /// </summary>
    protected override string[] DefaultScopes { get; } =
        ["profile", "openid", "email", "offline_access"];

    public OAuth2AzureB2CAuthenticator(OAuth2AutheticatorInfoBase authetnicatorInfo) : base(authetnicatorInfo)
    {
    }

    #region Public Methods

    /// <summary>
    /// Retrieves an access token based on the provided authorization code.
    /// </summary>
    /// <param name="authorizationCode">The authorization code returned from the authorization endpoint</param>
    /// <returns>An instance of <see cref="WebAuthentication"/> containing the authentication details</returns>
    /// <exception cref="Exception">If the access token could not be obtained</exception>
    public override async Task<WebAuthentication> RequestAuthorization(string authorizationCode)
    {
        // Any failure, whether from the HTTP post or from parsing the token, is rethrown as one
        // generic exception with the original as its inner exception.
        try
        {
            // Kept on the instance because BuildAuthTokenQuery and the refresh request read it
            // from there.
            AuthorizationCode = authorizationCode;
            var authToken = await GetAzureAccessToken();
            return OAuth2HelperMethods.BuildAzureAuthResponse(authToken);
        }
        catch (Exception e)
        {
            throw new Exception(Strings.FailedToObtainAuthorizationCode, e);
        }
    }

    #endregion Public Methods

    #region Protected Methods

    /// <summary>
    /// Retrieves an Azure OAuth token based on the authorization code
    /// </summary>
    /// <returns>An instance of <see cref="AzureToken"/> which contains the token details</returns>
    protected async Task<AzureToken> GetAzureAccessToken()
    {
        var uri = GetAccessTokenEndpoint();

        // The form body proves the PKCE verifier instead of sending a client secret, so
        // InitializePkceParams must already have run on this instance.
        var queryBuilder = BuildAuthTokenQuery();

        return OAuth2HelperMethods.ParseAzureToken(await OAuth2HelperMethods.PostRequestForTokenAsync(uri, queryBuilder));
    }

    protected Task<AzureToken> GetNewTokenUsingRefreshToken(string refreshToken)
    {
        var request = new TokenRequest
        {
            ClientId = OAuth2AutheticatorInfo.ClientId,
            ClientSecret = OAuth2AutheticatorInfo.ClientSecret,
            TenantId = OAuth2AutheticatorInfo.TenantId,
            RedirectUri = OAuth2AutheticatorInfo.RedirectUrl,
            Code = AuthorizationCode,
            ScopesQuery = ScopesQuery,
            RefreshToken = refreshToken,
        };

        // The proxy call is synchronous and its result is wrapped in a completed task. If there is
        // no multitenant server, the conditional access yields null. The local-account flag falls
        // back to false when the client or its user context is absent.
        var token = MultiTenantServer
            ?.RefreshAzureAuthToken(
                request,
                JaldaLinContext.Client?.UserContext?.IsB2CLocalAccount ?? false,
                JaldaLinContext.Client?.UserContext?.B2CPolicyName);

        // A missing server and a null reply both end here as a login failure.
        if (token is null)
        {
            throw new CPException(
                Messages.LoginFailed.Text);
        }

        return Task.FromResult(token);
    }

    /// <summary>
    /// Retrieves a new access token based on the provided authorization context.
    /// </summary>
    /// <param name="Authorization">An indstance of the <see cref="WebAuthentication"/> class from which the new access token is to be retrieved</param>
    /// <exception cref="CPException">If the new refresh token could not be obtained</exception>
    public override async Task RequestRefreshTokenAsync(WebAuthentication Authorization)
    {
        // Connection and name-resolution failures are rethrown unchanged, so an unreachable
        // service is not reported as an expired session. Every other failure, including the
        // CPException for a null token, becomes a SessionExpiredException.
        try
        {
            var newAccessToken = await GetNewTokenUsingRefreshToken(Authorization.RefreshToken);
            Authorization.AccessToken = newAccessToken.AccessToken;
            // The stored refresh token is replaced too, and the expiry is derived from the new
            // access token itself.
            Authorization.RefreshToken = newAccessToken.RefreshToken;
            Authorization.TokenExpiryDateTime =
                OAuth2HelperMethods.GetTokenExpiryDateTimeInUTC(newAccessToken.AccessToken);
        }
        catch (HttpRequestException e) when (e.HttpRequestError
                                             is HttpRequestError.ConnectionError
                                             or HttpRequestError.NameResolutionError)
        {
            // error while connecting to online azure authentication service
            throw;
        }
        catch (Exception e)
        {
            throw new SessionExpiredException(Messages.YourSessionHasExpired.Text, e);
        }
    }

    #endregion Protected Methods

    #region Private Methods

    protected override string BuildAccessTokenQuery(string authorizationCode)
    {
        // The redirect URI and secret are escaped here and the scopes query already is; the code and
        // client id are inserted as given.
        return string.Format(
            CultureInfo.InvariantCulture,
            "grant_type=authorization_code" +
            "&code={0}"
            + "&scope={1}"
            + "&redirect_uri={2}"
            + "&client_id={3}" +
            "&scopesQuery={4}"
            + "&client_secret={5}",
            authorizationCode,
            ScopesQuery,
            EscapeDataString(OAuth2AutheticatorInfo.RedirectUrl),
            OAuth2AutheticatorInfo.ClientId,
            ScopesQuery,
            EscapeDataString(OAuth2AutheticatorInfo.ClientSecret ?? string.Empty)
        );
    }

    protected override string SetupAuthorizationUri()
    {
        // Must run before the format below reads CodeChallenge.
        InitializePkceParams();
        // prompt=select_account makes the sign-in page offer a choice of account. The challenge
        // method comes from PkceUtility and has to match how the challenge was derived.
        return string.Format(
            CultureInfo.InvariantCulture,
            "{0}?client_id={1}"
            + "&response_type=code"
            + "&response_mode=query"
            + "&redirect_uri={2}"
            + "&scope={3}"
            + "&prompt={4}"
            + "&code_challenge={5}"
            + "&code_challenge_method={6}",
            AuthorizeEndpoint,
            OAuth2AutheticatorInfo.ClientId,
            EscapeDataString(OAuth2AutheticatorInfo.RedirectUrl),
            ScopesQuery,
            "select_account",
            CodeChallenge,
            PkceUtility.CodeChallengeMethod);
    }

    protected override string GetAuthorizeEndpoint()
    {
        // For example, AllowClientPreview true selects the signup_signin policy. So does
        // AllowClientPreview false with AllowEmbeddedServer true on ProductType.ClientFull. Every
        // other combination gets the signin-only policy.
        var policyName =
            JaldaLinContext.Client.LicenseManager.AllowClientPreview
            || (JaldaLinContext.Client.LicenseManager.AllowEmbeddedServer
                && JaldaLinContext.ProductType == ProductType.ClientFull)
                ? "B2C_1_signup_signin_local_account"
                : "B2C_1_signin_local_account";

        // The B2C endpoint template is filled with the policy name and the action segment, here
        // authorize.
        return string.Format(
            CultureInfo.InvariantCulture,
            AzureConstants.AzureB2CEndPoint, policyName, "authorize");
    }

    private string GetAccessTokenEndpoint()
    {
        // Repeats the choice in GetAuthorizeEndpoint; a change to one should be mirrored in the
        // other so the token request targets the policy that issued the code.
        var policyName =
            JaldaLinContext.Client.LicenseManager.AllowClientPreview
            || (JaldaLinContext.Client.LicenseManager.AllowEmbeddedServer
                && JaldaLinContext.ProductType == ProductType.ClientFull)
                ? "B2C_1_signup_signin_local_account"
                : "B2C_1_signin_local_account";

        return string.Format(
            CultureInfo.InvariantCulture,
            AzureConstants.AzureB2CEndPoint, policyName, "token");
    }

    /// <summary>
    /// Only the redirect URI is escaped; the client id, code and verifier are inserted as they are.
    /// </summary>
    private string BuildAuthTokenQuery()
    {
        return string.Format(
            CultureInfo.InvariantCulture,
            "grant_type=authorization_code" +
            "&client_id={0}"
            + "&code={1}"
            + "&redirect_uri={2}"
            + "&code_verifier={3}",
            OAuth2AutheticatorInfo.ClientId,
            AuthorizationCode,
            EscapeDataString(OAuth2AutheticatorInfo.RedirectUrl),
            CodeVerifier
        );
    }

    private void InitializePkceParams()
    {
        // A new pair is made on every call, so a code from an earlier authorize URL no longer
        // matches the stored verifier.
        CodeVerifier = PkceUtility.GenerateCodeVerifier();
        CodeChallenge = PkceUtility.GenerateCodeChallenge(CodeVerifier);
    }

    #endregion Private Methods
}
