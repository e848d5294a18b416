/*
 * Starts the monolith host as an ApiServiceBootstrapper that takes its port from the program
 * arguments when they give one and reports the listener's start URL as its own.
 */
using Selmerel.ApiFramework;
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.TransferServiceSkeleton
{
    public class MonolithServerBootstrapper<TStartup> : ApiServiceBootstrapper<TStartup>
        where TStartup : ApiServicesConfigurator
    {
        private readonly CloudServiceInitializer _appInitializer;
        
        public MonolithServerBootstrapper(CloudServiceInitializer appInitializer, int defaultPortNumber) : base(appInitializer, defaultPortNumber)
        {
            _appInitializer = appInitializer;
            ListenerBootstrapper = new ListenerServiceBootstrapper<TStartup>(appInitializer, defaultPortNumber);
        }

        private ListenerServiceBootstrapper<TStartup> ListenerBootstrapper { get; }
        protected override int GetPort()
        {
            // GetCorrectPortNumber gives null when the arguments set no port, and the base port is
            // used instead.
            var port = GetCorrectPortNumber(_appInitializer.Args);

            return port ?? base.GetPort();
        }
        public override string GetServerStartUrl()
        {
            // A ListenerServiceBootstrapper built with the same initializer and default port
            // supplies the URL.
            return ListenerBootstrapper.GetServerStartUrl();
        }
    }
}
