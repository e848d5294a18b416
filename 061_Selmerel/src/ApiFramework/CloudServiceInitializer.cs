/*
 * Extends AppInitializer for cloud services. The constructor records the service name in
 * ServerConstants, and SetupServices, after the base setup, hands the HTTP context accessor to
 * FirstChanceExceptionListener.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Services;
using Selmerel.Transfer.Server;
using ServerConstants = Selmerel.DataContracts.ServerConstants;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Selmerel.ApiFramework
{
    public class CloudServiceInitializer : AppInitializer
    {
        private static bool IsCloudServicesConfigured { get; set; }

        
        public CloudServiceInitializer(ProductType productType, ProgramArguments programArguments, string serviceName)
            : base(productType, programArguments)
        {
            ServerConstants.ServiceName = serviceName;
        }

     
        public override void SetupServices(IServiceProvider serviceProvider)
        {
            base.SetupServices(serviceProvider);
            // The static flag limits the accessor assignment to the first call of any instance,
            // while base.SetupServices still runs every time.
            if (IsCloudServicesConfigured)
            {
                return;
            }
            
            FirstChanceExceptionListener.HttpContextAccessor = serviceProvider.GetRequiredService<Microsoft.AspNetCore.Http.IHttpContextAccessor>();

            IsCloudServicesConfigured = true;
        }
    }
}
