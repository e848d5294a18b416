namespace Selmerel.Core.Web;

/// <summary>
/// The outcome that an <see cref="IAuthenticator"/> returns.
/// </summary>
internal interface IAuthenticationResult
{
}
