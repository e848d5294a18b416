/*
 * Adapts an AzureTokenProvider built from app config to IAzureAuthService. Each method passes its
 * token request straight to one provider method and returns that task without awaiting it:
 * authorization-code exchange, on-behalf-of refresh, account-type and policy-specific refresh, and
 * public-client refresh.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;

namespace MultitenantLandlordService.Services;

public class AzureAuthService: IAzureAuthService
{
    /// <summary>
    /// One provider per service instance, created in the constructor from the injected config.
    /// </summary>
    private readonly AzureTokenProvider _tokenProvider;

    public AzureAuthService(AppConfig config)
    {
        _tokenProvider = new AzureTokenProvider(config);
    }

    public Task<AzureToken> GetAccessTokenUsingCodeAsync(TokenRequest tokenRequestData)
    {
        return _tokenProvider.GetTokenUsingCodeAsync(tokenRequestData);
    }
    
    public Task<AzureToken> GetNewAccessTokenUsingExistingTokenAsync(TokenRequest tokenRequestData)
    {
        return _tokenProvider.RefreshTokenForOboFlowAsync(tokenRequestData);
    }

    public Task<AzureToken> RefreshAccessToken(TokenRequest tokenRequestData,bool IsLocalAccount, string policyName)
    {
        return _tokenProvider.RefreshTokenAsync(tokenRequestData,IsLocalAccount,policyName);
    }

    public Task<AzureToken> RefreshPublicClientAccessToken(TokenRequest tokenRequestData)
    {
        return _tokenProvider.RefreshTokenForPublicClientAsync(tokenRequestData);
    }
}
