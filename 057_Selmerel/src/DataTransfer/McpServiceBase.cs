/*
 * Base class for MCP tool services: reflection finds which public instance methods count as tools,
 * and protected helpers turn outcomes into McpToolResponse objects. Derived services supply the
 * name and category, and may override the icon.
 */
using System.Reflection;
using System.Text.Json.Serialization;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Localization;

namespace Selmerel.DataTransfer;

public abstract class McpServiceBase : IMcpService
{
    public virtual string Icon { get; } = Localizable.Images.DefaultToolIcon;
    public abstract string ServiceName { get; }

    public abstract string Category { get; }

    /// <summary>
    /// Uses the runtime type, so tools declared on derived classes are found. Public methods
    /// without McpToolAttribute, inherited ones included, are left out.
    /// </summary>
    public MethodInfo[] GetMethods()
    {
        var type = GetType();

        return type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                   .Where(m => m.GetCustomAttribute<McpToolAttribute>() != null)
                   .ToArray();
    }

    /// <summary>
    /// The stack trace is appended only when present; an exception that was created but never
    /// thrown has none, so only its message is kept.
    /// </summary>
    protected McpToolResponse BuildErrorResponse(Exception e)
    {
        var message = e.Message;

        if (!string.IsNullOrWhiteSpace(e.StackTrace))
            message += "\n\nStack Trace:\n" + e.StackTrace;

        return BuildErrorResponse(message);
    }

    protected McpToolResponse BuildErrorResponse(string errorMessage)
    {
        return new McpToolResponse
        {
            Success      = false,
            ErrorMessage = errorMessage
        };
    }

    protected McpToolResponse BuildSuccessResponse(object message)
    {
        return new McpToolResponse
        {
            Success = true,
            Result  = message
        };
    }
}
