/*
 * A named group of MCP tools that lists its function definitions, executes one, and reports
 * whether it is active.
 */
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;

namespace Selmerel.DataContracts;

public interface IMcpGroup
{
    string Name { get; }
    string Description { get; }
    Task<IEnumerable<FunctionDefinition>> GetAvailableToolsAsync();
    Task<McpToolResponse> ExecuteToolAsync(FunctionDefinition function);
    bool IsActive { get; }
}
