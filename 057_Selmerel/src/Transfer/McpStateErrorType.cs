/*
 * MCP state error kinds; Schema, not None, is the zero default.
 */
namespace Selmerel.Transfer
{
    public enum McpStateErrorType
    {
        Schema,
        Properties,
        None,
    }
}
