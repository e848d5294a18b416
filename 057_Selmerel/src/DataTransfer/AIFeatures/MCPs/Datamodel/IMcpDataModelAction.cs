/*
 * Declares an MCP service that searches data model actions by query text. The count of results
 * defaults to five, and the answer is wrapped in an McpToolResponse.
 */
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AIFeatures.MCPs.Datamodel
{
    public interface IMcpDataModelAction : IMcpClientService, IMcpService
    {
        Task<McpToolResponse> SearchDataModelActionsAsync(string queryText, int count = 5);
    }
}
