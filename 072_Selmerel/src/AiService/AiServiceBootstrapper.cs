/*
 * Sets up an API service host whose port comes from the constructor: the same port goes to the
 * base bootstrapper and is returned from GetPort, and the server start URL is the site root.
 */
using Microsoft.AspNetCore.Builder;
using Selmerel.ApiFramework;
using Selmerel.Core;
using ApiService = Selmerel.Transfer.ApiService;

namespace Selmerel.AiService
{
    public class AiServiceBootstrapper<TStartup> : ApiServiceBootstrapper<TStartup> where TStartup : ApiServicesConfigurator
    {
        private int _port;
        private readonly CloudServiceInitializer _appInitializer;

        public AiServiceBootstrapper(CloudServiceInitializer appInitializer, int port) : base(appInitializer, port)
        {
            _appInitializer = appInitializer;
            _port = port;
        }

        protected override int GetPort()
        {
            return _port;
        }

        public override string GetServerStartUrl()
        {
            return "/";
        }
    }
}
