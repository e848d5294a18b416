/*
 * Adds a settable client identifier to the MCP service contract.
 */
using Selmerel.Core.AI.MCP.Services;

namespace Selmerel.DataContracts.AI.MCP;

public interface IMcpClientService : IMcpService
{
    public Guid ClientId { get; set; }
}
