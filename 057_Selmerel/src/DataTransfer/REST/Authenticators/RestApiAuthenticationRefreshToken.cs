/*
 * Runs the OAuth token request for an item. When the stored refresh token is missing or past its
 * refresh expiry, it builds a new-token request with client id, the configured flow type as grant
 * type, username and password; otherwise it builds a refresh_token grant. It then adds the
 * optional client secret, scope, state and resource, followed by any additional pairs. The form is
 * posted through the base MakeRequest with the item's certificate setting, and the trimmed reply
 * is parsed by JsonHelpers.ParseToken.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Rest;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.REST.Authenticators
{
    public class RestApiAuthenticationRefreshToken : RestApiAuthenticationBase
    {
        public RestApiAuthenticationRefreshToken(DataflowItemDataRestOpenApi itemData) : base(itemData)
        {
        }

        public override Token GetToken()
        {
            // Null when the item has no stored token or that token has no refresh token;
            // GetParameters treats null the same as blank.
            var refreshToken = ItemData.AuthInfo.Token?.RefreshToken?.Value;

            var param = ItemData.AuthInfo;
            // The core keys go in first, and the optional keys added next never collide with them.
            // Additional pairs come last and are skipped when their key already exists, so
            // user-supplied extras cannot replace any of these.
            var payload = GetParameters(refreshToken, param);

            if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
            {
                payload.Add("client_secret", param.ClientSecret.Value);
            }

            if (!string.IsNullOrWhiteSpace(param.Scope))
            {
                payload.Add("scope", param.Scope);
            }

            if (!string.IsNullOrWhiteSpace(param.State))
            {
                payload.Add("state", param.State);
            }

            if (!string.IsNullOrWhiteSpace(param.Resource))
            {
                payload.Add("resource", param.Resource);
            }

            AddAdditionalParameters(payload, param);

            // Sent as a form first; the base retries as JSON when the server answers 415.
            var response = MakeRequest(param.AccesTokenUrl, payload, GetRequestOptions());

            // #97566: over OAuth the access-token value can have control
            // characters; this would cause issues when verifying tokens
            // during API calls. Hence, trim the response.
            var rawToken = string.IsNullOrWhiteSpace(response) ? response :
                response.Trim();

            return JsonHelpers.ParseToken(rawToken);
        }

        private RequestOptions GetRequestOptions()
        {
            return new RequestOptions
            {
                IsJson = false,
                IncludeSSLCertificate = ItemData.AuthInfo.IncludeSSLCertificate
            };
        }

        /// <summary>
        /// If the pairs are missing but raw text exists, the text is parsed first; if there are
        /// still no pairs, nothing is added. For example, an extra "scope" pair is ignored when
        /// Scope was set, but used when Scope was blank.
        /// </summary>
        private static void AddAdditionalParameters(Dictionary<string, string> parameters, OAuthTokenParam tokenParams)
        {
            CheckForRawTextInAdditionalParams(tokenParams);

            if (tokenParams.OAuth2AdditionalParams == null ||
                tokenParams.OAuth2AdditionalParams?.AdditionalParmsPairs == null)
            {
                return;
            }

            // Add only non-duplicate keys 
            tokenParams.OAuth2AdditionalParams.AdditionalParmsPairs.ForEach(pair =>
            {
                if (parameters.ContainsKey(pair.Key)) return;

                parameters.Add(pair.Key, pair.Value);
            });
        }

        private static void CheckForRawTextInAdditionalParams(OAuthTokenParam tokenParams)
        {
            if (tokenParams.OAuth2AdditionalParams?.AdditionalParmsPairs == null &&
                !string.IsNullOrEmpty(tokenParams.OAuth2AdditionalParams?.RawText))
            {
                //This method parses RawText parameter into OAuth2AdditionalParams.AdditionalParmsPairs
                tokenParams.OAuth2AdditionalParams?.ValidateParameters();
            }
        }

        private Dictionary<string, string> GetParameters(string refreshToken, OAuthTokenParam param)
        {
            return CanGenerateNew(refreshToken, param)
                ? GenerateNewToken(param)
                : RefreshToken(refreshToken, param);
        }

        /// <summary>
        /// Generates a new token when the refresh token is unusable, unless ExemptedByUserClick
        /// returns true for the item's auth info. In that case the refresh path runs even with a
        /// blank refresh token.
        /// </summary>
        private bool CanGenerateNew(string refreshToken, OAuthTokenParam param)
        {
            return HasForgedRefreshToken(refreshToken, param) && !ItemData.ExemptedByUserClick(ItemData.AuthInfo);
        }

        private static bool HasForgedRefreshToken(string refreshToken, OAuthTokenParam param)
        {
            // A null Token makes the expiry comparison false, so only a blank refresh token or a
            // past refresh expiry count here.
            return string.IsNullOrWhiteSpace(refreshToken) || param.Token?.RefreshExpiresIn < DateTime.Now;
        }

        /// <summary>
        /// grant_type is the ToString text of the configured flow type. The client secret and other
        /// optional keys are added afterwards by GetToken.
        /// </summary>
        private Dictionary<string, string> GenerateNewToken(OAuthTokenParam param)
        {
            return new Dictionary<string, string>()
            {
                { "client_id", param.ClientId},
                { "grant_type", param.oAuthFlowObjectType.ToString()},
                { "username", param.Username },
                { "password", param.Password.Value}
            };
        }

        private Dictionary<string, string> RefreshToken(string refreshToken, OAuthTokenParam param)
        {
            Valdiate(refreshToken, param);

            return new Dictionary<string, string>()
            {
                { "client_id", param.ClientId },
                { "refresh_token", refreshToken },
                { "grant_type", "refresh_token" }
            };
        }

        /// <summary>
        /// A missing token URL always throws: with AccessTokenExpire when the stored access token
        /// has expired, and with AccessTokenUrlIsRequired otherwise. The last check throws only for
        /// an exactly empty refresh token; null or whitespace pass through.
        /// </summary>
        private void Valdiate(string refreshToken, OAuthTokenParam param)
        {
            if (param.Token?.ExpiresIn < DateTime.Now && string.IsNullOrWhiteSpace(param.AccesTokenUrl))
            {
                throw new TransferException(global::Selmerel.Localization.Localizable.Messages.AccessTokenExpire.Text);
            }

            if (string.IsNullOrWhiteSpace(param.AccesTokenUrl))
            {
                throw new TransferException(Localizable.Messages.AccessTokenUrlIsRequired.Text);
            }

            if (string.Empty == refreshToken)
            {
                throw new TransferException(string.Format(Localizable.Messages.NullAccessAndRequestTokenWithParams.Text, ItemData.Name, ItemData.SharedConnectionName));
            }
        }
    }
}
