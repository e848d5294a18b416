/*
 * Turns a REST OpenAPI item's authentication settings into one text line for the curl command,
 * chosen by the authentication method. Header-style results take the form "Name: value", while an
 * API key not located in the header becomes "key=value"; CurlAuthenticationBuilder places the text
 * accordingly. No authentication gives an empty string, so only the URL's closing quote is
 * written.
 */
using System;
using System.Text;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal sealed class CurlRestClientAuthentication
    {
        private readonly DataflowItemDataRestOpenApi _itemData;

        public CurlRestClientAuthentication(DataflowItemDataRestOpenApi itemData)
        {
            _itemData = itemData;
        }

        public string ProcessAuthentication()
        {
            switch (_itemData.AuthenticationMethod)
            {
                case AuthenticationMethod.None:
                    return "";
                case AuthenticationMethod.Basic:
                    return ProcessBasicAuthentication(_itemData.AuthInfo);
                case AuthenticationMethod.APIKey:
                    return ProcessAPIKeyAuthentication(_itemData.AuthInfo);
                case AuthenticationMethod.OauthV2:
                    return ProcessOAuth2Authentication(_itemData.AuthInfo);
                case AuthenticationMethod.BearerToken:
                    return ProcessBearerAuthentication(_itemData.AuthInfo);
                case AuthenticationMethod.IntegratedAuth:
                    return ProcessIntegratedAuthentication();
                default:
                    // Any other method value stops the build with a TransferException carrying a
                    // localized message.
                    throw new TransferException(Localizable.Strings.InvalidAuthenticationMethod);
            }
        }

        private string ProcessIntegratedAuthentication()
        {
            return $"{"Authorization"}: {"Bearer"} {JaldaLinContext.AuthToken}";
        }

        private string ProcessBearerAuthentication(Selmerel.Core.RestApi.OAuthTokenParam authInfo)
        {
            return $"{"Authorization"}: {"Bearer"} {GetToken(authInfo)}";
        }

        private string GetToken(Selmerel.Core.RestApi.OAuthTokenParam authInfo)
        {
            // A missing token gives "Authorization: Bearer " with an empty value instead of
            // failing.
            return authInfo.Token?.AccessToken.Value ?? string.Empty;
        }

        private string ProcessOAuth2Authentication(Selmerel.Core.RestApi.OAuthTokenParam authInfo)
        {
            // OAuth 2 emits the same bearer header, using the stored access token.
            return ProcessBearerAuthentication(authInfo);
        }

        private string ProcessAPIKeyAuthentication(Selmerel.Core.RestApi.OAuthTokenParam authInfo)
        {
            // Any location other than Header, not only Query, produces the key=value form.
            if(authInfo.ApiKeyLocation != ApiKeyLocationType.Header)
                return $"{authInfo.Key}={authInfo.ApiKeyValue.Value}";

            return $"{authInfo.Key}: {authInfo.ApiKeyValue.Value}";
        }

        private string ProcessBasicAuthentication(Selmerel.Core.RestApi.OAuthTokenParam authInfo)
        {
            return $"Authorization: {HttpBasicAuthenticator(authInfo.Username, authInfo.Password.Value)}";
        }

        private string HttpBasicAuthenticator(object authUsername, object passwordValue)
        {
            // Encodes username:password as UTF-8 and then as Base64, e.g. u and p give u:p and
            // Basic dTpw.
            return $"{"Basic"} {Convert.ToBase64String(Encoding.UTF8.GetBytes($"{authUsername}:{passwordValue}"))}";
        }
    }
}
