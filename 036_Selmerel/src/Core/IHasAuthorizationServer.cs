/*
 * Exposes an auth persister through a read-only property named Auth.
 */
namespace Selmerel.Core;

public interface IHasAuthorizationServer
{
    IAuthPersister Auth { get; }
}
