/*
 * Exposes a settable AI agent session for internal MCP use.
 */
using Selmerel.Transfer.AiAgent;
namespace Selmerel.DataTransfer;

public interface IMcpInternalSessionService
{
    public AiAgentSession Session { get; set; }
}
