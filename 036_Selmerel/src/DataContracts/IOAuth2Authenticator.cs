/*
 * Exchanges an authorization code for a WebAuthentication and refreshes an existing one's token.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public interface IOAuth2Authenticator
{
    Task<WebAuthentication> RequestAuthorization(string authorizationCode);
    Task RequestRefreshTokenAsync(WebAuthentication Authorization);
}
