/*
 * Creates client proxies for talking to the server.
 */
namespace Selmerel.Core;

public interface IAdmProxyFactory
{
    IAdmServerProxy CreateProxy();
}
