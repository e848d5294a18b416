using System.Reflection;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using DataModelDesigner.Interfaces;
using Microsoft.Extensions.Hosting;

namespace Selmerel.TransferServiceSkeleton;

public class Program
{
    public static void Main(string[] args)
    {
        // The service type is set on both static contexts before bootstrapping, since
        // configuration and initialization read it during startup.
        JaldaLinContext.ProductServiceType = ProductServiceType.IntegrationServer;
        ServerConstants.ProductServiceType = ProductServiceType.IntegrationServer;

        // Before the host starts: each tenant's server registers its MCP tools with the handler as it starts.
        InstantiateMcpMethodHandler();

        var bootstrapper = new MonolithServerBootstrapper<MonolithAppConfigurator>(
            new MonolithServerInitializer(new ProgramArguments(args)),
            ServerConstants.ListenerServiceDefaultPortNumber);
        var host = bootstrapper.Bootstrap(args);
        host.Run();
    }

    private static void InstantiateMcpMethodHandler()
    {
        var serviceBuilderOptions = new McpServiceBuilderOptions
        {
            IncludeInternal = true,
            IncludeExternal = true,
            Host = null,
            ClientId = Guid.Empty,
            ExecutionAssemblies = AppDomain.CurrentDomain.GetAssemblies(),
            AdditionalFunctionAssemblies = [Assembly.GetAssembly(typeof(IAttributeOperations))],
        };

        McpMethodHandler.Instantiate(new McpServiceBuilderServer(serviceBuilderOptions, null));
    }
}
