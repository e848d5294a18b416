/*
 * Server-side MCP service base carrying a server component host that is assigned from outside.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public abstract class McpServiceServer : McpServiceBase, IHasServerComponentHost
{
    public IServerComponentHost Host { get; set; }
}
