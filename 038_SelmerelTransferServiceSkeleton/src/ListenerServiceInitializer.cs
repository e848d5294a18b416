/*
 * Initializes the cloud service as a listener-only product. Setup runs the base setup and then
 * prepares a Python environment. Shutdown runs the base shutdown and then deletes the
 * endpoint-specific queues for the current app configuration.
 */
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Concurrent;
using Selmerel.Services;
using AppInitializer = Selmerel.Services.AppInitializer;

namespace Selmerel.TransferServiceSkeleton
{
    public class ListenerServiceInitializer : CloudServiceInitializer
    {
        public ListenerServiceInitializer(ProgramArguments programArguments, string serviceName)
            : base(ProductType.ServerListenerOnly, programArguments, serviceName)
        {
        }

        public override void SetupServices(System.IServiceProvider serviceProvider)
        {
            base.SetupServices(serviceProvider);

            InstantiatePythonEnvironment();
        }

        public override void ShutdownGracefully()
        {
            base.ShutdownGracefully();

            ListenerConsumerConfigurations listenerConsumerConfigurations = new ListenerConsumerConfigurations();
            listenerConsumerConfigurations.DeleteEndpointSpecificQueues(AppInitializer.AppConfig);
        }
    }
}
