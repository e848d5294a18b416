/*
 * Starts the Ai server product by running the base cloud setup and then preparing the Python
 * environment.
 */
using System;
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Selmerel.AiService
{
    public class AiServiceInitializer : CloudServiceInitializer
    {
        public AiServiceInitializer(ProgramArguments programArguments, string serviceName) : base(ProductType.AiServer, programArguments, serviceName)
        {
          
        }

        public override void SetupServices(IServiceProvider serviceProvider)
        {
            base.SetupServices(serviceProvider);
            // The result is discarded, so this only forces the singleton manager to be built at
            // startup instead of on first use.
            serviceProvider.GetRequiredService<IAiServiceManager>();
            InstantiatePythonEnvironment();
        }
    }

   
}
