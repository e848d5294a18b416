/*
 * Returns an action's schema and state; SetState applies a state string.
 */
using Selmerel.DataContracts.AI.MCP;

namespace Selmerel.Transfer;

public interface ISupportMcpTool
{
    string GetSchemaForAction();
    object GetState();
    McpSetStateResponse SetState(string state);
}
