/*
 * Declares two MCP tools: one returns a description of the expression grammar, the other the full
 * rule context for an action within a flow path.
 */
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AIFeatures.MCPs.General
{
    public interface IExpressionOperations : IMcpClientService, IMcpService
    {
        [McpTool(true, false)]
        Task<McpToolResponse> GetExpressionGrammarDescription();

        [McpTool(true, false)]
        Task<McpToolResponse> GetFullRuleContext(string actionName, string flowPath);
    }
}
