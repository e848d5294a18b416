/*
 * Hosts the listener API service and chooses the port it binds to. On cloud it uses the port given
 * at construction. Otherwise it uses a port taken from the program arguments, falling back to the
 * base class choice.
 */
using Selmerel.ApiFramework;
using Selmerel.Services;
using AppInitializer = Selmerel.Services.AppInitializer;

namespace Selmerel.TransferServiceSkeleton
{
    public class ListenerServiceBootstrapper<TStartup> : ApiServiceBootstrapper<TStartup> where TStartup : Selmerel.ApiFramework.ApiServicesConfigurator
    {
        private int port;
        private readonly CloudServiceInitializer _appInitializer;

        public ListenerServiceBootstrapper(CloudServiceInitializer appInitializer, int port) : base(appInitializer, port)
        {
            _appInitializer = appInitializer;
            this.port = port;
        }

        protected override int GetPort()
        {
            if (AppInitializer.AppConfig.IsCurrentlyRunningOnCloud)
            {
                return port;
            }

            return GetCorrectPortNumber(_appInitializer.Args) ?? base.GetPort();
        }

        public override string GetServerStartUrl()
        {
            // Relative health endpoint path, returned as the server start URL under the 'default'
            // route segment.
            return "default/api/ServerInfo/Health";
        }
    }
}
