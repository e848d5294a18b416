/*
 * Runs an interactive OAuth2 authorization. An authenticator is picked from a protocol and the
 * authenticator settings. A login window then opens modally at that authenticator's authorization
 * URI and redirect URL. The code the window returns is exchanged for a WebAuthentication. The two
 * extension methods store that result in the item's EmailConnection.Authentication, while the
 * static overload returns it instead. The window must close before the exchange starts, because
 * the code is read from its Response.
 */
using Selmerel.BaseControls;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

public static class EmailConnectionMethods
{
    public static async Task GetSmtpOAuth2Authorization(this ISupportOauth2Connection item)
    {
        var authenticator = OAuth2AuthenticatorFactory.GetAuthenticator(item.EmailConnection.EmailProtocol, item.OAuth2AuthenticatorInfo);
        var dialog = new OAuth2LoginFormWPF(
            authenticator.OAuth2AutheticatorInfo.AuthorizationUri,
            authenticator.OAuth2AutheticatorInfo.RedirectUrl, true);
        dialog.ShowDialog();

        // A null Response means the window closed without giving a code, so no exchange is
        // attempted and the connection is left as it was.
        if (dialog.Response == null)
        {
            throw new Exception(Strings.FailedToObtainAuthorizationCode);
        }

        var connectInfo = item.EmailConnection;
        var smtpOAuth2Authorization = await authenticator.RequestAuthorization(dialog.Response.Code);

        connectInfo.Authentication = smtpOAuth2Authorization;
    }

    /// <summary>
    /// Always uses the SMTP protocol and stores nothing; the caller decides where the returned
    /// authentication goes.
    /// </summary>
    public static async Task<WebAuthentication> GetSmtpOAuth2Authorization(OAuth2AutheticatorInfoBase OAuth2AutheticatorInfo)
    {
        var authenticator = OAuth2AuthenticatorFactory.GetAuthenticator(EmailProtocol.Smtp, OAuth2AutheticatorInfo);
        var dialog = new OAuth2LoginFormWPF(
            authenticator.OAuth2AutheticatorInfo.AuthorizationUri,
            authenticator.OAuth2AutheticatorInfo.RedirectUrl, true);
        dialog.ShowDialog();

        if (dialog.Response == null)
        {
            throw new Exception(Strings.FailedToObtainAuthorizationCode);
        }

        var smtpOAuth2Authorization = await authenticator.RequestAuthorization(dialog.Response.Code);

return smtpOAuth2Authorization;
    }

    /// <summary>
    /// Same flow, except the protocol comes from item.Protocol rather than from the connection.
    /// </summary>
    public static async Task GetImapOAuth2Authorization(this ISupportInboundOauth2Connection item)
    {
        var authenticator = OAuth2AuthenticatorFactory.GetAuthenticator(item.Protocol, item.OAuth2AuthenticatorInfo);
        var dialog = new OAuth2LoginFormWPF(
            authenticator.OAuth2AutheticatorInfo.AuthorizationUri,
            authenticator.OAuth2AutheticatorInfo.RedirectUrl, true);
        dialog.ShowDialog();

        if (dialog.Response == null)
        {
            throw new Exception(Strings.FailedToObtainAuthorizationCode);
        }

        var connectInfo = item.EmailConnection;
        var smtpOAuth2Authorization = await authenticator.RequestAuthorization(dialog.Response.Code);

        connectInfo.Authentication = smtpOAuth2Authorization;
    }
}
