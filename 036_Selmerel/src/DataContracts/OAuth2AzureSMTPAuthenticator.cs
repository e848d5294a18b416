/*
 * Configures an Azure authenticator for mail sending: its scopes are the default scopes followed
 * by the Office 365 SMTP send permission, rebuilt into a new array per call.
 */
namespace Selmerel.DataContracts;

public class OAuth2AzureSMTPAuthenticator : OAuth2AzureAuthenticatorBase
{
    public OAuth2AzureSMTPAuthenticator(OAuth2AutheticatorInfoBase autheticatorInfo) : base(autheticatorInfo)
    {
    }

    protected override string[] GetAuthenticationScopes()
    {
        var authScopes = new List<string>();
        authScopes.AddRange(DefaultScopes);
        authScopes.Add("https://outlook.office365.com/SMTP.Send");
        return authScopes.ToArray();
    }
}
