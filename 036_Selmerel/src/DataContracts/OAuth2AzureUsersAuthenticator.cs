/*
 * Configures an Azure authenticator for directory lookups: its scopes are the defaults plus
 * Microsoft Graph permission to read basic profiles of all users, returned as a new array each
 * call.
 */
namespace Selmerel.DataContracts;

public class OAuth2AzureUsersAuthenticator : OAuth2AzureAuthenticatorBase
{
    public OAuth2AzureUsersAuthenticator(OAuth2AutheticatorInfoBase autheticatorInfo) : base(autheticatorInfo)
    {
    }

    protected override string[] GetAuthenticationScopes()
    {
        var authScopes = new List<string>();
        authScopes.AddRange(DefaultScopes);
        authScopes.Add("https://graph.microsoft.com/user.readbasic.all");
        return authScopes.ToArray();
    }
}
