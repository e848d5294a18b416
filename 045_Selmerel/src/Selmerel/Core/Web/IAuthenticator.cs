/*
 * Internal contract that turns an authentication context into an authentication result.
 */
namespace Selmerel.Core.Web;

internal interface IAuthenticator
{
    IAuthenticationResult Authenticate(IAuthenticationContext context);
}
