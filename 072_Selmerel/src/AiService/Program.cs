/*
 * Starts the AI service: it marks the process as the AI server product type, builds the global MCP
 * method handler, then bootstraps and runs the host. The product type is set on both static
 * contexts first, so everything created afterwards sees it.
 */
using Selmerel.ApiFramework;
using Selmerel.AiService;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Server;
using DataModelDesigner.Interfaces;
using System.Reflection;
using Selmerel.DataContracts;
using ServerConstants = Selmerel.Transfer.Server.ServerConstants;

namespace Selmerel.AiService;

public class Program
{
    public const string ServiceName = "Selmerel AI Service";

    private const int McpPortNumber = 3001;

    public static void Main(string[] args)
    {
        JaldaLinContext.ProductServiceType = ProductServiceType.AiServer;
        ServerConstants.ProductServiceType = ProductServiceType.AiServer;

        // Initialize MCP handler with server implementation
        InstantiateMcpMethodHandler();

        var programArguments = new ProgramArguments(args);
        var initializer = new AiServiceInitializer(programArguments, ServiceName);
        var bootstrapper = new AiServiceBootstrapper<AiServiceConfigurator>(initializer, 9093);
        var host = bootstrapper.Bootstrap(args);
        // Run blocks until the host shuts down.
        host.Run();
    }

    private static void InstantiateMcpMethodHandler()
    {
        // GetAssemblies returns only the assemblies already loaded at this point, so any loaded
        // later are missing from ExecutionAssemblies. The assembly holding IAttributeOperations is
        // added explicitly as a function source.
        var assemblies = AppDomain.CurrentDomain.GetAssemblies();
        var dmdAssembly = Assembly.GetAssembly(typeof(IAttributeOperations));

        var aiServiceOptions = new McpServiceBuilderOptions
        {
            IncludeInternal = true,
            IncludeExternal = true,
            Host = null, // AI service doesn't use ComponentCatalog - uses service provider instead
            ClientId = Guid.Empty,
            ExecutionAssemblies = assemblies,
            AdditionalFunctionAssemblies = [dmdAssembly]
        };

        var builder = new McpServiceBuilderServer(aiServiceOptions, null);
        McpMethodHandler.Instantiate(builder);
    }
}
