/*
 * Runs interactive OAuth2 authorization. It builds an authenticator and shows the login window
 * modally at its authorization URI until the redirect arrives. A missing response throws
 * OperationCanceledException, and a returned error throws an exception carrying the description,
 * or the error code if there is none. A successful response has its code passed to
 * RequestAuthorization, which completes the result.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    public class OAuth2Authorization
    {
        public static async Task<WebAuthentication> GetUsersOAuth2Authorization(
            OAuth2AuthenticatorProtocol protocol, OAuth2AutheticatorInfoBase OAuth2AutheticatorInfo,
            bool isLogin = false)
        {
            var OAuth2Authenticator =
                OAuth2AuthenticatorFactory.GetOAuth2Authenticator(protocol, OAuth2AutheticatorInfo);

            var oAuth2LoginFormWpf = new OAuth2LoginFormWPF(OAuth2Authenticator.OAuth2AutheticatorInfo.AuthorizationUri,
                OAuth2Authenticator.OAuth2AutheticatorInfo.RedirectUrl, true);

            oAuth2LoginFormWpf.ShowDialog();

            // The response is null when the window closed before the browser reached the callback
            // URL, for example when the user closes it or presses Escape.
            if (oAuth2LoginFormWpf?.Response == null)
                throw new OperationCanceledException();

            if (!string.IsNullOrWhiteSpace(oAuth2LoginFormWpf.Response.Error))
            {
                throw new Exception(oAuth2LoginFormWpf.Response.ErrorDescription ?? oAuth2LoginFormWpf.Response.Error);
            }

            return await OAuth2Authenticator.RequestAuthorization(oAuth2LoginFormWpf.Response.Code);
        }
    }
}
