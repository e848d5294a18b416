/*
 * Turns MCP service classes found by reflection in the executing assembly into tool function
 * definitions: each concrete IMcpService type is constructed with the host, only instances that
 * also implement IMcpInternalService are kept, and each method they return becomes a
 * FunctionDefinition.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using System.Reflection;

namespace Selmerel.AI.Tools;

public class BuiltInFunctionDefinitionProvider : FunctionDefinitionProvider
{
    public BuiltInFunctionDefinitionProvider(IServerComponentHost host) : base(host) { }

    public override IEnumerable<FunctionDefinition> GetFunctionDefinition()
    {
        var assembly = Assembly.GetExecutingAssembly();

        var mcpTypes = assembly.GetTypes()
            .Where(t => typeof(IMcpService).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract);

        // The sequence is lazy, so instances are created only when it is enumerated. Every
        // concrete type, internal or not, needs a constructor taking the host, or CreateInstance
        // throws.
        return mcpTypes
            .Select(t => Activator.CreateInstance(t, [Host])) // offers schema sharing control among mcp providers
            .Where(mcp => mcp is IMcpInternalService) // ensure we use internal services only for security reasons
            .SelectMany(instance => ((IMcpService)instance).GetMethods()
            .Select(method => method.ToFunctionDefinition()));
    }
}
