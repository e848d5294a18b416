/*
 * Turns a general OAuth2 authenticator info object into the subclass for a given provider and
 * protocol, built through that subclass's copy constructor. Only Azure is handled for IMAP and
 * SMTP, and Azure or AzureB2C for the Users type. Every other combination throws
 * NotImplementedException.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataContracts;

public static class OAuth2AuthenticatorInfoFactory
{
    public static OAuth2AutheticatorInfoBase GetAuthenticatorInfo(OAuth2AutheticatorInfoBase info, EmailProtocol protocol)
    {
        if (protocol == EmailProtocol.Imap)
        {
            return info.OAuth2Authenticator switch
            {
                OAuth2Authenticators.Azure => new OAuth2AutheticatorInfoAzure(info),
                _ => throw new NotImplementedException(),
            };
        }
        else if (protocol == EmailProtocol.Smtp)
        { 
            return info.OAuth2Authenticator switch
            {
                OAuth2Authenticators.Azure => new OAuth2AuthenticatorInfoAzureSmtp(info),
                _ => throw new NotImplementedException(),
            };
        }
        else
            throw new NotImplementedException();
    }
    /// <summary>
    /// This is an extension method whose type defaults to Users, so calling
    /// info.GetOAuth2AuthenticatorInfoType() on an AzureB2C info gives an AzureUsers info.
    /// </summary>
    public static OAuth2AutheticatorInfoBase GetOAuth2AuthenticatorInfoType(this OAuth2AutheticatorInfoBase info, OAuth2AuthenticatorInfoType type = OAuth2AuthenticatorInfoType.Users)
    {
        return type switch
        {
            OAuth2AuthenticatorInfoType.Users when info.OAuth2Authenticator is OAuth2Authenticators.Azure or OAuth2Authenticators.AzureB2C => new OAuth2AuthenticatorInfoAzureUsers(info),
            _ => throw new NotImplementedException(),
        };
    }

}
