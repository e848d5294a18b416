/*
 * Builds an AdmRemotingProxy around a new AdmRemotingServer wrapping JaldaLinContext.AdmDbServer;
 * each call returns a new proxy.
 */
using Selmerel.Core;
using Selmerel.Transfer.AdmServer;

namespace Selmerel.Transfer.Server
{
    public class AdmRemotingProxyFactory : IAdmProxyFactory
    {
        public IAdmServerProxy CreateProxy()
        {
            var proxy = new AdmRemotingProxy(new AdmRemotingServer((AdmDbServer)(object)JaldaLinContext.AdmDbServer));

            return proxy;
        }
    }
}
