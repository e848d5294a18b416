
namespace Selmerel.Core
{
    /// <summary>
    /// Single-tenant host provider: every lookup returns the same host whatever subdomain is
    /// passed.
    /// </summary>
    public class SingleHostProvider : IProvidesHost
    {
        private readonly IServerComponentHost _host;

        public SingleHostProvider(IServerComponentHost host)
        {
            _host = host;
        }
        public IServerComponentHost GetCurrentServer()
        {
            return _host;
        }

        public IServerComponentHost GetHost(string subdomain)
        {
            return _host;
        }

        /// <summary>
        /// With one host there is no request context: the user is the one of this process.
        /// </summary>
        public string GetCurrentUsername()
        {
            return JaldaLinContext.UserContext.Name;
        }

        /// <summary>
        /// The tenant name is the host's Name.
        /// </summary>
        public string GetCurrentTenantName()
        {
           return _host.Name;
        }

        public string GetSubdomain(string host)
        {
            return _host.Name;
        }
    }
}
