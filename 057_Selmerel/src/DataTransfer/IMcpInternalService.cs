/*
 * MCP service that also carries a settable agent session.
 */
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public interface IMcpInternalService:Selmerel.Core.AI.MCP.Services.IMcpService
{
    public AiAgentSessionBase Session { get; set; }
}
