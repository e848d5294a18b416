using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataTransfer;
using Selmerel.WindowsControlsWPF;
using System.Reflection;

namespace Selmerel.TransferFlowUI;

public static class McpMethodHandlerInstantiatorClient
{
    public static void Instantiate()
    {
        var executingAssembly = Assembly.GetExecutingAssembly();

        // Registers only external tools from this assembly, with no host and an empty client id.
        McpMethodHandler.Instantiate(new McpServiceBuilder(new McpServiceBuilderOptions { IncludeInternal = false, IncludeExternal = true, Host = null, ClientId = Guid.Empty, ExecutionAssemblies = [ executingAssembly ] }));
    }

    public static void InstantiateInProc()
    {
        var executingAssembly = Assembly.GetExecutingAssembly();
        // Also adds the referenced library assembly (Selmerel, which holds Selmerel.DataTransfer and the client
        // tools' interfaces) as a function source; First throws if this assembly does not reference it.
        var assembly = Assembly.Load(executingAssembly.GetReferencedAssemblies().First(a => a.Name == "Selmerel"));
        McpMethodHandler.Instantiate(new McpServiceBuilder(new McpServiceBuilderOptions { IncludeInternal = false, IncludeExternal = true, Host = null, ClientId = Guid.Empty, ExecutionAssemblies = [executingAssembly], AdditionalFunctionAssemblies = [assembly] }));
    }
}
