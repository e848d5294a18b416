namespace Selmerel.DataTransfer;

/// <summary>
/// Defines log levels for MCP test session logging.
/// </summary>
public enum McpTestLogLevel
{
    /// <summary>
    /// Success is a level of its own, logged apart from Info.
    /// </summary>
    Info,
    Warning,
    Error,
    Success
}
