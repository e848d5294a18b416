/*
 * Requests OAuth2 tokens for the authorization-code, on-behalf-of and refresh flows. Each method
 * copies the client secret into the request and lets the query builder shape the form body and
 * pick the endpoint. It then posts through OAuth2HelperMethods and parses the reply into an
 * AzureToken.
 */
using System.Net.Http.Headers;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Core.Multitenancy;

namespace MultitenantLandlordService.Services;

public class AzureTokenProvider
{
    private bool _isConfigValidated = false;
    private readonly EntraIdConfig? _config;
    private readonly IAzureTokenQueryBuilder _queryBuilder;

    public AzureTokenProvider(AppConfig config)
    {
        _config = config.AzureB2CEntraIdConfig;
        _queryBuilder = new AzureTokenQueryBuilder();
    }

    /// <summary>
    /// Validation runs only on the first successful read. If Validate throws, the flag stays false
    /// and the next read tries again.
    /// </summary>
    public EntraIdConfig? Config
    {
        get
        {
            if (_isConfigValidated) return _config;
            _config?.Validate();
            _isConfigValidated = true;
            return _config;
        }
    }

    public async Task<AzureToken> GetTokenUsingCodeAsync(TokenRequest tokenRequestData)
    {
        // The caller's request object is changed in place. A null config leaves the secret null.
        tokenRequestData.ClientSecret = Config?.ClientSecret;
        var bodyParameters = _queryBuilder.BuildAccessTokenQuery(tokenRequestData);
        var token = await OAuth2HelperMethods.PostRequestForTokenAsync(_queryBuilder.GetTokenEndpoint(tokenRequestData.TenantId), bodyParameters);
        return OAuth2HelperMethods.ParseAzureToken(token);
    }

    public async Task<AzureToken> RefreshTokenForOboFlowAsync(TokenRequest tokenRequestData)
    {
        tokenRequestData.ClientSecret = Config?.ClientSecret;
        var bodyParameters = _queryBuilder.BuildRefreshTokenQueryForObo(tokenRequestData);
        var token = await OAuth2HelperMethods.PostRequestForTokenAsync(_queryBuilder.GetTokenEndpoint(tokenRequestData.TenantId), bodyParameters);
        return OAuth2HelperMethods.ParseAzureToken(token);
    }

    /// <summary>
    /// A local account sends the public-client refresh body to the B2C endpoint for policyName.
    /// Otherwise the confidential refresh body goes to the tenant's token endpoint.
    /// </summary>
    public async Task<AzureToken> RefreshTokenAsync(TokenRequest tokenRequestData, bool IsLocalAccount, string? policyName)
    {
        tokenRequestData.ClientSecret = Config?.ClientSecret;
        var bodyParameters = IsLocalAccount ? _queryBuilder.BuildRefreshTokenQueryForPublicClient(tokenRequestData) : _queryBuilder.BuildRefreshTokenQuery(tokenRequestData);
        var token = await OAuth2HelperMethods.PostRequestForTokenAsync(IsLocalAccount ? _queryBuilder.GetB2CTokenEndpoint(policyName) : _queryBuilder.GetTokenEndpoint(tokenRequestData.TenantId), bodyParameters);

        return OAuth2HelperMethods.ParseAzureToken(token);
    }

    /// <summary>
    /// Unlike the local-account branch of RefreshTokenAsync, this posts the public-client body to
    /// the tenant endpoint, not to a B2C policy endpoint.
    /// </summary>
    public async Task<AzureToken> RefreshTokenForPublicClientAsync(TokenRequest tokenRequestData)
    {
        tokenRequestData.ClientSecret = Config?.ClientSecret;
        var bodyParameters = _queryBuilder.BuildRefreshTokenQueryForPublicClient(tokenRequestData);

        var token = await OAuth2HelperMethods.PostRequestForTokenAsync(_queryBuilder.GetTokenEndpoint(tokenRequestData.TenantId), bodyParameters);

        return OAuth2HelperMethods.ParseAzureToken(token);
    }
}
