/*
 * Pairs a stored web authentication token with the OAuth2 authenticator settings used to validate
 * or renew it. RefreshAccessToken works only on its arguments, not on this instance's properties.
 * It gets an authenticator for the protocol from the factory and, after the refresh request,
 * returns the same authentication object it was given.
 */
using System;
using System.Threading.Tasks;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    [Serializable]
    public class OAuth2Authentication
    {
        public WebAuthentication Authentication { get; set; } = new WebAuthentication();

        public DataContracts.OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo { get; set; }

        public OAuth2Authentication() { }

        public OAuth2Authentication(WebAuthentication authentication, DataContracts.OAuth2AutheticatorInfoBase oAuth2AutheticatorInfoBase)
        {
            Authentication = authentication;
            OAuth2AuthenticatorInfo = oAuth2AutheticatorInfoBase;
        }

        public async Task<WebAuthentication> RefreshAccessToken(OAuth2AuthenticatorProtocol protocol,
         DataContracts.OAuth2AutheticatorInfoBase OAuth2AutheticatorInfo, WebAuthentication authentication)
        {
            var authenticator = Selmerel.DataContracts.OAuth2AuthenticatorFactory.GetOAuth2Authenticator(protocol, OAuth2AutheticatorInfo);

            await authenticator.RequestRefreshTokenAsync(authentication);

            return authentication;
        }

        public void ValidateOAuth()
        {
            ValidateAuthInfo();
        }

        private void ValidateAuthInfo()
        {
            if (!OAuth2AuthenticatorInfo.RequiredInfoProvided())
            {
                throw new Exception(Strings.AuthInfoNotProvidedForSignIn);
            }

            OAuth2AuthenticatorInfo.ProvidedInfoValid();
        }

        public bool IsTokenExpired()
        {
            // A null Authentication makes the lifted comparison false, so a missing token does not
            // count as expired. The expiry is compared with local time.
            return Authentication?.TokenExpiryDateTime <= DateTime.Now;
        }
    }
}
