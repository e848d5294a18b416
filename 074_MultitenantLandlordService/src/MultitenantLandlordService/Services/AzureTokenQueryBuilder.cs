/*
 * Builds the form-encoded request bodies and token endpoint URLs for the Microsoft identity
 * platform v2.0 token endpoint, with one builder for each grant. Each builder fills a fixed
 * template from a TokenRequest. Callers post the body to the URL from GetTokenEndpoint or
 * GetB2CTokenEndpoint.
 */
using System;
using System.Globalization;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace MultitenantLandlordService.Services

{
    public class AzureTokenQueryBuilder : IAzureTokenQueryBuilder
    {
        private const string AccessTokenQuery = "grant_type=authorization_code&code={0}&scope={1}&redirect_uri={2}&client_id={3}";
        private const string RefreshTokenQuery = "grant_type=refresh_token&client_id={0}&refresh_token={1}&client_secret={2}&scope={3}";
        /// <summary>
        /// The grant type is a format argument rather than literal text, and the on_behalf_of
        /// marker is fixed at the end of the template.
        /// </summary>
        private const string RefreshTokenOboQuery = "grant_type={0}&client_id={1}&scope={2}&client_secret={3}&assertion={4}&requested_token_use=on_behalf_of";
        private const string RefreshTokenPublicClientQuery = "grant_type=refresh_token&client_id={0}&refresh_token={1}&scope={2}";
        /// <summary>
        /// Argument 0 is the tenant segment and argument 1 is the endpoint name, which is always
        /// "token" here.
        /// </summary>
        private const string OAuthEndpoint = "https://login.microsoftonline.com/{0}/oauth2/v2.0/{1}";
        private const string OAuthTokenEndpoint = "token";

        /// <summary>
        /// Only the redirect URI and secret are escaped; code, scopes and client id are inserted as
        /// given, so ScopesQuery must already be encoded.
        /// </summary>
        public string BuildAccessTokenQuery(TokenRequest tokenRequestData) => string.Format(
            CultureInfo.InvariantCulture, AccessTokenQuery,
            tokenRequestData.Code,
            tokenRequestData.ScopesQuery,
            Uri.EscapeDataString(tokenRequestData.RedirectUri),
            tokenRequestData.ClientId
        ) + (string.IsNullOrEmpty(tokenRequestData.ClientSecret) ? string.Empty : "&client_secret=" + Uri.EscapeDataString(tokenRequestData.ClientSecret));

        /// <summary>
        /// No invariant culture is passed here, unlike the access-token builder; only the refresh
        /// token and secret are escaped.
        /// </summary>
        public string BuildRefreshTokenQuery(TokenRequest tokenRequestData) => string.Format(
            RefreshTokenQuery,
            tokenRequestData.ClientId,
            Uri.EscapeDataString(tokenRequestData.RefreshToken ?? string.Empty),
            Uri.EscapeDataString(tokenRequestData.ClientSecret ?? string.Empty),
            tokenRequestData.ScopesQuery
        );

        /// <summary>
        /// Sends the JWT-bearer grant. Whatever is in RefreshToken is escaped and sent as the
        /// assertion, and the secret is escaped too. ScopesQuery is inserted unchanged.
        /// </summary>
        public string BuildRefreshTokenQueryForObo(TokenRequest tokenRequestData) => string.Format(
            RefreshTokenOboQuery,
            "urn:ietf:params:oauth:grant-type:jwt-bearer",
            tokenRequestData.ClientId,
            tokenRequestData.ScopesQuery,
            Uri.EscapeDataString(tokenRequestData.ClientSecret ?? string.Empty),
            Uri.EscapeDataString(tokenRequestData.RefreshToken ?? string.Empty)
        );

        /// <summary>
        /// Sends no client secret at all. Only the refresh token is escaped, and a null token
        /// becomes an empty value.
        /// </summary>
        public string BuildRefreshTokenQueryForPublicClient(TokenRequest tokenRequestData) => string.Format(
            RefreshTokenPublicClientQuery,
            tokenRequestData.ClientId,
            Uri.EscapeDataString(tokenRequestData.RefreshToken ?? string.Empty),
            tokenRequestData.ScopesQuery
            );

        public string GetTokenEndpoint(string tenantId) => string.Format(
            CultureInfo.InvariantCulture, OAuthEndpoint, tenantId, OAuthTokenEndpoint);

        /// <summary>
        /// Fills the AzureConstants.AzureB2CEndPoint template with the policy name as argument 0
        /// and "token" as argument 1.
        /// </summary>
        public string GetB2CTokenEndpoint(string policyName) => string.Format(
            CultureInfo.InvariantCulture, AzureConstants.AzureB2CEndPoint, policyName, OAuthTokenEndpoint);
    }
}
