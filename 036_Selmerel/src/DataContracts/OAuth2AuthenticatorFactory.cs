using Selmerel.Core;

namespace Selmerel.DataContracts;

/// <summary>
/// Makes the authenticator for a sign-in purpose or a mail protocol from the OAuth2 settings.
/// </summary>
public static class OAuth2AuthenticatorFactory
{
    /// <summary>
    /// ReadUsers reads the user directory; Login signs a user in, through the B2C policy when the
    /// provider is AzureB2C.
    /// </summary>
    public static OAuth2AzureAuthenticatorBase GetOAuth2Authenticator(OAuth2AuthenticatorProtocol protocol, OAuth2AutheticatorInfoBase info)
    {
        return protocol switch
        {
            OAuth2AuthenticatorProtocol.ReadUsers => new OAuth2AzureUsersAuthenticator(info),
            OAuth2AuthenticatorProtocol.Login when info.OAuth2Authenticator == OAuth2Authenticators.AzureB2C => new OAuth2AzureB2CAuthenticator(info),
            OAuth2AuthenticatorProtocol.Login => new OAuth2AzureAuthenticatorSelmerelAuth(info),
            _ => throw new NotImplementedException(),
        };
    }

    /// <summary>
    /// The authenticator for a mail connection, with the settings of its protocol; only IMAP and
    /// SMTP are supported.
    /// </summary>
    public static OAuth2AzureAuthenticatorBase GetAuthenticator(EmailProtocol protocol, OAuth2AutheticatorInfoBase info)
    {
        var protocolInfo = OAuth2AuthenticatorInfoFactory.GetAuthenticatorInfo(info, protocol);

        return protocol switch
        {
            EmailProtocol.Smtp => new OAuth2AzureSMTPAuthenticator(protocolInfo),
            EmailProtocol.Imap => new OAuth2AzureLoginAuthenticator(protocolInfo),
            _ => throw new NotImplementedException(),
        };
    }
}
