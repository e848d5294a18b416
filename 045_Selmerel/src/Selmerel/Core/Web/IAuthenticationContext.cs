namespace Selmerel.Core.Web;

/// <summary>
/// The credentials and request that an <see cref="IAuthenticator"/> checks.
/// </summary>
internal interface IAuthenticationContext
{
}
