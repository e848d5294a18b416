/*
 * Entry point of the worker server: marks the process as a worker, bootstraps the host with the
 * worker configurator and initializer, registers the MCP method handler, then blocks in Run until
 * the host stops.
 */
using System;
using System.Reflection;
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.Events.ErrorEvents;
using Selmerel.Services;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using DataModelDesigner.Interfaces;
using Microsoft.Extensions.Hosting;

namespace Selmerel.WorkerServer;

public class Program
{
	public static void Main(string[] args)
    {
        // Set first, before the bootstrapper is constructed, so anything that reads the service
        // type during bootstrap sees Worker.
        JaldaLinContext.ProductServiceType = ProductServiceType.Worker;
		
		var bootstrapper = new WorkerBootstrapper<WorkerConfigurator>(new WorkerInitializer(ProductType.ServerWorkerOnly, new ProgramArguments(args)));
		var host = bootstrapper.Bootstrap(args);
		InstantiateMcpMethodHandler();
        host.Run();
	}

    private static void InstantiateMcpMethodHandler()
    {
        // A snapshot of the assemblies loaded at this moment; assemblies loaded later are not
        // scanned.
        var executionAssemblies = AppDomain.CurrentDomain.GetAssemblies();
        var attributeOperationsAssembly = Assembly.GetAssembly(typeof(IAttributeOperations));
        
        var serviceBuilderOptions = new McpServiceBuilderOptions
        {
            IncludeInternal = true,
            IncludeExternal = true,
            Host = null,
            ClientId = Guid.Empty,
            ExecutionAssemblies = executionAssemblies,
            AdditionalFunctionAssemblies = [attributeOperationsAssembly],
        };
        
        var serviceBuilder = new McpServiceBuilderServer(serviceBuilderOptions, null);
        McpMethodHandler.Instantiate(serviceBuilder);
    }
}
