/*
 * MCP server that builds its tool set from services found in the given assemblies. OnInitialize
 * first discovers service instances through McpServiceBuilder, then registers each one as a tool
 * class, and only after that runs the base initialization. Capabilities and context come from the
 * base class, with this server's name, version and id written on top.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.Tools;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using System.Linq;

namespace Selmerel.Core.AI.MCP
{
    
    public class SelmerelMcpServer : McpServerBase
    {
        public string Id => "mcp-server";
        public string Version => "1.0.0";
        public string Description => "Model Context Protocol Server";

        /// <summary>
        /// Starts empty, so RegisterTools registers nothing if it runs before discovery has filled
        /// the array.
        /// </summary>
        private IMcpService[] _services = [];
        private readonly Assembly[] _assemblies;

        public SelmerelMcpServer(IServerComponentHost host, Assembly[] assemblies) : base(host) 
        {
            _assemblies = assemblies;
        }

        protected override void OnInitialize()
        {
            DiscoverMcpServices();
            RegisterTools();
            base.OnInitialize();
        }

        private void DiscoverMcpServices()
        {
            try
            {
                var services = new List<IMcpService>();
                var discoveredServices = CreateServiceInstances();


                foreach (var service in discoveredServices)
                {
                    services.Add(service);
                }
                _services = services.ToArray();
            }
            catch (Exception e)
            {
                // A discovery failure is reported through the error event and then rethrown, so
                // initialization stops and _services keeps whatever it held before.
                RaiseErrorEvent(e);
                throw;
            }
        }

        private IEnumerable<IMcpService> CreateServiceInstances()
        {
            // Only external services from the given assemblies are built; internal ones are
            // excluded.
            var options = new McpServiceBuilderOptions
            {
                Host = Host,
                IncludeInternal = false,
                IncludeExternal = true,
                ExecutionAssemblies = _assemblies
            };

            var builder = new McpServiceBuilder(options);
            return builder.CreateServiceInstances();
        }

        protected override void RegisterTools()
        {
            foreach (var service in _services)
            {
                RegisterToolClass(service);
            }
        }

        public override async Task<McpServerCapabilities> GetCapabilitiesAsync()
        {
            var capabilities = await base.GetCapabilitiesAsync();
            
            capabilities.ServerName = Name;
            capabilities.Version = Version;
            
            return capabilities;
        }

        private async Task AddDynamicTools(McpServerCapabilities capabilities)
        {
            // Get additional tools from artifacts
            capabilities.AvailableTools = [.. capabilities.AvailableTools, .. await GetDynamicTools()];
        }

        /// <summary>
        /// Asks the host for function definitions that come from artifacts; AddDynamicTools appends
        /// them after the tools already in the capabilities.
        /// </summary>
        private async Task<IEnumerable<FunctionDefinition>> GetDynamicTools()
        {
            var functions = await Host.GetArtifactFunctionDefinitionsAsync();
            return functions;
        }

        public override async Task<McpContext> GetContextAsync()
        {
            // The server keys are set after the base context is built, so they overwrite any base
            // entries with the same names.
            var context = await base.GetContextAsync();

            // Add server-specific context
            context.ContextData["ServerName"] = Name;
            context.ContextData["ServerVersion"] = Version;
            context.ContextData["ServerId"] = Id;
            
            return context;
        }

    }
}
