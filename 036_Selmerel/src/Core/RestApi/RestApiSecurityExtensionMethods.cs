using System;
using Selmerel.Core.RestApi;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core.RestApi
{
    public static class RestApiSecurityExtensionMethods
    {
        /// <summary>
        /// Pairs with HasInvalidAuthUrl: a blank URL gets the "not provided" text, anything else
        /// the "invalid" text.
        /// </summary>
        public static string GetAuthUrlErrorMessage(this OAuthTokenParam authInfo)
        {
            return string.IsNullOrWhiteSpace(authInfo.AuthUrl)
            ? Strings.AuthUrlIsNotProvided : Strings.InvalidAuthUrl;
        }

        public static bool HasInvalidAuthUrl(this OAuthTokenParam authInfo)
        {
            // Requires an absolute, well-formed URI; a relative path such as "/auth" is rejected.
            return string.IsNullOrWhiteSpace(authInfo.AuthUrl) || !Uri.IsWellFormedUriString(authInfo.AuthUrl, UriKind.Absolute);
        }

        public static bool HasInvalidAccessTokenUrl(this OAuthTokenParam authInfo)
        {
            // Same rule as the auth URL: blank or non-absolute URIs are invalid.
            return string.IsNullOrWhiteSpace(authInfo.AccesTokenUrl) || !Uri.IsWellFormedUriString(authInfo.AccesTokenUrl, UriKind.Absolute);
        }

        public static string GetAccessTokenUrlErrorMessage(this OAuthTokenParam authInfo)
        {
            return string.IsNullOrWhiteSpace(authInfo.AccesTokenUrl)
            ? Strings.AccessTokenUrlIsNotProvided : Strings.InvalidTokenUrl;
        }

        /// <summary>
        /// True when the scheme's flow has a step the user must click through to get a token (the
        /// implicit or authorization-code flow) and no access token has been stored yet.
        /// </summary>
        public static bool IsInvalid(this OAuthTokenParam authInfo)
        {
            return authInfo.oAuthFlowObjectType is OAuthFlowObjectType.Implicit or OAuthFlowObjectType.authorization_code
                   && string.IsNullOrWhiteSpace(authInfo.Token?.AccessToken?.Value);
        }
    }
}
