/*
 * Supplies a login authenticator whose scopes are exactly DefaultScopes, copied into a fresh array
 * on each call.
 */
namespace Selmerel.DataContracts;

public class OAuth2AzureLoginAuthenticator : OAuth2AzureAuthenticatorBase
{
    public OAuth2AzureLoginAuthenticator(OAuth2AutheticatorInfoBase autheticatorInfo) : base(autheticatorInfo)
    {
    }

    protected override string[] GetAuthenticationScopes()
    {
        var authScopes = new List<string>();
        authScopes.AddRange(DefaultScopes);

        return authScopes.ToArray();
    }
}
