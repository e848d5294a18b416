using Microsoft.AspNetCore.Builder;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.ApiServices;
using Selmerel.ApiFramework.Attributes;
using Selmerel.AiService.Extensions;
using Selmerel.Core;
using ApiService = Selmerel.Transfer.ApiService;

namespace Selmerel.AiService
{
    public class AiServiceBootstrapper<TStartup> : ApiServiceBootstrapper<TStartup> where TStartup : ApiServicesConfigurator
    {
        private int _port;
        private readonly CloudServiceInitializer _appInitializer;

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
