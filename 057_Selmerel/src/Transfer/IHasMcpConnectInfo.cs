/*
 * Carries settable MCP connection info.
 */
using Selmerel.DataContracts.AI.MCP;

namespace Selmerel.Transfer
{
    public interface IHasMcpConnectInfo
    {
        McpConnectInfo McpConnectInfo { get; set; }
    }
}
